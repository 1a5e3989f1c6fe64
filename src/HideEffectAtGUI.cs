/*
 * Scales the particle renderer under EffectObj to the enclosing HeroModel's parent when this
 * object sits on the named layer. Awake tries once. If that fails, Update retries each frame, and
 * the component destroys itself after a success or after a layer or activity mismatch.
 */
using UnityEngine;

public class HideEffectAtGUI : MonoBehaviour
{
	public GameObject EffectObj;
	public string LayerName = "GUI";

	GameObject playerObj;
	int layerMask;
	HeroModel mode;
	ParticleSystemRenderer rend;
	bool isSuccessSet;
	int GUIScale = 540;

	void Awake ()
	{
		mode = NGUITools.FindInParents<HeroModel> (EffectObj);
		rend = EffectObj.GetComponentInChildren<ParticleSystemRenderer> ();
		if (mode != null) {
			playerObj = mode.gameObject;
		}
		layerMask = LayerMask.NameToLayer (LayerName);
		if (gameObject.layer == layerMask && EffectObj.activeSelf) {
			if (playerObj != null && playerObj.transform.parent != null && rend != null) {
				// lengthScale is 3 times the parent's x scale divided by 540; a parent scale of
				// 540 gives 3, and 180 gives 1.
				rend.lengthScale = 3 * (playerObj.transform.parent.localScale.x) / GUIScale;
				isSuccessSet = true;
			}
		}
	}

	void Update ()
	{
		if (!isSuccessSet) {
			mode = NGUITools.FindInParents<HeroModel> (EffectObj);
			if (mode != null) {
				playerObj = mode.gameObject;
				if (gameObject.layer == layerMask && EffectObj.activeSelf) {
					if (playerObj != null && playerObj.transform.parent != null && rend != null) {
						rend.lengthScale = 3 * (playerObj.transform.parent.localScale.x) / GUIScale;
						isSuccessSet = true;
					}
				} else {
					Destroy (this);
				}
			}
		} else {
			Destroy (this);
		}
	}

}
