/*
 * Draws a full-screen texture over the camera and fades its opacity in or out over time. Init
 * picks the texture, while FadeIn and fadeOut only set the direction that Update applies each
 * frame.
 */
using System;
using UnityEngine;

public class UnitCameraFade : MonoBehaviour
{
	private const string CAMERA_FADE_PATH = "CameraFade";

	private const string TEXTURE_EXTENSIION = ".png";

	private const string DEFAULT_TEXTURE = "defaultFadeTexture";

	private const string CAMERA_FADE_PR = "fade_";

	private Texture mFadeTex;

	private float alpha;

	private float speed = 0.27f;

	private int depth = -1000;

	private int dir = 1;

	public static UnitCameraFade Create()
	{
		GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("CameraFade");
		return gameObject.GetComponent<UnitCameraFade>();
	}

	public void Init(string textureName)
	{
		// Falls back to a 1 by 1 black texture when no bundle asset named with the fade_ prefix
		// and .png extension is found.
		this.mFadeTex = AssetBundleLoad.Instance.LoadObject<Texture>("fade_" + textureName, ".png");
		if (this.mFadeTex == null)
		{
			this.mFadeTex = this.GetTextureFromColor(Color.black);
		}
	}

	private void OnGUI()
	{
		GUI.color = new Color(255f, 255f, 255f, this.alpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.mFadeTex);
	}

	private void Update()
	{
		// Alpha starts at 0 and moves by deltaTime / 0.8 per frame, so a full change from 0 to 1
		// takes 0.8 seconds; since dir starts at 1, the overlay fades in from creation.
		this.alpha += dir * Time.deltaTime / 0.8f;
		this.alpha = Mathf.Clamp01(this.alpha);
	}

	private Texture GetTextureFromColor(Color color)
	{
		Texture2D texture2D = new Texture2D(1, 1);
		texture2D.SetPixel(0, 0, color);
		texture2D.Apply();
		return texture2D;
	}

	public void FadeIn()
	{
		this.dir = 1;
	}

	public void fadeOut()
	{
		this.dir = -1;
	}

	public void DestroyMe()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
