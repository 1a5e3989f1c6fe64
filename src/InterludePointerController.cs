/*
 * Handles an animated pointer marker: TriggerAnim fires the StartAnim trigger on the Animator
 * cached in Start and sets customActive.
 */
using UnityEngine;

public class InterludePointerController : InterludeCharacterController
{
    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void TriggerAnim()
    {
        anim.SetTrigger("StartAnim");
        customActive = true;
    }
}
