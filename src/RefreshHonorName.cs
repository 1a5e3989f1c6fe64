/*
 * On Start, sets the label to the localized name of the honor id, or destroys the whole game
 * object and logs when no config matches; a null label skips both.
 */
using UnityEngine;

public class RefreshHonorName : MonoBehaviour
{
	public UILabel nameLab;
	public int id;

	// Use this for initialization
	void Start ()
	{
		if (nameLab != null) {
			HeroHonorConfig honorConfig = HeroManager.GetInstance ().GetHonorConfigById (id);
			if (honorConfig != null) {
				nameLab.text = LanguageManager.GetInstance ().GetText (honorConfig.GetNameKey ());
			} else {
				Destroy (gameObject);
				BJDebug.LogCR ("称号id：" + id + "没有对应配置！！！");
			}
		}
	}
}
