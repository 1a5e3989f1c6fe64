/*
 * Scales the object uniformly by the screen aspect ratio times stdAspectRatio.
 */
using UnityEngine;

public class ScreenScaler : MonoBehaviour
{
    private float mScale;
    public float stdAspectRatio = 0.5625f;


    public void Resize()
    {
        // At 1920×1080, 1.778 × 0.5625 gives 1.0; at 2400×1080 it gives 1.25.
        float aspectRatio = Screen.width * 1f / Screen.height * 1f;
        mScale = aspectRatio * stdAspectRatio;
        transform.localScale = new Vector3(mScale, mScale, mScale);
	}

    public void Start()
    {
        Resize();
    }
}
