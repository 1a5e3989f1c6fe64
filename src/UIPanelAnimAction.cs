/*
 * Plays the assigned AnimationClip on the target, or on this object if none is set, through a
 * legacy Animation component that is added when missing. The coroutine ends only when playback
 * stops.
 */
using UnityEngine;
using System.Collections;

public class UIPanelAnimAction : UIAniAction {

    public GameObject target;
    public AnimationClip anim;
    private const string clipName = "anim";
    public float speed = 1.0f;

    public override IEnumerator ExecuteImpl()
    {
        if (target == null)
        {
            target = gameObject;
        }

        if (target.GetComponent<Animation>() == null)
        {
            target.AddComponent<Animation>();
        }


        if (anim != null)
        {
            Animation ani = target.GetComponent<Animation>();
            ani.AddClip(anim, clipName);
            // A negative speed plays backwards, so playback starts from the clip's end.
            if (speed < 0) ani[clipName].time = ani[clipName].clip.length;
            ani[clipName].speed = speed;
            ani.Play(clipName);
            UIPanel panel = target.GetComponent<UIPanel>();
            while (ani.isPlaying)
            {
                yield return 1;
                // Marks the panel dirty every frame while the clip plays, so the animated values
                // are redrawn.
                if (panel != null)
                {
                    panel.SetDirty();
                }
            }
            
            // Removing the clip lets the next run add it again under the same name.
            ani.RemoveClip(clipName);
        }
    }
}
