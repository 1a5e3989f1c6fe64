/*
 * Fills one row of a guild point record list: an attack, a revenge or a help entry. Create clones
 * the row template under a parent and calls Init. Init reads type-specific JSON keys and then
 * shows either the battle view (result, time, replay and revenge buttons) or the member view
 * (owned points and last-online time). The revenge and help buttons pass the target id and record
 * id to the callback given by the list panel. The replay button requests the battle data and loads
 * a playback scene.
 */
namespace Base
{
	using UnityEngine;
	using SystemDelegate;
	
	public class GuildPointRecordItemController
	{
		private LSharpBehavior mBehavior = null;

		/// <summary>
		/// Record kind chosen in Create; it decides which JSON keys Init reads.
		/// </summary>
		private GuildPointActionType mType;

		/// <summary>
		/// The whole record is kept so that NoneFightTypeStr and ReplaySuccess can read fields
		/// later.
		/// </summary>
		private JsonValue mRecordJson = null;

		/// <summary>
		/// Record id as a string; OnPlayBack parses it to a long. Help rows never set it, so it
		/// stays empty.
		/// </summary>
		private string mRecordId = string.Empty;

		/// <summary>
		/// Guild point id of the other player, passed to the callback.
		/// </summary>
		private string mTargetId = string.Empty;

		private UISprite mPlayerIcon = null;

		private UILabel mPlayerVipLevelLab = null;

		private UILabel mPlayerLevelLab = null;
		
		private UILabel mPlayerNameLab = null;

		private UILabel mPlayerGuildNameLab = null;

		private GameObject mAttackOrReventObj = null;

		private GameObject mHelpMemberObj = null;

		private UILabel mTimeLab = null;

		private GameObject mPlayBackBtn = null;

		private GameObject mRevengeBtn = null;

		private GameObject mResultWin = null;

		private GameObject mResultLose = null;

		private UILabel mPlayerBackBtnLab = null;

		private UILabel mRevengeBtnLab = null;

		private UIGrid mBtnGrid = null;

		private UILabel mDiamondFightLab = null;

		/// <summary>
		/// 小弟页面
		/// </summary>
		/// <value>The m member has point lab.</value>
		private UILabel mMemberHasPointLab = null;

		private UILabel mMemberHasPointValLab = null;
		
		private UILabel mMemberTimeLab = null;

		private UILabel mMemberOnlineLab = null;

		private GameObject mHelpBtn = null;
			
		private UILabel mHelpBtnLab = null;

		/// <summary>
		/// 区分复仇和进攻的方法调用入口
		/// </summary>
		private DoubleStrDelegate mCallBack = null;


		public GuildPointRecordItemController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel ();
		}

		/// <summary>
		/// Clones the template under parent. NGUITools.AddChild parents the clone and keeps its
		/// layer.
		/// </summary>
		public static GuildPointRecordItemController Create(GameObject parent, GameObject item , GuildPointActionType type,DoubleStrDelegate callBack, JsonValue json)
		{
			GameObject go = NGUITools.AddChild(parent, item);
			GuildPointRecordItemController controller = go.GetControllerObj<GuildPointRecordItemController>();
			controller.Init(type,callBack, json);
			return controller;
		}
		
		private void InitModel()
		{	
			mPlayerIcon = mBehavior.GetSprite ("player_icon");
			mPlayerVipLevelLab = mBehavior.GetLabel ("player_vip_lab");
			mPlayerLevelLab = mBehavior.GetLabel ("player_level_lab");
			mPlayerNameLab = mBehavior.GetLabel ("player_name");
			mPlayerGuildNameLab = mBehavior.GetLabel ("player_guild_lab");
			mAttackOrReventObj = mBehavior.GetCtrl ("attack_or_revent_show");
			mHelpMemberObj = mBehavior.GetCtrl ("help_member_show");
			
			mTimeLab = mBehavior.GetLabel("time_lab");
			mPlayBackBtn = mBehavior.GetCtrl ("playback_btn");
			mRevengeBtn = mBehavior.GetCtrl ("revenge_btn");
			mResultWin = mBehavior.GetCtrl ("result_win");
			mResultLose = mBehavior.GetCtrl ("result_lose");

			mMemberHasPointLab = mBehavior.GetLabel ("member_has_point_lab");
			mMemberHasPointValLab = mBehavior.GetLabel ("member_has_point_val_lab");
			mMemberTimeLab = mBehavior.GetLabel("member_time_lab");
			mMemberOnlineLab = mBehavior.GetLabel ("member_time_online");
			mHelpBtn = mBehavior.GetCtrl ("member_help_btn");

			mPlayerBackBtnLab = mBehavior.GetLabel ("playback_btn_lab");
			mRevengeBtnLab = mBehavior.GetLabel ("revenge_btn_lab");
			mHelpBtnLab = mBehavior.GetLabel ("member_help_btn_lab");
			mBtnGrid = mBehavior.GetGrid ("btn_grid");
			mDiamondFightLab = mBehavior.GetLabel ("fight_by_dioamond");
			
		}

