/*
 * Share button component. Start shows one icon, hides the other, and hides the whole object unless
 * social features are open. OnFeed captures the screen to a random .jpg name and opens a
 * SocialShareController with the image. isSharing_ blocks further presses until that controller's
 * callback calls RecoverShareStep.
 */
using System;
using UnityEngine;

public class SocialController : MonoBehaviour
{
    //动态设置图标

	public GameObject velneVia_icon;
	public GameObject unails_icon;
	private UIComponent Model3Dpanel;
	
	
	private bool isSharing_;
	
	public void Start()
	{
		unails_icon.SetActive(false);
		velneVia_icon.SetActive(true);

		if(SessionManager.GetInstance().IsOpenSocial())
		{
			NGUITools.SetActive( gameObject, true );
		}else
		{
			NGUITools.SetActive( gameObject, false );
			
		}
	}
	
	
    public void OnFeed()
    {
		// Blocks repeated presses while a share panel is open; RecoverShareStep clears the flag.
		if(isSharing_){
			return;
		}
		
		isSharing_ = true;
		
		if(CaptureScreen.Instance != null)
		{
			// The "N" format gives 32 hex digits without hyphens, so each capture gets a unique
			// file name.
			CaptureScreen.Instance.Capture(CaptureScreenCallback, Guid.NewGuid().ToString("N") + ".jpg");
		}
    }

	private void CaptureScreenCallback(Texture2D tex, string file)
	{
		SocialShareController socialShareController = null;
		socialShareController = SocialShareController.Create(tex, file, LanguageManager.GetInstance().GetText(""));
		socialShareController.SetCallBack(RecoverShareStep );
	}

    private void TakeScreenshot(Texture2D tex)
	{
		SocialShareController socialShareController = null;
	}
	
	public void RecoverShareStep()
	{
		isSharing_ = false;
	}
}
