/*
 * On state entry, sends the animator's GameObject a message named after msg, passing rightNow as
 * its argument.
 */
using UnityEngine;

public class DieStateBehavior : StateMachineBehaviour
{
    public enum Msg
    {
        DeadFade,
        ReviveShow
    }

    public Msg msg;
    public bool rightNow = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SendMessage(msg.ToString(), rightNow);
    }
}
