/*
 * Copies the fog fields into the global RenderSettings on Start and again whenever they differ
 * during Update. Because it also runs in edit mode, changing or animating these fields changes the
 * scene's fog straight away.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogAnimation : MonoBehaviour
{
	
	public bool fogOpen = false;
	public float fogStartDistance;
	public float endDistance;
	public float fogDestiny = 0;
	public FogMode fogMode;
	public Color fogColor;


	// Use this for initialization
	void Start ()
	{
			RenderSettings.fog = fogOpen;
			RenderSettings.fogStartDistance = fogStartDistance;
			RenderSettings.fogEndDistance = endDistance;
			RenderSettings.fogDensity = fogDestiny;
			RenderSettings.fogMode = fogMode;
			RenderSettings.fogColor = fogColor;

	}

	void Update ()
	{
		// Each setting is written only when it differs from the global value, so unchanged frames
		// leave RenderSettings untouched.
		if (RenderSettings.fog != fogOpen) {
			RenderSettings.fog = fogOpen;
		}
		if (RenderSettings.fogStartDistance != fogStartDistance) {
			RenderSettings.fogStartDistance = fogStartDistance;
		}
		if (RenderSettings.fogEndDistance != endDistance) {
			RenderSettings.fogEndDistance = endDistance;
		}
		if (RenderSettings.fogDensity != fogDestiny) {
			RenderSettings.fogDensity = fogDestiny;
		}
		if (RenderSettings.fogMode != fogMode) {
			RenderSettings.fogMode = fogMode;
		}
		if (RenderSettings.fogColor != fogColor) {
			RenderSettings.fogColor = fogColor;
		}
	}

}
