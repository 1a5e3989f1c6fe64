/*
 * Replays a named clip on this object's Animation component a set number of times, restarting it
 * from the beginning whenever Update finds it stopped, and reports through IsFinish once that
 * count is used up.
 */
using UnityEngine;

public class BJAnimController : MonoBehaviour
{
	public string animationName;
	private Animation animation;
	public float speed = 1;
	/// <summary>
	/// A value of -1 means loop without limit; because count starts at 1, times 3 lets Update
	/// restart the clip twice before it stops.
	/// </summary>
	public int times = -1;
	private int count = 1;
	
	public static BJAnimController Get(GameObject go) {
		BJAnimController jac = go.GetComponent<BJAnimController>();
		if (null == jac) {
			jac = go.AddComponent<BJAnimController>();
		}
		return jac;
	}
	
	public void Start()
	{
		animation = GetComponent<Animation>();
		if(animationName==null || animationName == string.Empty)
		{
			animationName = animation.clip.name;
		}
	}
	
	void Update()
	{
		if(times != -1 && count >= times)
			return;
		
		if(!animation.IsPlaying(animationName))
		{
			count ++;
			animation.Rewind(animationName);
			animation[animationName].speed = speed;
			animation.Play(animationName);
		}
	}
	
	public bool IsFinish()
	{
		if(!animation.IsPlaying(animationName) && times != -1 ){
			if(count >= times)
				return true;
		}
		return false;
	}
}
