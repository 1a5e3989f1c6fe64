/*
 * Turns a drag on the lever into one pull: while pressed, a drag strong enough along dir starts a
 * swing and fires the registered callback once. Update tilts the object from 20 to -70 degrees and
 * back, two degrees per frame. isWheelPlaying blocks new pulls until SetIsWheelPlaying clears it
 * one second later.
 */
using UnityEngine;

public class ArmController : MonoBehaviour
{
    public Vector2 dir;
    public float threshold;
    private float rot = 20;
    private bool isPressed;
    private bool isWheelPlaying;
    private bool isPlaying;
    private bool isBack;
    private SystemDelegate.GoDelegate callback_;

    private void OnPress(bool isPress)
    {
		isPressed = isPress;

    }

	private void OnDrag(Vector2 delta)
	{
		if(isPressed){
			// Scales delta by dir per axis and compares squared lengths, which avoids a square
			// root: with dir (0,1), threshold 10 and delta (5,-12) the product is (0,-12), 144 >
			// 100, so the pull fires.
			if ((new Vector2(dir.x * delta.x, dir.y * delta.y).sqrMagnitude > threshold * threshold)
				&& !isWheelPlaying && !isPlaying)
			{
				isWheelPlaying = true;
				PlayAnimation();
				if(callback_ != null)
				{
					callback_(null);
				}
				// Clearing the press means a new press is needed before another pull.
				isPressed = false;
			}
		}
	}

    void Update()
    {
        if (isPlaying)
        {
            if (isBack)
            {
                if (rot < 20)
                {
                    rot += 2;
                    this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(rot, 0, 90));
                }
                else
                {
                    isPlaying = false;
                    isBack = false;
                }
            }
            else
            {
                if (rot > -70)
                {
                    rot -= 2;
                    this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(rot, 0, 90));
                }
                else
                {
                    isBack = true;
                }
            }
        }
    }

    public void SetIsWheelPlaying()
    {
        // Invoke finds the method by its name string, so renaming InvokeSetIsWheelPlaying stops
        // the reset.
        Invoke("InvokeSetIsWheelPlaying", 1.0f);
    }

    private void InvokeSetIsWheelPlaying()
    {
        isWheelPlaying = false;
    }

    private void PlayAnimation()
    {
        isPlaying = true;
    }

    public void SetDelegate(SystemDelegate.GoDelegate callback)
    {
        callback_ = callback;
    }
}
