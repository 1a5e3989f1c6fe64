/*
 * Plays an AnimationClip on a target as a UI action, adding an Animation component if needed and
 * removing the clip afterwards.
 */
using UnityEngine;
using System.Collections;

public class UIAnimationAction : UIAniAction
{
    private const string clipName = "anim";
    public GameObject target;
    public AnimationClip anim;

    public float speed = 1f;

    public override void OnPanelStart()
    {
        // Shrinks the target so it is not seen before the clip plays; if anim is null nothing
        // restores it.
        target.transform.localScale = new Vector3 (0.001f, 0.001f, 0.001f);      //动效未播放前
    }

    public override IEnumerator ExecuteImpl()
    {
        if (target.GetComponent<Animation>() == null)
        {
            target.AddComponent<Animation>();
        }

        if (anim != null)
        {
            Animation animation = target.GetComponent<Animation>();
            // Registered under a fixed name, so each run replaces and then removes the same clip
            // entry.
            animation.AddClip(anim, clipName);
            animation[clipName].speed = speed;
            animation.Play(clipName);

            UIPanel panel = target.GetComponent<UIPanel>();
            while (animation.isPlaying)
            {
                yield return 1;
                if (panel != null)
                {
                    // Marks the panel dirty each frame so NGUI redraws the animated widgets.
                    panel.SetDirty();
                }
            }

            animation.RemoveClip(clipName);
        }
    }
}
