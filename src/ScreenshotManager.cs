/*
 * Persistent singleton that captures the screen. TakeScreenshot starts a coroutine that waits for
 * the end of the frame, reads the full screen into a new RGB24 texture and passes it to the
 * callback's Call. Awake keeps the object across scene loads and logs an error on a second
 * instance, though the newest one still becomes the instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//设备截屏
public class ScreenshotManager : MonoBehaviour
{
    private static ScreenshotManager instance_ = null;

	public UIAtlas iconAtlas;
    
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static ScreenshotManager GetInstance()
    {
        return instance_;
    }
    
	public void TakeScreenshot(TextureCallbackFun callback) {
		BJDebug.Log( "take screenshot" );
		
		StartCoroutine( TakeAndroidShot(callback) );
	}
    
    private IEnumerator TakeAndroidShot(TextureCallbackFun callback)
    {
        // ReadPixels reads the current render target, so waiting for the end of the frame ensures
        // it holds the finished frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        tex.Apply();

        callback.Call( tex );
    }

    private Texture2D RenderTexToTexture2D(RenderTexture renderTex)
    {
        // ReadPixels reads from the active render texture, so it is switched to renderTex and
        // cleared again after the copy.
        RenderTexture.active = renderTex;

        Texture2D t2d = new Texture2D(renderTex.width, renderTex.height, TextureFormat.RGB24, false);
        t2d.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        t2d.Apply();

        RenderTexture.active = null;
        return t2d;
    }
}
