/*
 * UI panel for previewing and sharing a screenshot. Create instantiates the panel prefab from
 * Resources, and Init fills in the texture, file name and localized prompt text while recording
 * the base panel and player-hiding state. OnShare sends the label text and the JPEG-encoded
 * texture to SocialManager.Share and then closes; OnClose only closes. Every close goes through
 * EndImpl, which reapplies the state recorded in Init, ends the component and fires the callback
 * set by SetCallBack.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class SocialShareController : UIComponent
{
    private const string GUI_PATH = "GUI/Base/SocialSharePanel";

    public UITexture shareTex_;
    public float texStdHeight_;

    public UIInput input_;

	public Transform fShareTrans;
	public UILabel fShareLabel;
	public GameObject touchObj;
	public Transform indicatorAreaTrans;
	public GameObject indicatorObj;
	public UILabel upFingerLabel;
	public UISprite upSprite1;
	public UISprite upSprite2;
	
	private const float MOVE_MUL = 0.2F;
	private const float TIME = 1;
    private string fileName_ = string.Empty;
    private Texture2D tex2D_;
    private SystemDelegate.VoidDelegate callback_;
	
	private UIComponent basePanel;
	/// <summary>
	/// Snapshot taken in Init and reapplied by SetWorldMapSceneCamera(false) when the panel closes.
	/// </summary>
	private bool basePanelState;
	private bool isHidePlayers;
	/// <summary>
	/// Set and cleared within one SetWorldMapSceneCamera call, so a nested call made during it
	/// skips the panel and player changes.
	/// </summary>
	private bool isClick =false;
	

    public static SocialShareController Create(Texture2D shareTex, string fileName, string defaultText)
    {
        GameObject shareObj = Instantiate((GameObject)Resources.Load(GUI_PATH));
        SocialShareController gc = shareObj.GetComponent<SocialShareController>();
        gc.Init(shareTex, fileName, defaultText);
        return gc;
    }

    public void Init(Texture2D shareTex, string fileName, string defaultText)
    {
        fileName_ = fileName;
		
		// State is recorded only when a base panel exists; otherwise both flags keep their false
		// defaults.
		basePanel = UIManager.GetInstance().mBasePanel;
		if(basePanel != null)
		{
			basePanelState = basePanel.gameObject.activeInHierarchy;
			isHidePlayers = WorldMapManager.dontInitOtherPlayer;
		}
		SetWorldMapSceneCamera( true );
		
		shareTex_.mainTexture = shareTex;
		float width = texStdHeight_ * shareTex.width / shareTex.height;
		//shareTex--> texture2D
		tex2D_ = shareTex;

		if(GamePlatform.GetInstance().IsBJThailand())
		{
			input_.defaultText = LanguageManager.GetInstance().GetText("fb_share_tip");
			input_.label.text = LanguageManager.GetInstance().GetText("fb_share_tip");
		}else if(GamePlatform.GetInstance().IsIndonesia())
		{
            //印尼fb分享语言变化
            input_.defaultText = LanguageManager.GetInstance().GetText("fb_share_tip_selmeto");
            input_.label.text = LanguageManager.GetInstance().GetText("fb_share_tip_selmeto");
        }

		fShareLabel.text = LanguageManager.GetInstance().GetText("fb_share_btn_tip");
        // An empty default leaves the placeholder dimmed at 0.8 alpha until OnTouchInput restores
        // it to 1.
        if (defaultText == null || defaultText == string.Empty)
        {
            input_.label.alpha = 0.8F;
        }
        else
        {
            input_.text = defaultText;
        }
		fShareTrans.transform.localPosition = new Vector3(0, fShareTrans.transform.localPosition.y, 1);
    }
	
	private void SetWorldMapSceneCamera(bool state)
	{
		WorldMapManager.Instance.isHoldMainCamera = state;
		
		if(!isClick)
		{
			isClick = true;
				
			if(basePanel != null)
			{
				// Opening shows other players only if the base panel was active; closing restores
				// the base panel's recorded active state. In both cases players are touched only
				// when they were not already set to stay hidden.
				if(state && basePanelState)
				{
		          	if(!isHidePlayers)
					{
						WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(false);
						SessionManager.GetInstance().Save();
					}
				}else if(!state)
				{
					basePanel.gameObject.SetActive(basePanelState);
		            
		            if(!isHidePlayers)
					{
						WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(true);
						SessionManager.GetInstance().Save();
					}
				}
			}
			
			isClick = false;
		}
	}
	
	private void ActiveSoftGuide()
	{
		RefreshTouchPos();
		SetLabelTxt();
	}
	
	private void RefreshTouchPos()
	{
		Vector3 targetPos = Vector3.one;
		Vector3 touchStartPos = indicatorObj.transform.localPosition;
		// Moves toward lower x and y by 20% of each magnitude; from (100, -50) the target is (80,
		// -60). The tween loops forever in yoyo mode, 1 s each way.
		targetPos = new Vector3(touchStartPos.x - Mathf.Abs(touchStartPos.x * MOVE_MUL), touchStartPos.y - Mathf.Abs(touchStartPos.y * MOVE_MUL), touchStartPos.z);
		HOTween.To(indicatorObj.transform, TIME, new TweenParms().
					Prop("localPosition", targetPos ).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad)).Play();
		
		Vector3 pos = fShareTrans.position;
		Vector3 targetP = indicatorAreaTrans.position;
		targetP.x = pos.x;
		targetP.y = pos.y;
		indicatorAreaTrans.position = targetP;
		targetPos = new Vector3(0.8F, 0.8F, 0.8F);
		// touchObj pulses between its current scale and 0.8, looping forever.
		HOTween.To(touchObj.transform, TIME, new TweenParms().Prop("localScale", targetPos).Loops(-1, LoopType.Yoyo)).Play();
	}
	
	private void SetLabelTxt()
	{
		StartCoroutine(DelayUpFingerObj());
	}
	
	IEnumerator DelayUpFingerObj()
	{
		// Sprites become visible 0.25 s after the guide starts.
		yield return new WaitForSeconds(0.25F);
		upSprite1.alpha = 1;
		upSprite2.alpha = 1;
	}
	
	public void OnShare(GameObject shareObj)
	{
        Debug.Log("OnShare");

		Debug.Log("is fb login----:" + SocialManager.GetInstance().IsLogined());
		Debug.Log("go to share");
		// The text typed in the input label is the share message, and the file name is reused for
		// the upload and download URLs.
		SocialManager.GetInstance().Share(input_.label.text, fileName_, tex2D_.EncodeToJPG());
		EndImpl();
	}
	
	private void ShareHandle(int sdkType)
	{
		MobileSDK.InitSDK(sdkType);
		// When not logged in, this only starts a login and returns, leaving the panel open.
		if(!MobileSDK.IsLogined())
		{
			MobileSDK.Login();
			return;
		}
		
		byte[] bytes = tex2D_.EncodeToPNG();
		string path = BJUtility.WriteBytesToFile(bytes, "share.png");
		MobileSDK.Share(input_.label.text, path);
		
		EndImpl();
	}
	
	public void OnTouchInput()
	{
        input_.label.alpha = 1;
	}
    public void OnClose(GameObject closeObj)
    {
    	EndImpl();
    }
	
	private void EndImpl()
	{
		// Restores the world-map and base panel state before End runs and before the caller's
		// callback fires.
		SetWorldMapSceneCamera(false);
		
		End();
        if(callback_ != null)
        {
            callback_();
        }
	}
	
	public void SetCallBack(SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;
	}
}
