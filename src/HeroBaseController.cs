/*
 * Unity base controller that caches its GameObject's UIComponent in Awake and calls End on it from
 * the overridable OnClose.
 */
using UnityEngine;
public class HeroBaseController : MonoBehaviour
{
	protected UIComponent root_;

	private void Awake()
	{
		this.root_ = base.gameObject.GetComponent<UIComponent>();
	}

	public virtual void OnClose()
	{
		this.root_.End();
	}
}
