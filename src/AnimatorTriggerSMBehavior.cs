/*
 * On entering an animator state, gets the object that the PlayerModel's GetActivePair returns for
 * effectKey and fires triggerKey on its Animator, adding an AnimatorModel to it first if it lacks
 * one.
 */
using UnityEngine;

public class AnimatorTriggerSMBehavior : StateMachineBehaviour
{
    public string effectKey;
    public string triggerKey;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerModel playerModel = GetPlayerModel(animator);
        GameObject anyOne = playerModel.GetActivePair(effectKey);

        if(anyOne != null) {
            AnimatorModel animatorModel = anyOne.GetComponent<AnimatorModel>();
            if (animatorModel == null)
            {
                // A newly added AnimatorModel has no animator assigned, so GetAnimator falls back
                // to the object's own Animator component.
                animatorModel = anyOne.AddComponent<AnimatorModel>();
            }
            animatorModel.GetAnimator().SetTrigger(triggerKey);
        }else {
            BJDebug.Log("no any animator triggered");
        }
    }

    private PlayerModel GetPlayerModel(Animator animator)
    {
        // Searches the animator's own object, then only its immediate parent.
        PlayerModel player = animator.gameObject.GetComponent<PlayerModel>();
        if (player == null)
        {
            player = animator.gameObject.transform.parent.GetComponent<PlayerModel>();
        }

        return player;
    }
}
