/*
 * Supplies an Animator, falling back to this object's own component.
 */
using UnityEngine;

public class AnimatorModel : MonoBehaviour {

	public Animator animator;

	public Animator GetAnimator()
	{
		if (animator == null)
		{
			return gameObject.GetComponent<Animator>();
		}
		return animator;
	}
}
