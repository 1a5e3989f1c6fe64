/*
 * Plays a drop box's animation after a delay and then destroys the object. While this runs it
 * flags the linked view agent as playing, and clears the flag just before the object is removed.
 */
using UnityEngine;


public class DropBoxController : MonoBehaviour
{
	/// <summary>
	/// Extra wait after the animation ends before the object is destroyed.
	/// </summary>
	public float destoryTime = 0.2f;//消失时间
	public Animation animation;
	/// <summary>
	/// Must be above zero, or Play does nothing.
	/// </summary>
	public float delayTime;
	
	protected bool isFinish;
	protected TBDViewAgent agent;
	
	void Awake()
	{
		animation = GetComponent<Animation>();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	public void SetViewAgent(TBDViewAgent inAgent)
	{
		this.agent = inAgent;
	}
	
	public void Play()
	{
		// With no Animation component or a delay of zero or less, nothing plays and the object is
		// not destroyed.
		if(animation != null && delayTime > 0.0f)
		{
			StartCoroutine(PlayImpl());
		}
	}
	
	protected System.Collections.IEnumerator PlayImpl()
	{
		if(agent != null)
		{
			// The agent is optional; the flag is set only when one was given through SetViewAgent.
			agent.SetIsPlaying(true);
		}
	
		yield return new WaitForSeconds(delayTime);
		animation.Play();
		//等播放动画放完再销毁
		while (animation.isPlaying) 
		{
			yield return null;
		}		
		
		//如果有延时把英雄显示后再删除物体
		if(destoryTime > 0.0f)
		{
			// A destoryTime of zero or less skips the extra wait.
			yield return new WaitForSeconds(destoryTime);			
		}

		if(agent != null)
		{
			agent.SetIsPlaying(false);
		}
		
		//延迟后销毁物体
		Destroy(gameObject);
	}
}
