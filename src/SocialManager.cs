/*
 * Lazily created singleton for sharing an image to Facebook. Share uploads the JPEG bytes over
 * HTTP to the upload URL derived from the file name. Only after a successful upload does it build
 * a share link and call the Facebook share SDK method. Login state and login are delegated to the
 * mobile SDK and the platform.
 */
using System;
using UnityEngine;

public class SocialManager
{
	private static SocialManager instance;
	
	public static SocialManager GetInstance() {
		if (instance == null) {
			instance = new SocialManager();
		}
		return instance;
	}
	
	public void Share(string msg, string filename, byte[] bytes)
	{
		PicUpload.Instance.HttpUpload(
			filename, GlobalConfig.GetInstance().GetUploadUrl(filename), bytes, PicUpload.JPEG_CONTENT_TYPE, () =>{
				// Runs only from the upload's success callback, so the image is already at its
				// download URL.
				string shareLink = GlobalConfig.GetInstance().GetDownloadUrl(filename);
				Debug.Log("FB  shareLink-----" +  shareLink + "---fileName---:" + filename);
				
				JsonValue jsonObj = JsonValue.Object();
				jsonObj.Add("image", shareLink);
				jsonObj.Add("description", msg);

				string fbShareUrl = GlobalConfig.GetInstance().fbShareLinkUrl;
				// Indonesia uses its own share page; Thailand and every other platform use the
				// default fbShareLinkUrl.
				if(GamePlatform.GetInstance().IsIndonesia())
				{
					fbShareUrl = GlobalConfig.GetInstance().fbShareLinkUrl_selmeto;
				}else if(GamePlatform.GetInstance().IsBJThailand())
				{
					fbShareUrl = GlobalConfig.GetInstance().fbShareLinkUrl;
				}

				// The JSON {image, description} is serialised, base64-encoded and URL-escaped into
				// the data query parameter of the share page URL.
				string fbWebLink = fbShareUrl + "?data=" + WWW.EscapeURL(BJUtility.EncodeBase64(JsonUtility.ToString(jsonObj)));
				
				Debug.Log("FB Share Link:" + fbWebLink);
				
				JsonValue json = JsonValue.Object();
				json.Add("link", fbWebLink);
				MobileSDK.InvokeSDKMethod(SdkType.FacebookShare, JsonUtility.ToString(json));
			});
	}
	
	public bool IsLogined()
	{
		return MobileSDK.IsLogined();
	}

	public void Login()
	{
		GamePlatform.GetInstance().OnFBLogin();
	}
	
	public void Share(string msg, string filePath)
	{
	}
}
