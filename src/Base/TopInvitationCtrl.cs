/*
 * Shows a team invitation banner that slides in from the top, counts down to the invitation's end
 * time and slides out again. Create loads the panel under the UI anchor, and Init reads the invite
 * from JSON, fills the text, starts the slide-in and a one-second timer. Accepting sends a join
 * request whose success opens the team ready panel; cancelling, expiry, success and some failures
 * all slide the banner back out, and a finished slide-out destroys it.
 */
using UnityEngine;
using System.IO;
using Holoville.HOTween;

namespace Base
{
	public class TopInvitationCtrl
	{
		LSharpBehavior mBehavior;

		private const string GUI_PATH = "TopInvitationPanel";

        UIComponent mRoot; 

		public Transform tweenTrans;
		public UILabel contentLabel;
		public GameObject GoBtnObj; 
		public UILabel GoBtnLabel; 
		public GameObject CancelBtnObj; 
		public UILabel CancelBtnLabel; 

		public UILabel countDown;
		public long endTime_;
		public string teamId_;
		public int storyId_; 
		public Timer timer;
		/// <summary>
		/// Off-screen start and end position; the banner rests at y 440 while shown.
		/// </summary>
		public Vector3 orignPos = new Vector3(0, 800, 0); 

        private NightmareConfig mConfig;

		public TopInvitationCtrl(LSharpBehavior behavior)
		{
			mBehavior = behavior; 
			tweenTrans = mBehavior.GetCtrl("Content").transform;
			contentLabel = mBehavior.GetLabel("ContentLabel"); 
			GoBtnObj = mBehavior.GetCtrl("GoBtn");
			GoBtnLabel = mBehavior.GetLabel("GoBtnLabel");
			CancelBtnObj = mBehavior.GetCtrl("CancelBtn");
			CancelBtnLabel = mBehavior.GetLabel("CancelBtnLabel");
			countDown = mBehavior.GetLabel("countDown");

			UIEventListener.Get(GoBtnObj).onClick = OnGo;
			UIEventListener.Get(CancelBtnObj).onClick = OnCancel; 

            UIManager.GetInstance().PeakUIComponent().EnableTouch();
			// A depth of 5000 draws this panel above NGUI panels with lower depth.
			mBehavior.GetComponent<UIPanel>().depth = 5000;
		} 

        public static TopInvitationCtrl Create(JsonValue json)
		{
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor().gameObject);
			TopInvitationCtrl ctrl = BaseBehavior.GetControllerObj<TopInvitationCtrl>(panelObj);
            ctrl.Init(json); 
            return ctrl;
		}
		
		private void Init(JsonValue json)
		{ 
			tweenTrans.transform.localPosition = orignPos; 

			// The "content" field holds a JSON string that is parsed a second time to reach
			// inviteName, storyId and teamId, while vaildEndTime is read from the outer object.
			JsonValue js = json.Get("content"); 
			js = JsonUtility.ToObjectFromJS(js.GetString()); 
            string inviteName = js.Get("inviteName").GetString();  
            storyId_ = js.Get("storyId").GetInt();
			teamId_ = js.Get("teamId").GetString();
			endTime_ = json.Get("vaildEndTime").GetLong();  

			GoBtnLabel.text = LanguageManager.GetInstance().GetText("guild_join_btn_label");
			CancelBtnLabel.text = LanguageManager.GetInstance().GetText("open_dialog_btn_close");

			mConfig = NightmareManager.GetInstance().GetConfigByStoryId(storyId_);
			string storyTypeStr = string.Empty;    
			string storyLevelStr = string.Empty; 
			// An unknown story id leaves the type and floor parts of the text empty.
			if (mConfig != null)
			{
				storyTypeStr = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mConfig.GetStoryType())); 	
				storyLevelStr = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", mConfig.GetStoryLevel())); 
			}
			contentLabel.text = string.Format(LanguageManager.GetInstance().GetText("night_mare_invitation_content"), inviteName, storyTypeStr, storyLevelStr); 

			PlayForwardTween(); 

			InitTimer(); 
		}

		public void InitTimer()
		{
			timer = Timer.Create(mBehavior.gameObject, TimeTick, 1f, 1f); 
			timer.StartTimer(); 
		}

		void TimeTick(float time)
		{
			// Once the current time reaches or passes endTime_, the difference is clamped to zero
			// and the timer stops before the banner slides away.
			long leftTime = endTime_ - GameManager.GetInstance().GetCurrentTime();
			countDown.text = leftTime.ToString(); 
			if (leftTime < 0)
				leftTime = 0; 
			if (leftTime == 0)
			{
				timer.StopTimer();
				PlayReverseTween(); 
			}
		}

		public void PlayForwardTween()
		{
			HOTween.To(tweenTrans.transform, 1f, new TweenParms()
			.Prop("localPosition", new Vector3(0, 440, 0))).Play();  
		}

		public void PlayReverseTween()
		{
			HOTween.To(tweenTrans.transform, 1f, new TweenParms()
			           .Prop("localPosition", orignPos)
				.OnComplete(End)).Play();  
		}

		public void End()
		{
			// Destroy takes effect at the end of the frame, so detaching first removes the banner
			// from the anchor's children at once.
			mBehavior.transform.parent = null; 
			GameObject.Destroy(mBehavior.gameObject);
		}

		public virtual void OnGo(GameObject go)
		{ 
			if (NightmareTeamReadyCtrl.isOnTeamPanel)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("you_already_in_team"), true); 
				return; 
			}  
			if (NightmareTeamReadyCtrl.isOnTeamPanel)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("you_already_in_team"), true); 
				return; 
			} 
			CallJoinTeam(); 
		}

		private void CallJoinTeam()
		{
			NightmareManager.GetInstance().isTeamBattle = false;
			SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_JOIN_FLOOR, JoinOver, JoinFail);
			command.AddField("teamId", teamId_);
			command.AddField("storyId", storyId_);
			SocketManager.GetInstance().Send(command);
		}

		private void JoinOver(JsonValue json)
		{ 
			JsonValue js = json.Get("teamInfo");
			// Without teamInfo the banner and its timer stay as they are.
			if (js == null || js.IsNull())
				return;
			NightmareTeamInfo info = new NightmareTeamInfo(js);
			NightmareTeamReadyCtrl.Create(info); 
			PlayReverseTween();
			if (timer != null)
			{
				timer.StopTimer();
			}
		}

		private void JoinFail(JsonValue json)
		{
            NightmareErrorCodeHelper.OnTips(json);
            int id = NetUtility.GetStatusCode(json);

            // For these three status codes the banner closes as if cancelled; other failures only
            // show the tip and leave it open.
            if (id == 8932 || id == 8931 || id == 8935)
            { 
                OnCancel(null);  
            } 
		}

		public void OnCancel(GameObject go)
		{
			// The timer is stopped as well, so a later tick cannot start a second slide-out.
			PlayReverseTween();
			if (timer != null)
			{
				timer.StopTimer();
			}
		}
	}
}