		/// <summary>
		/// Flags start false. The type branch sets the id, the time and the player widgets.
		/// hasBattle and hasAvenge are read for every type, and then the help or battle view is
		/// chosen.
		/// </summary>
		private void Init(GuildPointActionType type, DoubleStrDelegate callBack, JsonValue json)
		{
			bool isWin = false;
			bool hasBattle = false;
			bool hasAvenge = false;
			int createdAt = 0;
			mType = type;
			mRecordJson = json;
			mCallBack = callBack;
			UIEventListener.Get(mHelpBtn).onClick = OnHelp;
			UIEventListener.Get (mPlayBackBtn).onClick = OnPlayBack;
			UIEventListener.Get (mRevengeBtn).onClick = OnRevent;
			mPlayerBackBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_record_replay_btn_lab");
			mRevengeBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_record_revenge_btn_lab");
			mHelpBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_record_goto_btn_lab");

			// Revenge records read the "battle*" keys of the attacker.
			if (type == GuildPointActionType.revenge)
			{
				mRecordId = json.Get("id").GetString();
				mTargetId = json.Get("battleGpId").GetString();
				createdAt = json.Get("createdAt").GetInt();
				mPlayerIcon.spriteName = json.Get("battleIcon").GetString();
				mPlayerLevelLab.text = json.Get("battleLevel").GetString();
				mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"),json.Get("battleVipLevel").GetString());
				mPlayerNameLab.text = json.Get("battleName").GetString();
				mPlayerGuildNameLab.text = json.Get("battleSocietyName").GetString();
				// For revenge rows, isWin 1 is shown as a loss and any other value as a win. This
				// is the reverse of fight rows.
				if (json.Get("isWin").GetInt() == 1)
				{
					isWin = false;
				}
				else
				{
					isWin = true;
				}
			}
			else if (type == GuildPointActionType.fight)
			{
				mRecordId = json.Get("id").GetString();
				mTargetId = json.Get("targetGpId").GetString();
				createdAt = json.Get("createdAt").GetInt();
				mPlayerIcon.spriteName = json.Get("targetIcon").GetString();
				mPlayerLevelLab.text = json.Get("targetLevel").GetString();
				mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"),json.Get("targetVipLevel").GetString());
				mPlayerNameLab.text = json.Get("targetName").GetString();
				mPlayerGuildNameLab.text = json.Get("targetSocietyName").GetString();
				if (json.Get("isWin").GetInt() == 1)
				{
					isWin = true;
				}
				else
				{
					isWin = false;
				}
			}
			else if (type == GuildPointActionType.help)
			{
				// Help rows give no record id. Their time is taken from "fromLastUpdateTime".
				mTargetId = json.Get("gpId").GetString();
				createdAt = json.Get("fromLastUpdateTime").GetInt();
				mPlayerIcon.spriteName = json.Get("icon").GetString();
				mPlayerLevelLab.text = json.Get("level").GetString();
				mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"),json.Get("vipLevel").GetString());
				mPlayerNameLab.text = json.Get("name").GetString();
				mPlayerGuildNameLab.text = json.Get("societyName").GetString();
			}

			if (json.Get("hasBattle").GetInt() == 0)
			{
				hasBattle = false;
			}
			else
			{
				hasBattle = true;
			}
			if (json.Get("hasAvenge").GetInt() == 0)
			{
				hasAvenge = false;
			}
			else
			{
				hasAvenge = true;
			}

			// In the help view, a time of 60 or less shows the online text. Anything larger is
			// formatted by GetTimeLabLanguage, for example 90000 shows as 1 day.
			if (type == GuildPointActionType.help)
			{
				mAttackOrReventObj.SetActive(false);
				mHelpMemberObj.SetActive(true);
				mMemberHasPointValLab.text = string.Format(LanguageManager.GetInstance().GetText("guild_point_record_point_count_lab"),json.Get("strongholdNum").GetString());
				mMemberHasPointLab.text = LanguageManager.GetInstance().GetText("guild_point_record_hava_point_lab");
				if (createdAt > 60)
				{
					mMemberOnlineLab.text = string.Empty;
					mMemberTimeLab.text = GetTimeLabLanguage(createdAt);
				}
				else
				{
					mMemberTimeLab.text = string.Empty;
					mMemberOnlineLab.text = LanguageManager.GetInstance().GetText("guild_member_online");
				}

			}
			else
			{
				mHelpMemberObj.SetActive(false);
				mAttackOrReventObj.SetActive(true);
				GuildCommonFunc.SetTimeLabelFromCreateAt(mTimeLab, createdAt);
				if (isWin)
				{
					mResultWin.SetActive(true);
					mResultLose.SetActive(false);
				}
				else
				{
					mResultWin.SetActive(false);
					mResultLose.SetActive(true);
				}
				// Revenge is greyed out and unclickable when it was already taken or the row is a
				// win. Replay is greyed out when there is no battle.
				if (hasAvenge || isWin)
				{
					mRevengeBtn.GetComponent<UISprite>().alpha = 0.4f;
					mRevengeBtn.GetComponent<Collider>().enabled = false;
				}
				if (!hasBattle)
				{
					mPlayBackBtn.GetComponent<UISprite>().alpha = 0.4f;
					mPlayBackBtn.GetComponent<Collider>().enabled = false;
				}
				// Revenge rows keep both buttons. Other battle rows hide revenge, and without a
				// battle they also hide replay and show a reason text.
				if (type == GuildPointActionType.revenge)
				{
				}
				else
				{
					mRevengeBtn.SetActive(false);
					if (!hasBattle)
					{
						mPlayBackBtn.SetActive(false);
						mDiamondFightLab.text = NoneFightTypeStr();
					}
				}

				// Repositioned after the buttons are toggled, so the visible ones pack together.
				mBtnGrid.Reposition();
			}
		}
		
