/*
 * Drives the guild hall panel. The constructor caches the panel's UI references and wires the tab,
 * level-up, exit and notice-input handlers, plus the notification and resume listeners. Create
 * instantiates the panel and calls Init, which plays the entry tween on its first call only and
 * fills the labels from GuildManager's guild info. Level-up requests, the server reply to a
 * level-up, and OnResume all route back through Init to redraw. Three tabs (info, members,
 * applications) switch content through OnSelectItem, and the applications tab is hidden for plain
 * members and players with no duty. Exit tweens the bars out, and when the lower bar finishes,
 * OnExit sends a changed notice and ends the panel.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Holoville.HOTween;
using System.Collections;
using Newtonsoft.Json;

namespace Base
{
	public class GuildInfoInfoController
	{
		protected const string GUI_PATH = "GuildInfoPanel";

		protected const string MEMBER_TITLE_KEY = "guild_member_list_title";

		protected const string APPLY_TITLE_KEY = "guild_apply_list_title";

		protected const string INFO_TITLE_KEY = "";
		
		protected const string MEMBER_LIST_OBJ = "guild_memberlist_obj";
		
		protected const string APPLY_LIST_OBJ = "guild_applylist_obj";
		
		protected const string INFO_OBJ = "guild_info_obj";

		protected UnityEngine.GameObject notifTip;
		
		protected UILabel mMemberBtn;
		
		protected BJLanguageTextPair mApplyBtn;
		
		protected UILabel mMemberUn;
		
		protected UILabel mApplyUn;
		
		/// <summary>
		/// Tab objects in index order: 0 is info, 1 is members, 2 is applications. mToggleObject
		/// and the OnSelectItem switch use the same indexes.
		/// </summary>
		protected string[] tab_toggle_name = 
		{
			"guild_infotab_go",
			"guild_membertab_go",
			"guild_applylisttab_go",
		};
		
		/// <summary>
		/// Index of the shown tab. It starts at 0, so clicking the info tab first does nothing.
		/// </summary>
		protected int mSelectIndex = 0;

		protected GameObject[] mToggleObject = new GameObject[3];
		
		protected GuildApplyController mApplyCtrl;
		
		protected GuildMemberController mMemberCtrl;
		
		protected LSharpBehavior behavior_;

		/// <summary>
		/// The notice text as last loaded by Init. OnExitPanel compares it with the label to decide
		/// whether a change request is needed.
		/// </summary>
		protected string noticeStr = string.Empty;

		protected BJLanguageTextPair noticeTitleText;

		protected BJLanguageTextPair functionTitleText;

		protected BJLanguageTextPair guildWeathext;

		protected BJLanguageTextPair guildPresidentText;

		protected BJLanguageTextPair guildMemberText;

		protected BJLanguageTextPair mGuildHalltitle;

		protected GameObject guildIcon;
		
		protected GameObject mGuildLevelBtn;

		protected GameObject dismissBtn;

		protected GameObject functionItem;

		protected GameObject itemParent;
		
		protected GameObject mGuildInfoObj;
		
		protected UILabel noticeLabel;

		protected UILabel guildLevelLabel;

		protected UILabel guildNameLabel;

		protected UILabel dismissBtnLabel;

		protected UILabel guildMemberLabel;

		protected UIInput noticeInput;

		protected UILabel weathValue;
		
		protected UILabel guildCombVal;
		
		protected UILabel mGuildInfo;
		
		protected UILabel mGuildFightTip;

		protected UILabel mGuildMemberLablel1;

		protected UILabel mGuildInfoTitle;

		protected UILabel mGuildInfoTitleUn;

		protected UILabel mGuildValLab;
		
		protected GameObject exitBtn;

		protected GameObject canInputSprite;

		protected UISlider mLevelSlider;

		protected UISprite guildWeathBg;

		protected UISprite guildWeathBgNormal;
		
		protected UIComponent root;

		protected int guildId;

		protected GuildInfo info;

		/// <summary>
		/// Only the first Init plays the entry animation. Later calls, after a level-up reply or a
		/// resume, only refresh the data.
		/// </summary>
		protected bool mIsFirst = true;

		/// <summary>
		/// Set when the dismiss or quit confirmation opens, so that the next OnResume clears it
		/// instead of re-running Init.
		/// </summary>
		protected bool isDismissGuildBtn = false;

		protected GuildSimpleInfoController viewController;

		protected GameObject normalHeaderAnchor;

		protected GuildLogInfoController mLogInfoCtr;

		protected GameObject mGuildLogPanelObj;

		protected string mDesc;

		protected GameObject mInfoLeftObj;

		protected GameObject mInfoRightObj;

		protected GameObject mGuildTopObj;

		protected GameObject mGuildDownObj;

		protected GameObject mMemberInfoObj;

		protected GameObject mApplyObj;

		protected GameObject mTopPos;

		protected GameObject mDownPos;

		protected GameObject mLeftPos;

		protected GameObject mRightPos;

		/// <summary>
		/// Blocks a second level-up request while one is checked or pending. It is reset on every
		/// early exit and in both reply handlers.
		/// </summary>
		private bool isCanClick = true;
		
		public GuildInfoInfoController(LSharpBehavior behavior)
		{
			behavior_ = behavior;

			root = behavior_.gameObject.GetComponent<UIComponent>();

			mGuildInfoObj = behavior_.GetCtrl(INFO_OBJ);

			mTopPos = behavior_.GetCtrl("top_pos");

			mDownPos = behavior_.GetCtrl("down_pos");

			mLeftPos = behavior_.GetCtrl("left_pos");

			mRightPos = behavior_.GetCtrl("right_pos");

			mGuildTopObj = behavior_.GetCtrl("guild_top_obj");

			mGuildDownObj = behavior_.GetCtrl("guild_down_obj");

			mGuildHalltitle = behavior_.GetTextPair("guild_hall_title");

			mInfoLeftObj = behavior_.GetCtrl("info_left_bg");

			mInfoRightObj = behavior_.GetCtrl("info_right_obj");

			mMemberInfoObj = behavior_.GetCtrl(MEMBER_LIST_OBJ);

			mApplyObj = behavior_.GetCtrl(APPLY_LIST_OBJ);

			mGuildLogPanelObj = behavior_.GetCtrl("GuildLogPanel");

			mGuildLevelBtn = behavior_.GetCtrl("guild_level_btn");

			mLevelSlider = behavior_.GetSlider("guild_slider");

			mGuildValLab = behavior_.GetLabel("guild_val_label");

			mLogInfoCtr = BaseBehavior.GetControllerObj<GuildLogInfoController>(mGuildLogPanelObj);

			mLogInfoCtr.Init();

			mMemberBtn = behavior.GetLabel(MEMBER_TITLE_KEY);
			
			mApplyBtn = behavior.GetTextPair(APPLY_TITLE_KEY);
			
			mMemberUn = behavior.GetLabel("guild_member_list_title_un");
			
			mApplyUn = behavior.GetLabel("guild_apply_list_title_un");

			notifTip = behavior.GetCtrl("guild_apply_list_tip"); 
			
			GameObject listObj = behavior.GetCtrl(GuildInfoInfoController.MEMBER_LIST_OBJ);
			
			mMemberCtrl = BaseBehavior.GetControllerObj<GuildMemberController>(listObj);
			
			listObj = behavior.GetCtrl(GuildInfoInfoController.APPLY_LIST_OBJ);
			
			mApplyCtrl = BaseBehavior.GetControllerObj<GuildApplyController>(listObj);
			
			mApplyBtn.Refresh();
			
			mMemberBtn.text = LanguageManager.GetInstance().GetText("guild_member_manage");
			
			mMemberUn.text = mMemberBtn.text;
			
			mApplyUn.text = mApplyBtn.label.text;

			noticeTitleText = behavior_.GetTextPair("guild_notice_title_label");

			functionTitleText = behavior_.GetTextPair("guild_function_title_label");

			guildWeathext = behavior_.GetTextPair("guild_weath_label");

			guildPresidentText = behavior_.GetTextPair("guild_president_label");

			guildIcon = behavior_.GetCtrl("guild_icon_mark");

			dismissBtn = behavior_.GetCtrl("guild_dismiss_btn");

			functionItem = behavior_.GetCtrl("guild_function_item");

			itemParent = behavior_.GetCtrl("guild_function_item_parent");

			noticeLabel = behavior_.GetLabel("guild_notice_label");

			guildLevelLabel = behavior_.GetLabel("guild_level_label");

			guildNameLabel = behavior_.GetLabel("guild_name_label");

			guildMemberLabel = behavior_.GetLabel("guild_member_num_label");

			dismissBtnLabel = behavior_.GetLabel("guild_dismiss_label");

			noticeInput = behavior_.GetUIInput("guild_notice_input");

			exitBtn = behavior_.GetCtrl("guild_close_btn");

			canInputSprite = behavior_.GetCtrl("guild_input_sprite");

			weathValue = behavior_.GetLabel("guild_weath_value");

			guildMemberText = behavior_.GetTextPair("guild_member_lablel");

			guildCombVal = behavior_.GetLabel("fight_power_value");

			mGuildInfo = behavior_.GetLabel("guild_info");
			mGuildInfo.text = LanguageManager.GetInstance().GetText("guild_view_title");

			mGuildFightTip= behavior_.GetLabel("guild_fight_tip");
			mGuildFightTip.text = LanguageManager.GetInstance().GetText("guild_fight_info_tip");
			
			mGuildMemberLablel1 = behavior_.GetLabel("guild_member_lablel1");
			mGuildMemberLablel1.text = LanguageManager.GetInstance().GetText("guild_member_lablel1");

			
			mGuildInfoTitle = behavior_.GetLabel("guild_info_title");
			mGuildInfoTitle.text = LanguageManager.GetInstance().GetText("guild_view_title");
			mGuildInfoTitleUn = behavior_.GetLabel("guild_info_title_un");
			mGuildInfoTitleUn.text = LanguageManager.GetInstance().GetText("guild_view_title");

			normalHeaderAnchor = behavior_.GetCtrl("normal_achor");

			viewController = new GuildSimpleInfoController(behavior_);

			GameObject bg = behavior_.GetCtrl("guild_infobg_sprite");

			GuildDuty duty = GuildManager.GetInstance().GetPlayerGuildDuty();

			// Duty decides the tabs. The applications tab (index 2) is hidden for members and for
			// players with no duty, and it gets no click handler. The other tabs are wired to
			// OnClickTabItem.
			for(int index = 0; index < mToggleObject.Length; index++)
			{
				mToggleObject[index] = behavior_.GetCtrl(tab_toggle_name[index]);

				if(index==2 && (duty == GuildDuty.GUILD_DUTY_MEMBER || duty == GuildDuty.GUILD_DUTY_NONE))
				{
					mToggleObject[index].SetActive(false);
				}
				else
				{
					UIEventListener.Get(mToggleObject[index]).onClick = OnClickTabItem;
				}
			}

			// The same duties also lose the level-up button.
			if(duty == GuildDuty.GUILD_DUTY_MEMBER || duty == GuildDuty.GUILD_DUTY_NONE)
			{
				mGuildLevelBtn.SetActive(false);
			}

			// Both notification listeners are removed again in OnDestroy.
			EventNotificationCenter.GetInstance().AddListener("update_guild_members", UpdateUI);
			EventNotificationCenter.GetInstance().AddListener<bool>("guild_apply_notif",SetMemberTip);

			UIEventListener.Get(mGuildLevelBtn).onClick = OnLevelUP;

			UIEventListener.Get(exitBtn).onClick = OnStartExit;

			EventDelegate.Add(noticeInput.onChange, SetCharacterLimit);

			// The resume handler is registered under the panel object's instance id as a string.
			root.AddEventListener("OnResume",OnResume,behavior_.gameObject.GetInstanceID().ToString());
		}

		/// <summary>
		/// Loads the panel object by GUI_PATH, takes its controller and calls Init so the panel is
		/// filled and animated in before it is returned.
		/// </summary>
		public static GuildInfoInfoController Create()
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject (GUI_PATH);

			GuildInfoInfoController ctrl = BaseBehavior.GetControllerObj<GuildInfoInfoController>(panelObj);

			ctrl.Init();

			return ctrl;
		}

		private void OnLevelUP(GameObject go)
		{
			if (isCanClick)
			{
				isCanClick = false;
				// Looks up the config of the next level. Null means there is no next level, so a
				// max-level tip is shown. For example, with wealth 800 and a next-level need of
				// 1000, the money tip is shown and no request is sent.
				GuildLevelConfig config = GuildManager.GetInstance().GetGuildLevelByLevel(info.GetGuildLevel() + 1);
				if(config == null)
				{
					isCanClick = true;
					WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_level_up_max"), true);
				}
				else
				{
					if(info.GetSocietyWealth() < config.GetNeedExp())
					{
						isCanClick = true;
						WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_skill_not_up_money"), true);
					}
					else
					{
						// Only this branch leaves isCanClick false. SuccessLevelUp or FailLevelUp
						// sets it back once the server replies.
						SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.GUILD_LEVEL_UP, this.SuccessLevelUp, this.FailLevelUp);

						SocketManager.GetInstance().Send(command);
					}
				}
			}
		}

		private void FailLevelUp(JsonValue json)
		{
			// On the not-enough-money status the local wealth was out of date. Init is registered
			// with GuildManager and fresh guild info is requested, so the slider is redrawn from
			// server data. Any other failure just re-enables the button.
			if (json.Get("sc").GetInt() == NetStatusCode.GUILD_SKILL_NOT_UP_MONEY)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_skill_not_up_money"), true);
				GuildManager.GetInstance().AddUpdateInfoFunc(Init, true);
				GuildManager.GetInstance().GetGuildInfoFromServer(true);
				isCanClick = true;
			}
			else
			{
				isCanClick = true;
			}
		}

		private void SuccessLevelUp(JsonValue json)
		{
			// Registers Init and re-fetches guild info so the new level and wealth are drawn.
			GuildManager.GetInstance().AddUpdateInfoFunc(Init, true);
			GuildManager.GetInstance().GetGuildInfoFromServer(true);
			isCanClick = true;
		}

		protected void EnterPanel(bool isEnter)
		{
			// Slides the top and bottom bars in or out, and does the same for the info panels
			// through EnterInfoObj.
			GameObject[] barObjs = new GameObject[2] 
			{ 
				mGuildTopObj, 
				mGuildDownObj 
			};

			// The current positions are captured first, because they are the resting targets for
			// the enter tween.
			Vector3[] position = new Vector3[2]
			{
				mGuildTopObj.transform.localPosition,
				mGuildDownObj.transform.localPosition															 
			};

			TweenParms[] parms = new TweenParms[2];

			// Entering snaps the bars to the off-screen anchors and tweens them back to the
			// captured positions. Exiting tweens them to the anchors instead.
			if(isEnter)
			{
				mGuildTopObj.transform.localPosition = mTopPos.transform.localPosition;

				mGuildDownObj.transform.localPosition = mDownPos.transform.localPosition;

				// When the bars finish entering, the info panels are pinned to fixed local
				// positions so they end where they rest.
				parms[0] = new TweenParms().Prop("localPosition", position[0]).OnComplete(delegate(){
					mInfoLeftObj.transform.localPosition = new Vector3(-530, 3, 0);
				});

				parms[1] = new TweenParms().Prop("localPosition",position[1]).OnComplete(delegate(){
					mInfoRightObj.transform.localPosition = Vector3.zero;
				});

				EnterInfoObj(isEnter);
			}
			else
			{
				position[0] = mTopPos.transform.localPosition;

				position[1] = mDownPos.transform.localPosition; 

				parms[0] = new TweenParms().Prop("localPosition", position[0]);

				// Only the bottom bar's completion calls OnExit. Both tweens last 0.5 seconds, so
				// they end together.
				parms[1] = new TweenParms().Prop("localPosition",position[1]).OnComplete(OnExit) ;

				// The member and application lists slide out along with the bars.
				mMemberCtrl.EnterPanel(false);

				mApplyCtrl.EnterPanel(false);

				EnterInfoObj(isEnter);
			}

			for(int i = 0; i < barObjs.Length; ++i) 
			{
				HOTween.To(barObjs[i].transform, 0.5f, parms[i]);
			}
		}

		public void EnterInfoObj(bool isEnter)
		{
			GameObject[] infoObjs = new GameObject[2] 
			{ 
				mInfoLeftObj, 
				mInfoRightObj 
			};
			
			// Same pattern as EnterPanel, applied to the left and right info panels and measured
			// against the left and right anchors.
			Vector3[] position = new Vector3[2]
			{
				mInfoLeftObj.transform.localPosition,
				mInfoRightObj.transform.localPosition
			};
			
			TweenParms[] parms = new TweenParms[2];
			
			if(isEnter)
			{
				// The panels are snapped to the anchors, then tweened back to the positions
				// captured above.
				mInfoLeftObj.transform.localPosition = mLeftPos.transform.localPosition;

				mInfoRightObj.transform.localPosition = mRightPos.transform.localPosition;

				parms[0] = new TweenParms().Prop("localPosition", position[0]).OnComplete(delegate(){
					mInfoLeftObj.transform.localPosition = new Vector3(-530, 3, 0);
				});

				parms[1] = new TweenParms().Prop("localPosition",position[1]).OnComplete(delegate(){
					mInfoRightObj.transform.localPosition = Vector3.zero;
				});;
			}
			else
			{
				// Exiting only moves the panels to the anchors, with no completion handler.
				position[0] = mLeftPos.transform.localPosition;

				position[1] = mRightPos.transform.localPosition; 

				parms[0] = new TweenParms().Prop("localPosition", position[0]);
				
				parms[1] = new TweenParms().Prop("localPosition",position[1]);
			}

			for(int i = 0; i < infoObjs.Length; ++i) 
			{
				HOTween.To(infoObjs[i].transform, 0.5f, parms[i]);
			}
		}
		
		public void OnClickTabItem (GameObject obj)
		{
			// Finds the index of the clicked object. A click on the tab that is already selected
			// is ignored.
			for(int index = 0; index < mToggleObject.Length; index++)
			{
				if(mToggleObject[index] == obj)
				{
					if(index != mSelectIndex)
					{
						OnSelectItem(index);
					}
					
					break;
				}
			}
		}
		
		/// <summary>
		/// Tab 0 re-inits the log and slides the info panels in. Tab 1 shows members and passes
		/// SetActiveApplyBtn so the applications tab can be re-evaluated. Tab 2 hides the dismiss
		/// button and shows the application list.
		/// </summary>
		protected void OnSelectItem(int index)
		{
			mSelectIndex = index;

			switch(index)
			{
			case 0:
				dismissBtn.SetActive(true);

				mLogInfoCtr.Init();

				EnterInfoObj(true);

				break;

			case 1:

				dismissBtn.SetActive(true);
				
				mMemberCtrl.Show(this.SetActiveApplyBtn);
				
				break;

			case 2:

				dismissBtn.SetActive(false);
				
				mApplyCtrl.Show();
				
				break;
				
			default:

				break;
			}
		}

		private void UpdateUI()
		{
			UpdateToggleDele();
		} 
		
		private void SetMemberTip(bool isShow)
		{
			notifTip.SetActive(isShow);
		}

		/// <summary>
		/// Re-reads the player's duty and shows or hides the applications tab to match.
		/// </summary>
		private void SetActiveApplyBtn()
		{
			GuildDuty duty = GuildManager.GetInstance().GetPlayerGuildDuty();
			
			
			if(duty == GuildDuty.GUILD_DUTY_MEMBER || duty == GuildDuty.GUILD_DUTY_NONE)
			{
				mToggleObject[2].SetActive(false);
			}
			else
			{
				
				mToggleObject[2].SetActive(true);
			}
		}

		/// <summary>
		/// Re-fetches the tab objects and applies the constructor's duty rule again. It can hide
		/// the applications tab but does not reactivate it; SetActiveApplyBtn does that.
		/// </summary>
		private void UpdateToggleDele()
		{
			GuildDuty duty = GuildManager.GetInstance().GetPlayerGuildDuty();
			
			for(int index = 0; index < mToggleObject.Length; index++)
			{
				mToggleObject[index] = behavior_.GetCtrl(tab_toggle_name[index]);
				
				if(index==2 && (duty == GuildDuty.GUILD_DUTY_MEMBER || duty == GuildDuty.GUILD_DUTY_NONE))
				{
					mToggleObject[index].SetActive(false);
				}
				else
				{
					UIEventListener.Get(mToggleObject[index]).onClick = OnClickTabItem;
				}
			}
		}

		/// <summary>
		/// Runs on every change of the notice input and applies the global character limit to it.
		/// </summary>
		protected void SetCharacterLimit()
		{
			GlobalConfig.GetInstance().SetCharacterLimit(noticeInput);
		}

		protected void OnExitPanel(GameObject go)
		{
			// The change request is sent only when the label differs from the text Init loaded.
			// The panel then ends whether or not a request was sent.
			if(!noticeStr.Equals(noticeLabel.text))
			{
				SendChangeNotice();
			}
			
			root.End();
		}

		private void OnStartExit(GameObject go)
		{
			EnterPanel(false);
		}

		public void OnExit()
		{
			OnExitPanel(null);
		}

		protected void SendChangeNotice()
		{
			SocketNetCommand request = new SocketNetCommand((short)GuildNetCommand.MsgId.GUILD_CHANGE_NOTICE, OnChangeSuccess);
			
			// The notice text is escaped before it is sent in the "des" field.
			request.AddField("des", JsonUtility.EscapeJavascriptString(noticeLabel.text));

			SocketManager.GetInstance().Send(request);
		}
		
		protected void OnChangeSuccess(JsonValue json)
		{
			// The cached guild info takes the new notice only after the server confirms it.
			info.SetGuildDesc(noticeLabel.text);
		}

		protected void Init()
		{
			if(mIsFirst)
			{
				EnterPanel(true);


			}

			mIsFirst = false;

			// Reads the guild info cached by GuildManager. Every label below is filled from it.
			info = GuildManager.GetInstance().GetGuildInfo();

			KnapsackIconView iconView = guildIcon.GetComponent<KnapsackIconView>();

			guildId = info.GetGuildLogoId();

			iconView.Refresh(guildId, false);

			noticeStr = info.GetGuildDesc();

			noticeLabel.text = info.GetGuildDesc();

			noticeInput.value = info.GetGuildDesc();

			viewController.Refresh(info);

			mGuildHalltitle.Refresh();

			guildWeathext.Refresh(string.Empty);

			// Progress toward the next level. The * 1.0f makes the division floating-point, so
			// wealth 600 against a need of 1000 gives a slider of 0.6 and the label "600/1000".
			GuildLevelConfig conf = GuildManager.GetInstance().GetGuildLevelByLevel(info.GetGuildLevel() + 1);
			if(conf != null)
			{
				mLevelSlider.value = info.GetSocietyWealth() * 1.0f / conf.GetNeedExp();

				mGuildValLab.text = info.GetSocietyWealth() + "/" + conf.GetNeedExp();
			}
			else
			{
				// At max level there is no next config, so the bar is full and only the wealth is
				// shown.
				mLevelSlider.value = 1;
				mGuildValLab.text = info.GetSocietyWealth().ToString();
			}

			weathValue.text = info.GetSocietyWealth().ToString();

			noticeTitleText.Refresh();

			functionTitleText.Refresh();

			guildMemberText.Refresh(info.GetGuildCurMemberCount().ToString(), info.GetGuildMaxMemberCount().ToString());

			guildCombVal.text = info.GetGuildFightPower().ToString();

			// President status decides notice editing and what the dismiss button does.
			InitPanel(info.IsPresident());

			CreateFunctionItem(info);
		}

		protected void OnResume(GameObject go)
		{
			// Skips one refresh after the dismiss or quit confirmation; otherwise it redraws only
			// while the info content is active.
			if(isDismissGuildBtn)
			{
				isDismissGuildBtn = false;
			}
			else
			{
				if(mGuildInfoObj.activeSelf)
				{
					Init();

					mLogInfoCtr.Init();
				}
			}
		}

		protected void InitPanel(bool permission)
		{
			// A president can edit the notice (collider on, input sprite shown), and the button
			// dismisses the guild. Anyone else gets a read-only notice, and the button quits the
			// guild.
			if(permission)
			{
				dismissBtnLabel.text = LanguageManager.GetInstance().GetText("guild_dismiss");
				
				noticeInput.GetComponent<BoxCollider>().enabled = true;

				canInputSprite.SetActive(true);

				UIEventListener.Get(dismissBtn).onClick = OnDismissGuild;
			}
			else
			{
				canInputSprite.SetActive(false);

				noticeInput.GetComponent<BoxCollider>().enabled = false;

				UIEventListener.Get(dismissBtn).onClick = OnLeaveGuild;

				dismissBtnLabel.text = LanguageManager.GetInstance().GetText("guild_quit");
			}
		}

		protected void CreateFunctionItem(GuildInfo info)
		{
			// The table maps each function type to its minimum open level. The old items are
			// purged, one item is created per entry, and the grid is repositioned after all are
			// added.
			Hashtable conf = GuildManager.GetInstance().GetMinOpenLevel();

			BJUtility.PurgeChildren(itemParent, false, true);

			foreach(int funType in conf.Keys)
			{
				GuildViewInfoItemController.Create(itemParent, functionItem, funType,(int)conf[funType], info.GetOpenSubModules());
			}

			itemParent.GetComponent<UIGrid>().Reposition();
		}

		public GameObject GetPanelObj()
		{
			return behavior_.gameObject;
		}

		protected void ConfirmDismissGuild()
		{
			GuildManager.GetInstance().SendDismissGuildCommand();
		}

		protected void OnDismissGuild(GameObject obj)
		{
			// The flag is set before the confirmation opens so that the resume it triggers does
			// not re-run Init.
			isDismissGuildBtn = true;

			mDesc = LanguageManager.GetInstance().GetText("guild_dismiss_guild_tip");			
			
			GuildConfirmController ctrl = GuildConfirmController.Creat(mDesc);
			ctrl.SetConfirmCallback(this.ConfirmDismissGuild);
		}

		protected void ConfirmQuitGuild()
		{
			
			GuildManager.GetInstance().SendQuitGuildCommand();
		}

		protected void OnLeaveGuild(GameObject obj)
		{
			isDismissGuildBtn = true;
			
			mDesc = LanguageManager.GetInstance().GetText("guild_quit_guild_tip");			
			
			GuildConfirmController ctrl = GuildConfirmController.Creat(mDesc);

			ctrl.SetConfirmCallback(this.ConfirmQuitGuild);
		}

		/// <summary>
		/// Updates only the logo icon and guildId, without a full Init.
		/// </summary>
		public void RefreshLogo(int logoId)
		{
			KnapsackIconView iconView = guildIcon.GetComponent<KnapsackIconView>();
			
			guildId = logoId;
			
			iconView.Refresh(logoId, false);
		}

		/// <summary>
		/// Removes the two notification listeners added in the constructor.
		/// </summary>
		public void  OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_apply_notif",SetMemberTip);
			EventNotificationCenter.GetInstance().RemoveListener("update_guild_members", UpdateUI);
		}
	}
}
