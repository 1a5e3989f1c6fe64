/*
 * On Awake, resizes the assigned NGUI texture and sprite to pixel-perfect size; the texture only
 * when it has a main texture.
 */
using UnityEngine;

public class MakeTexturePre : MonoBehaviour
{
	private void Awake()
	{
		if (this.texture && this.texture.mainTexture)
		{
			this.texture.MakePixelPerfect();
		}
		if (this.sprite)
		{
			this.sprite.MakePixelPerfect();
		}
	}

	public UITexture texture;

	public UISprite sprite;
}
