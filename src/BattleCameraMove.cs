/*
 * Lets the user scrub a single animation clip by a horizontal drag or an on-screen vertical
 * slider, both of which write the same 0–1 percentage field. Each OnGUI pass turns that percentage
 * into a clip time and samples the pose without leaving the clip playing. Awake picks where drag
 * events come from and parks the clip at its start.
 */
using UnityEngine;

public class BattleCameraMove : MonoBehaviour
{
	public GameObject eventContainer;
	public float percentage;
	public float defaultPercentage;
	public Animation animation;
	
	/// <summary>
	/// Clip fraction added per pixel of horizontal drag; at 0.001 a 200-pixel drag to the right
	/// adds 0.2.
	/// </summary>
	public float sensertive = 0.001f;
	
	public BattleCameraMove()
	{
	}

	void Awake()
	{
		// With no container assigned the handler listens to every UI drag through UICamera;
		// otherwise it listens only to drags on that object.
		if(eventContainer == null)
		{
			UICamera.onDrag += ScreenDraging;
		}
		else
		{
			UIEventListener.Get(eventContainer).onDrag += ScreenDraging;
		}

		// Puts the clip at time zero and runs Play then Stop so that the clip state is set up
		// before any sampling.
		animation[animation.clip.name].time = 0.0f;
		animation.Play();
		animation.Stop();
	}

	void OnDestroy()
	{
		if(eventContainer == null)
		{
			UICamera.onDrag -= ScreenDraging;
		}
	}

	void OnGUI()
	{
		// The slider's top value is 1 and its bottom value is 0, so dragging the handle up moves
		// the clip toward its end.
		percentage = GUI.VerticalSlider(new Rect(Screen.width - 20, 20, 15, Screen.height - 40), 
		                                      percentage, 1.0f, 0.0f);
		// Percentage 0.5 on a 4-second clip samples the pose at 2 seconds; the state is enabled
		// only for the Sample call so the clip never advances on its own.
		animation[animation.clip.name].time = percentage * animation.clip.length;
		animation[animation.clip.name].enabled = true;
		animation.Sample();
		animation[animation.clip.name].enabled = false;
	}

	void ScreenDraging(GameObject go, Vector2 delta)
	{
		percentage += delta.x * sensertive;
		// Clamps to [0, 1] so the derived time stays inside the clip.
		percentage = percentage < 0 ? 0 : percentage;
		percentage = percentage > 1 ? 1 : percentage;
	}
}