		/// <summary>
		/// When isPayMoney is 0, it gives the "no eidolon" text. Otherwise, the boss battle type
		/// gives the invade text and any other type gives the recover text.
		/// </summary>
		private string NoneFightTypeStr()
		{
			if (mRecordJson.Get("isPayMoney").GetInt() == 0)
			{
				return LanguageManager.GetInstance().GetText("guild_point_record_no_battle_status_no_eidolon");
			}
			else
			{
				if (mRecordJson.Get("battleType").GetInt() == (int)TBBattleType.guildPointBossBattle)
				{
					return LanguageManager.GetInstance().GetText("guild_point_record_no_battle_status_invade");
				}
				else
				{
					return LanguageManager.GetInstance().GetText("guild_point_record_no_battle_status_recover");
				}
			}

		}

		/// <summary>
		/// Both this handler and OnHelp pass (target id, record id) to the callback. For help rows
		/// the record id is empty.
		/// </summary>
		private void OnRevent(GameObject go)
		{
			mCallBack(mTargetId,mRecordId);
		}

		private void OnHelp(GameObject go)
		{
			mCallBack(mTargetId, mRecordId);
		}
		
		/// <summary>
		/// Requests the stored battle for this record; the reply goes to ReplaySuccess.
		/// </summary>
		private void OnPlayBack(GameObject go)
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand ((short)GuildNetCommand.MsgId.revengeResultRequest, ReplaySuccess);
			socketNetCommand.AddField ("id", long.Parse(mRecordId));
			SocketManager.GetInstance().Send (socketNetCommand);
		}

		/// <summary>
		/// The opponent info is rebuilt from the row's labels and icon. The raw isWin from the
		/// record is passed on, not the win flag Init showed. The battle type comes from the reply.
		/// </summary>
		private void ReplaySuccess(JsonValue json)
		{
			JsonValue battleParam = json.Get("battleParam");
			int iswin = mRecordJson.Get("isWin").GetInt();
			JsonValue playerJson = new JsonValue ();
			playerJson.Add ("name",mPlayerNameLab.text);
			playerJson.Add ("level",mPlayerLevelLab.text);
			playerJson.Add("icon",mPlayerIcon.spriteName);

            TBBattleType battleType = (TBBattleType)battleParam.Get("battleType").GetInt();
            GuildPointBattleSceneHandler.Wrap(battleParam, playerJson, iswin, null);
			
			string sceneName = BattleSceneFactory.GetSceneName(battleType, battleParam);
			BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
			scene.Init();
			scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
			scene.SetBackUIState(SceneBackUIState.storeContent);
			HTSceneManager.GetInstance().LoadScene(scene);
		}

		/// <summary>
		/// Picks the largest unit that the seconds strictly exceed and divides with integer
		/// division: 30-day months, days, hours, or minutes. For example, 7200 gives 2 hours, 86400
		/// exactly gives 24 hours, and 3000 gives 50 minutes.
		/// </summary>
		private string GetTimeLabLanguage(int time)
		{
			int timelyhude = time;
			string timeText = string.Empty;
			if (timelyhude > 2592000)
			{
				timeText = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_month"), timelyhude / 2592000); 
			}
			else if (timelyhude > 86400)
			{
				timeText = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_day"), timelyhude / 86400); 
			}
			else if (timelyhude > 3600)
			{
				timeText = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_hour"), timelyhude / 3600); 
			}
			else
			{
				timeText = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_minute"), timelyhude / 60); 
			}
			return timeText;
		}
	}
}
