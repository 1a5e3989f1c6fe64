/*
 * Base for timed UI actions: Execute waits delayTime, runs the subclass's ExecuteImpl if the
 * object is active, then fires onFinish callbacks in order. IsFinish reports progress, and
 * OnPanelStart is a hook for subclasses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAniAction : MonoBehaviour
{
    public List<EventDelegate> onFinish = new List<EventDelegate>();
	public float delayTime = 0;
    public float finishTime;

    protected bool isFinish_ = true;

    public IEnumerator Execute()
    {
        isFinish_ = false;

        yield return new WaitForSeconds(delayTime);

        // When inactive the body is skipped, but completion and callbacks still happen.
        if (gameObject.activeInHierarchy)
        {
            yield return StartCoroutine(ExecuteImpl());
        }

        isFinish_ = true;

        // 执行完成回调
        if (onFinish != null && onFinish.Count > 0)
        {
            for (int i = 0; i < onFinish.Count; i++)
            {
                onFinish[i].Execute();
            }
        }
    }

    public virtual IEnumerator ExecuteImpl()
    {
        // The default body just waits one frame.
        yield return 0;
    }

    public virtual bool IsFinish()
    {
        return isFinish_;
    }

    public virtual void OnPanelStart()
    {

    }
}
