/*
 * Runs the formation screen for a team of up to three members. Each member owns two of six slots,
 * index and index+3, and the local player may edit only their own pair. Create builds the panel
 * and Init starts a countdown plus a coroutine that, one frame apart, rebuilds the slot array from
 * team info, loads the icons and the 3D team, and sends an initial formation. Slot changes, dragon
 * picks, a periodic tick and timer expiry all send the same update request. Its success handler
 * replaces mTeamInfo, rebuilds the slots and enters battle when the reply carries battle
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
	public class NightmareEmbattleUICtrl : BaseEmbattle
	{
		private const string GUI_PATH = "NightmareEmbattleUIPanel";
		private LSharpBehavior mBehavior;
		protected UIComponent mRoot;

		private UILabel titleLabel;

		private BJLanguageTextPair dragonLabel;
		private UISprite curDragonSprite;
		private GameObject dragonItem;
		private GameObject dragonGrid;
		private GameObject dragonObj;
		private GameObject dragonExitObj;
		private GameObject embattleMeshObj;
		private GameObject eMbattleEffectObj;
		private GameObject dragonCurObj;
		private GameObject gridParent;

		protected GameObject mNatureRestrainPos;
		protected GameObject mPreRoleItem;
		protected GameObject mPre3DTeamItem;
		protected NatureRestrainController mNatureRestrainController;

		private GameObject readyAndBattleBtn;
		private UILabel readyAndBattleBtnLabel;
		private UIGrid menberGrid;
		private GameObject menberItemObj;
		private UILabel remainTimeLabel;
		private TweenAlpha alpha;
		private TweenScale scale;

		/// <summary>
		/// tips[0] is the language key of the tip CanHandlerRole shows when a unit may not be
		/// moved.
		/// </summary>
		protected string[] tips = new string[]{"embattle_tip2"};

		protected bool mIsFirst = true;
		protected int mCurTeamIndex;
		protected int mEmbattleType;

		/// <summary>
		/// True while the dragon list is collapsed; ShowORHideDragon plays the tweens forward when
		/// it is true and then flips it, while HideDragon forces it back to true.
		/// </summary>
		private bool isPlay = true;
		/// <summary>
		/// Set only for the captain in InitData; InitDragon clears it at its end, once the dragon
		/// list has been built.
		/// </summary>
		private bool canAddDragon = false;
		/// <summary>
		/// Guards SetEmbattle so the automatic fill of empty slots is sent only on the first pass
		/// of NextFrame.
		/// </summary>
		private bool isFirstSet = true;
		/// <summary>
		/// dragonCurId is the dragon highlighted in the list, while dragonId is the value sent as
		/// "dragonId" with every update; only RefreshCurIcon sets dragonId, so it stays 0 until a
		/// dragon is highlighted or picked.
		/// </summary>
		private int dragonCurId;
		private int dragonId;
		private bool dragonChange = false;
		public SystemDelegate.NetIntDelegate robDel;

		private bool mIsCaptain = false;
		/// <summary>
		/// Flipped locally by OnReadySuccess on each successful ready toggle, not read from the
		/// reply.
		/// </summary>
		private bool mHadReady = false;
		private NightmareTeamInfo mTeamInfo;
		private NightmareTeamMenberInfo mMineMenberInfo;
		private Timer mTimer;
		/// <summary>
		/// Counted from the members' isReady_ flags in ResetEmbattleTeam and compared by the
		/// captain against the member count before starting a fight.
		/// </summary>
		private int mReadyMenberCount = 0;

		/// <summary>
		/// Looks up every widget by its name under the behaviour and wires the click handlers; Init
		/// must still run before the screen holds any team data.
		/// </summary>
		public NightmareEmbattleUICtrl(LSharpBehavior behavior) : base(behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			UIManager.GetInstance().AddUnClosePanel(behavior.gameObject);

			titleLabel = mBehavior.GetLabel("stand_title_label");

			//2.5D相关
			embattleMeshObj = mBehavior.GetCtrl("embattle_panel");
			eMbattleEffectObj = mBehavior.GetCtrl("EMbattle_effect");

			//魔龙相关
			dragonObj = mBehavior.GetCtrl("embattle_dragon_obj");
			curDragonSprite = mBehavior.GetSprite("embattle_current_sprite");
			dragonItem = mBehavior.GetCtrl("embattle_dragon_item_obj");
			dragonGrid = mBehavior.GetCtrl("embattle_dragon_grid");
			dragonCurObj = mBehavior.GetCtrl("embattle_dragon_current_obj");
			UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;
			gridParent = mBehavior.GetCtrl("grid_parent");

			dragonLabel = mBehavior.GetTextPair("embattle_dragon_label");
			dragonLabel.Refresh();
			dragonExitObj = mBehavior.GetCtrl("embattle_dragon_exit");
			UIEventListener.Get(dragonExitObj).onClick = HideDragon;

			// 滚动框
			scrollView = mBehavior.GetCtrl("scrollview").GetComponent<UIScrollView>();

			//三大属性抑制相关
			mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");
			natureItemParent = mBehavior.GetCtrl("eidolon_nature_grid");
			natureItem = mBehavior.GetCtrl("eidolon_nature_item");

			mPreRoleItem = mBehavior.GetCtrl("embattle_icon");
			mPre3DTeamItem = mBehavior.GetCtrl("embattle_obj");
			iconContainer = mBehavior.GetGrid("container");
			mRightDragObj = mBehavior.GetCtrl("right_drag_obj");
			mLeftDragObj = mBehavior.GetCtrl("left_drag_obj");
			mHandler = mPre3DTeamItem.GetComponent<EmbattleHandler>();
			// Changes reported by the 3D drag handler are routed to the base class through
			// Handler3DAjust.
			mHandler.AddChangeCallback(Handler3DAjust);

			GameObject closeObj = mBehavior.GetCtrl("stand_close");
			UIEventListener.Get(closeObj).onClick = OnClose;

			GameObject selectIconObj = mBehavior.GetCtrl("select_icon");
			dragCtrl = selectIconObj.GetComponent<EmbattleDragItemCtrl>();

			readyAndBattleBtn = mBehavior.GetCtrl("ready_and_battle_btn");
			readyAndBattleBtnLabel = mBehavior.GetLabel("ready_and_battle_btn_label");
			UIEventListener.Get(readyAndBattleBtn).onClick = OnReadyOrBattle;

			menberGrid = mBehavior.GetGrid("menber_icon_grid");
			menberItemObj = mBehavior.GetCtrl("member_item_obj");
			remainTimeLabel = mBehavior.GetLabel("remain_time_label");

			mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);
		}

		/// <summary>
		/// Instantiates the panel asset named by GUI_PATH, takes its controller and hands it the
		/// team info; isCaptain defaults to true.
		/// </summary>
		public static NightmareEmbattleUICtrl Create(NightmareTeamInfo info, bool isCaptain = true)
		{
			GameObject battlePanel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			NightmareEmbattleUICtrl ctrl = battlePanel.GetControllerObj<NightmareEmbattleUICtrl>();
			ctrl.Init(info, isCaptain);
			return ctrl;
		}

		private void Init(NightmareTeamInfo info, bool isCaptain)
		{
			mTeamInfo = info;
			mIsCaptain = isCaptain;
			// Keys are built from story type and level, e.g. type 2 and level 5 give
			// "nightmare_story_name_2" and "floor_name_5", joined by a middle dot.
			titleLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mTeamInfo.nightmareConfig_.GetStoryType()))
				+ "·" + LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", mTeamInfo.nightmareConfig_.GetStoryLevel()));;
			mBehavior.StartCoroutine(NextFrame());
			// The timer is created only once, so a second Init reuses the running countdown.
			if(mTimer == null)
			{
				mTimer = Timer.Create(remainTimeLabel.gameObject, TimerDel);
				mTimer.StartTimer();
			}
		}

		private float refreshTime = 0f;
		/// <summary>
		/// Called by the timer with an increment t that accumulates in refreshTime; once the sum
		/// passes 5 it resets and a formation update is sent. The remaining time is the expiry
		/// minus the current time, shown via TimeSpan.FromSeconds, so 125 displays as "00:02:05".
		/// </summary>
		private void TimerDel(float t)
		{
			long time = mTeamInfo.formatExpireTime_ - GameManager.GetInstance().GetCurrentTime();
			refreshTime += t;
			if(time > 0)
			{
				if(refreshTime > 5f)
				{
					refreshTime = 0f;
					RefreshFihgtCapacityInfo();
				}
				TimeSpan ts = TimeSpan.FromSeconds(time);
				remainTimeLabel.text = ts.ToString();
			}
			else
			{
				remainTimeLabel.text = string.Empty;
				if(mTimer != null)
					mTimer.StopTimer();
				// Nulling the timer keeps BattleReq from stopping it a second time.
				mTimer = null;
				mBehavior.StartCoroutine(DelayEnd());
			}
		}

		/// <summary>
		/// Two seconds after the countdown ends, sends the local player's slots once more. On a
		/// failed reply it shows the tip and ends the panel for the three team-gone codes. If the
		/// reply still carries battleParam the battle is entered; otherwise a leave-team request is
		/// sent.
		/// </summary>
		private System.Collections.IEnumerator DelayEnd()
		{
			yield return new WaitForSeconds(2);
			SocketNetCommand command = new SocketNetCommand(EmbattleManager.GetInstance().behavior, 
			                                                NetProtocol.ON_NIGHTMARE_EMBATTLE_UPDATE,
			                                                SuccessChangeTeam,
			                                                (JsonValue json)=>{
																NightmareErrorCodeHelper.OnTips(json);
																int code = NetUtility.GetStatusCode(json);
																if(code == NightmareErrorCodeHelper.TEAM_TIME_OUT
				                                                  || code == NightmareErrorCodeHelper.TEAM_NOT_EXIT
				                                                  || code == NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM)
																{
																	mRoot.End();
																}
																// 追击试炼存在伙伴的情况下，发起追击，自己后取消战斗，结束操作，跳转战斗
																if(!json.Get("battleParam").IsNull())
																{
																	BattleReq(json);
																}
																else
																{
					                                                SocketNetCommand quitCommand = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LEAVE_TEAM, 
				                                                                                               successJson=>{
																																embattleMeshObj.SetActive(false);
																																eMbattleEffectObj.SetActive(false);
																																mRoot.End();
																															},
				                                                                                               failJson=>{
																																NightmareErrorCodeHelper.OnTips(failJson);
																																int curCode = NetUtility.GetStatusCode(failJson);
																																if(curCode == NightmareErrorCodeHelper.TEAM_TIME_OUT
					                                                  || curCode == NightmareErrorCodeHelper.TEAM_NOT_EXIT
					                                                  || curCode == NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM)
																	{
																		mRoot.End();
																	}
				                                                                                            });
					                                                SocketManager.GetInstance().Send(quitCommand);
																}
			                                                });
			// Only the local player's two slots are sent, see GetTeamAgentIds.
			command.AddField("agentIds", GetTeamAgentIds());
			command.AddField("dragonId", dragonId);
			SocketManager.GetInstance().Send(command);
		}

		/// <summary>
		/// Order matters: ResetEmbattleTeam fills mRetEmbattles and, through RefreshMenber,
		/// mMineMenberInfo, which the icon list, the 3D team and SetEmbattle all read. InitEmBattle
		/// is started without being awaited before InitData runs.
		/// </summary>
		private System.Collections.IEnumerator NextFrame()
		{
			yield return 0;
			ResetEmbattleTeam();
			yield return 0;
			mBehavior.StartCoroutine(InitEmBattle());
			yield return 0;
			InitData();
			if(isFirstSet)
			{
				isFirstSet = false;
				SetEmbattle();
			}
		}

		/// <summary>
		/// Builds the six slots from team order: slot i takes member i's first agent and slot i+3
		/// that member's second, 0 when absent. Example: members A [11,12] and B [21] give
		/// [11,21,0,12,0,0].
		/// </summary>
		private void ResetEmbattleTeam()
		{
			mRetEmbattles = new int[6];
			mReadyMenberCount = 0;
			for(int i = 0; i < 6; i++)
			{
				NightmareTeamMenberInfo info = null;
				if(i < 3)
				{
					if(i < mTeamInfo.menbers.Count)
					{
						info = mTeamInfo.menbers[i];
						mRetEmbattles[i] = 0;
						if(info.agentIds_.Count >= 1)
						{
							mRetEmbattles[i] = info.agentIds_[0];
						}
					}
					else
					{
						mRetEmbattles[i] = 0;
					}
				}
				else
				{
					if(i - 3 < mTeamInfo.menbers.Count)
					{
						info = mTeamInfo.menbers[i - 3];
						mRetEmbattles[i] = 0;
						if(info.agentIds_.Count >= 2)
						{
							mRetEmbattles[i] = info.agentIds_[1];
						}
					}
					else
					{
						mRetEmbattles[i] = 0;
					}
				}
			}
			foreach(NightmareTeamMenberInfo info in mTeamInfo.menbers)
			{
				if(info.isReady_)
				{
					mReadyMenberCount++;
				}
			}
			RefreshMenber();
		}

		/// <summary>
		/// Hides every member item, then for each of the three positions reuses a child named
		/// "0".."2" or clones the template and names it so. It also records the entry whose gpId_
		/// matches the local player as mMineMenberInfo; positions beyond the member count stay
		/// hidden.
		/// </summary>
		private void RefreshMenber()
		{
			foreach(Transform t in menberGrid.transform)
			{
				t.gameObject.SetActive(false);
			}
			// The template is active only while clones are made and is hidden again before the
			// grid is repositioned.
			menberItemObj.SetActive(true);
			for(int i = 0; i < 3; i++)
			{
				Transform childTransform = menberGrid.transform.Find(i.ToString());
				if(i >= mTeamInfo.menbers.Count)
				{
					if(childTransform)
						childTransform.gameObject.SetActive(false);
					continue;
				}
				NightmareTeamMenberInfo childInfo = mTeamInfo.menbers[i];
				if(childInfo.gpId_.Equals(PlayerInfo.GetInstance().GetGpId()))
				{
					mMineMenberInfo = childInfo;
				}
				if(childTransform)
				{
					childTransform.gameObject.SetActive(true);
					NightmareEmbattleMenberItemCtrl ctrl = childTransform.gameObject.GetControllerObj<NightmareEmbattleMenberItemCtrl>();
					ctrl.Init(childInfo);

				}
				else
				{
					NightmareEmbattleMenberItemCtrl ctrl = NightmareEmbattleMenberItemCtrl.Create(menberItemObj, menberGrid.gameObject, childInfo);
					ctrl.GetBehavior().name = i.ToString();
				}
			}
			menberItemObj.SetActive(false);
			menberGrid.Reposition();
		}

		/// <summary>
		/// Every member starts with the ready label; the captain instead gets the fight label and
		/// the dragon picker. mCurTeamIndex is set before base.InitData runs.
		/// </summary>
		protected override void InitData()
		{
			readyAndBattleBtnLabel.text = LanguageManager.GetInstance().GetText("ready_label");
			if(mIsCaptain)
			{
				canAddDragon = true;
				readyAndBattleBtnLabel.text = LanguageManager.GetInstance().GetText("dark_cave_on_fight");
			}
			mCurTeamIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
			base.InitData();
			scrollView.onDragFinished = OnDragFinish;
			if(canAddDragon)
				InitDragon();
			else
				dragonObj.SetActive(false);
		}

		/// <summary>
		/// Builds one item per owned dragon, hiding the section when none are owned. For the
		/// captain, the team's stored dragon is highlighted through RefreshCurIcon, which also sets
		/// dragonId and sends an update.
		/// </summary>
		private void InitDragon()
		{
			alpha = gridParent.GetComponent<TweenAlpha>();
			scale = gridParent.GetComponent<TweenScale>();
			Dictionary<int,DragonInfo> dragonMap = DragonManager.GetInstance().GetDragonMap();
			if(dragonMap.Count == 0)
			{
				dragonObj.SetActive(false);
				return;
			}

			if(mIsCaptain)
			{
				dragonCurId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(mCurTeamIndex);
			}
			foreach(DragonInfo info in dragonMap.Values)
			{
				EmbattleDragonItemController item = EmbattleDragonItemController.Create(dragonGrid, dragonItem, info.GetDragonId());
				item.SetDelegate(RefreshCurIcon);
				if(info.GetDragonId() == dragonCurId)
				{
					RefreshCurIcon(dragonCurId);
					item.GetGameObject().GetComponent<UIToggle>().startsActive = true;
				}
			}
			dragonGrid.GetComponent<UIGrid>().Reposition();
			canAddDragon = false;
		}

		/// <summary>
		/// Nature items are created only on the first pass; the coroutine finishes when NextAnim
		/// has loaded the 3D team.
		/// </summary>
		protected virtual System.Collections.IEnumerator InitEmBattle()
		{
			if(mIsFirst)
				CreateNatureItem();
			InitAllEidolonList ();
			mIsFirst = false;
			yield return mBehavior.StartCoroutine(NextAnim());
		}

		/// <summary>
		/// Icon controllers are created only on the first pass, one per eidolon in map order.
		/// mSelectItemIndexs maps each placed unit id to its icon index.
		/// </summary>
		protected void InitAllEidolonList()
		{
			List<EidolonInfo> eidolonList = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
			if(mIsFirst)
				mAllIconCtrls =new EmbattleIconCtrl[eidolonList.Count];

			for( int i  = 0; i < eidolonList.Count; i++)
			{
				bool isUp = false;
				EidolonInfo info = eidolonList[i];
				int unitId = info.GetEidolonID();
				if(mIsFirst)
				{
					mAllIconCtrls[i] = EmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, unitId, info.GetLevel(), info.GetStar(), info.GetNature(), i);
					mAllIconCtrls[i].SetCallback(OnSelectItem);
				}
				// 设置出战上阵标记
				foreach(int id in mRetEmbattles)
				{
					if(id == unitId)
					{
						isUp = true;
						if(mSelectItemIndexs == null)
							mSelectItemIndexs = new Dictionary<int, int>();
						mSelectItemIndexs[id] = i;
						break;
					}
				}
				// Name is max-level gap (3 digits), max-star gap (2 digits), nature, then unit id;
				// e.g. gaps 5 and 2, nature 3, id 1001 give "0050231001". SetIconState then
				// overwrites the first character.
				mAllIconCtrls[i].SetName(string.Format("{0:000}{1:00}{2}{3}", GlobalConfig.GetInstance().GetEidolonMaxLevel() - info.GetLevel(), GlobalConfig.GetInstance().GetEidolonMaxStar() - info.GetStar(), 
				                                       info.GetNature(), unitId));
				SetIconState(mAllIconCtrls[i], isUp);
			}
			RefreshIcons();
		}

		/// <summary>
		/// Creates the 3D team from the team info and the local member, and waits for it to show
		/// the current slots before attaching the drag detect handler.
		/// </summary>
		private System.Collections.IEnumerator NextAnim()
		{
			int renderQueue = mRoot.GetPanel().drawCalls[0].renderQueue;
			mHandler3DCtrl = Embattle3DController.Create(mPre3DTeamItem, mTeamInfo, mMineMenberInfo);
			yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
			mHandler3DCtrl.SetDetectHandler(mHandler);
			mBehavior.RecordUI(mBehavior.transform, true);
		}

		/// <summary>
		/// Replaces the first character of the icon's name with '0' for a placed unit or '1'
		/// otherwise, e.g. "0050231001" becomes "1050231001" when removed.
		/// </summary>
		protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool isUp)
		{
			EmbattleIconCtrl eCtrl = ctrl as EmbattleIconCtrl;
			char oprator;
			if(isUp)
			{
				oprator = '0';
			}
			else
			{
				oprator = '1';
			}
			string name = ctrl.GetName();
			name = string.Format("{0}{1}", oprator, name.Substring(1));
			eCtrl.SetName(name);
			eCtrl.SetIconState(isUp);
		}

		/// <summary>
		/// Only eidolon unit ids may be moved; for any other id a tip is shown and false returned.
		/// </summary>
		protected override bool CanHandlerRole(int unitId)
		{
			bool isGalgame = GlobalConfig.GetInstance().IsEidolonById(unitId);
			if(!isGalgame)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(tips[0]), true);
			}
			return isGalgame;
		}

		/// <summary>
		/// Compares the current slots with the stored team for mEmbattleType and mCurTeamIndex
		/// through the base overload.
		/// </summary>
		protected bool HaveChangeEmbattle()
		{
			int[] oldTeam = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(mEmbattleType, mCurTeamIndex).ToArray();
			return HaveChangeEmbattle(oldTeam);
		}

		/// <summary>
		/// Callback from the dragon items: records the pick, names the current sprite after the id
		/// and sends an update so the server sees the new dragon.
		/// </summary>
		private void RefreshCurIcon(int id)
		{
			dragonId = id;
			if(dragonCurId != id)
			{
				dragonCurId = id;
				dragonChange = true;
			}

			curDragonSprite.spriteName = id.ToString();
			RefreshFihgtCapacityInfo();
		}

		/// <summary>
		/// Collects the slots owned by the local member in slot order, e.g. index_ 1 yields slots 1
		/// and 4.
		/// </summary>
		private JsonValue GetTeamAgentIds()
		{
			JsonValue agentIds = JsonValue.Array();
			for(int i = 0; i < mRetEmbattles.Length; i++)
			{
				if(mMineMenberInfo.index_ == i || i - 3 == mMineMenberInfo.index_)
					agentIds.Add(mRetEmbattles[i]);
			}
			return agentIds;
		}

		/// <summary>
		/// Fills the local member's empty slots with eidolons in the order GetEidolonByBattleVal
		/// returns them, one each, then sends the pair. When too few exist, 0 is sent for the rest.
		/// Example: own slots 0 and 3 with slot 0 empty take allArray[0] for slot 0.
		/// </summary>
		private void SetEmbattle()
		{
			EidolonInfo[] allArray = EidolonManager.GetInstance().GetEidolonByBattleVal(EidolonManager.GetInstance().GetEidolonInfoMap());
			JsonValue agentIds = JsonValue.Array();
			int index = 0;
			for(int i = 0; i < mRetEmbattles.Length; i++)
			{
				if(mMineMenberInfo.index_ == i || i - 3 == mMineMenberInfo.index_)
				{
					if(mRetEmbattles[i] == 0)
					{
						if(allArray.Length > index)
						{
							mRetEmbattles[i] = allArray[index].GetEidolonID();
							agentIds.Add(mRetEmbattles[i]);
							index++;
						}
						else
						{
							agentIds.Add(mRetEmbattles[i]);
						}
					}
					else
					{
						agentIds.Add(mRetEmbattles[i]);
					}
				}
			}
			JsonValue teamAgentIds = agentIds;
			SocketNetCommand into = new SocketNetCommand(EmbattleManager.GetInstance().behavior, 
			                                             NetProtocol.ON_NIGHTMARE_EMBATTLE_UPDATE,
			                                             SuccessChangeTeam,
			                                             (JsonValue json)=>{
																NightmareErrorCodeHelper.OnTips(json);
																int code = NetUtility.GetStatusCode(json);
																if(code == NightmareErrorCodeHelper.TEAM_TIME_OUT
				                                         || code == NightmareErrorCodeHelper.TEAM_NOT_EXIT
				                                         || code == NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM)
																{
																	mRoot.End();
																}
			                                         });
			into.AddField("agentIds", teamAgentIds);
			into.AddField("dragonId", dragonId);
			SocketManager.GetInstance().Send(into);
		}

		/// <summary>
		/// Sends the local slots and dragon as a formation update; on success SuccessChangeTeam
		/// rebuilds everything, and on the three team-gone codes the panel ends.
		/// </summary>
		public void RefreshFihgtCapacityInfo()
		{
			JsonValue agentIds = GetTeamAgentIds();
			SocketNetCommand into = new SocketNetCommand(EmbattleManager.GetInstance().behavior, 
			                                             NetProtocol.ON_NIGHTMARE_EMBATTLE_UPDATE,
			                                             SuccessChangeTeam,
			(JsonValue json)=>{
				NightmareErrorCodeHelper.OnTips(json);
				int code = NetUtility.GetStatusCode(json);
				if(code == NightmareErrorCodeHelper.TEAM_TIME_OUT
	      || code == NightmareErrorCodeHelper.TEAM_NOT_EXIT
	      || code == NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM)
				{
					mRoot.End();
				}
			});
			into.AddField("agentIds", agentIds);
			into.AddField("dragonId", dragonId);
			SocketManager.GetInstance().Send(into);
		}

		/// <summary>
		/// The config is taken before mTeamInfo is replaced and is passed to BattleReq, so the
		/// battle uses the floor this screen was opened for.
		/// </summary>
		private void SuccessChangeTeam(JsonValue json)
		{
			NightmareConfig config = mTeamInfo.nightmareConfig_;
			mTeamInfo = new NightmareTeamInfo(json.Get("teamInfo"));
			ResetEmbattleTeam();
			// Other listeners receive the rebuilt six-slot array under "embattle_change_event".
			EventNotificationCenter.GetInstance().Broadcast("embattle_change_event", mRetEmbattles);
			mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
			if(!json.Get("battleParam").IsNull())
			{
				BattleReq(json, config);
			}
		}

		/// <summary>
		/// Expands the dragon list and hides the nature panel, broadcasting the highlighted dragon;
		/// a second click reverses both and broadcasts 0.
		/// </summary>
		private void ShowORHideDragon(GameObject go)
		{
			if(isPlay)
			{
				alpha.PlayForward();
				scale.PlayForward();
				mNatureRestrainPos.SetActive(false);
				dragonExitObj.SetActive(true);
				EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", dragonCurId, true);
			}
			else
			{
				alpha.PlayReverse();
				scale.PlayReverse();
				mNatureRestrainPos.SetActive(true);
				dragonExitObj.SetActive(false);
				EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
			}
			isPlay = !isPlay;
		}

		/// <summary>
		/// Collapses the list only if it is open, but always broadcasts the hide event and resets
		/// isPlay.
		/// </summary>
		private void HideDragon(GameObject go)
		{
			if(!isPlay)
			{
				alpha.PlayReverse();
				scale.PlayReverse();
				mNatureRestrainPos.SetActive(true);
				dragonExitObj.SetActive(false);
			}
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
			isPlay = true;
		}

		/// <summary>
		/// Scroll bar value 0 shows only the right arrow, 1 only the left, anything between shows
		/// both.
		/// </summary>
		protected void OnDragFinish()
		{
			float value = scrollView.horizontalScrollBar.value;
			if(value == 0)
			{
				mRightDragObj.SetActive(true);
				mLeftDragObj.SetActive(false);
			}
			else if(value == 1)
			{
				mRightDragObj.SetActive(false);
				mLeftDragObj.SetActive(true);
			}
			else
			{
				mRightDragObj.SetActive(true);
				mLeftDragObj.SetActive(true);
			}
		}

		private void OnClose(GameObject go = null)
		{
			QuitTeam();
		}

		/// <summary>
		/// On success hides the 3D mesh and effect before ending the panel; on failure it ends only
		/// for the three team-gone codes.
		/// </summary>
		private void QuitTeam()
		{
			SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LEAVE_TEAM,
			                                                json=>{
																embattleMeshObj.SetActive(false);
																eMbattleEffectObj.SetActive(false);
																mRoot.End();
															},
			                                                json=>{
																NightmareErrorCodeHelper.OnTips(json);
																int code = NetUtility.GetStatusCode(json);
																if(code == NightmareErrorCodeHelper.TEAM_TIME_OUT
				                                         	|| code == NightmareErrorCodeHelper.TEAM_NOT_EXIT
				                                        	 || code == NightmareErrorCodeHelper.NOT_JOIN_ANY_TEAM)
																{
																	mRoot.End();
																}
															});
			SocketManager.GetInstance().Send(command);
		}

		private void OnReadyOrBattle(GameObject go)
		{
			if(mIsCaptain)
			{
				// 是否除自己外全部准备了
				if(mReadyMenberCount >= mTeamInfo.menbers.Count)
				{
					OnFight();
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("nightmare_have_some_menber_not_ready"), true);
				}
			}
			else
			{
				// Non-captains send a bare ready toggle; the label follows in OnReadySuccess.
				SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_CHANGE_READY_STATE,
				                                                OnReadySuccess,
				                                                NightmareErrorCodeHelper.OnTips);
				SocketManager.GetInstance().Send(command);
			}
		}

		/// <summary>
		/// Flips the ready label locally. When the reply holds teamInfo, only the member items are
		/// redrawn; slots and mReadyMenberCount are rebuilt by ResetEmbattleTeam, not here.
		/// </summary>
		private void OnReadySuccess(JsonValue json)
		{
			mHadReady = !mHadReady;
			if(mHadReady)
			{
				readyAndBattleBtnLabel.text = LanguageManager.GetInstance().GetText("cancle_for_ready_label");
			}
			else
			{
				readyAndBattleBtnLabel.text = LanguageManager.GetInstance().GetText("ready_label");
			}
			JsonValue teamInfo = json.Get("teamInfo");
			if(teamInfo == null || teamInfo.IsNull())
			{
				return;
			}
			mTeamInfo = null;
			mTeamInfo = new NightmareTeamInfo(teamInfo);
			RefreshMenber();
		}

		/// <summary>
		/// The selected 3D object's name is its slot index, and only the local member's slots are
		/// accepted. wrapData is the unit id shown at that slot times 1000, plus the old unit's
		/// icon index if it has one. For example, unit 1005 with icon 7 gives 1005007.
		/// </summary>
		protected override void Handler2DAjust(int selectId, int realIndex)
		{
			GameObject obj = mHandler.GetSelectObj();
			if(obj != null)
			{
				int index = int.Parse(obj.name);
				if(!IsMineRightPos(index))
				{
					return;
				}
				if(mRetEmbattles[index] == 0 || CanHandlerRole(mRetEmbattles[index]))
				{
					int wrapData = mHandler3DCtrl.GetUnitId(index);
					wrapData = wrapData * 1000;
					int tempId = mRetEmbattles[index];
					if(mSelectItemIndexs.ContainsKey(tempId))
					{
						wrapData += mSelectItemIndexs[tempId];
					}
					mHandler3DCtrl.ChangeTeamPos(index, selectId);
					SetEmbattleData(index, selectId, realIndex);
					OnSelectNotify(index, wrapData, true);
				}
			}
		}

		/// <summary>
		/// Here selection only sends a formation update; the index and data arguments are not read.
		/// </summary>
		protected override void OnSelectNotify(int selectedIndex, int optionData, bool replay)
		{
			RefreshFihgtCapacityInfo();
		}

		private bool IsMineRightPos(int index)
		{
			if(index == mMineMenberInfo.index_ || index - 3 == mMineMenberInfo.index_)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the slot's previous unit icon to the list and marks it not placed, then stores
		/// the new unit. A unit id of 0 or replayIndex -1 only clears the slot.
		/// </summary>
		protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
		{
			int oldId = mRetEmbattles[pos];
			if(mSelectItemIndexs.ContainsKey(oldId))
			{
				SetIconActive(mAllIconCtrls[mSelectItemIndexs[oldId]], true);
				SetIconState(mAllIconCtrls[mSelectItemIndexs[oldId]], false);
				mSelectItemIndexs.Remove(oldId);
			}
			mRetEmbattles[pos] = unitId;
			if(unitId != 0 && replayIndex != -1)
			{
				mSelectItemIndexs[unitId] = replayIndex;
				SetIconState(mAllIconCtrls[replayIndex], true);
			}
			RefreshIcons();
		}

		/// <summary>
		/// Blocks a second start request while one is pending; reset on failure and in BattleReq.
		/// </summary>
		private bool isFight = false;
		private void OnFight()
		{
			if(isFight)
			{
				return ;
			}
			isFight = true;
			SocketNetCommand into = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_START_BATTLE,
			                                             OnBattleReqSuccess,
			                                             (JsonValue json)=>{
																		NightmareErrorCodeHelper.OnTips(json);
				                                         				isFight = false;
			                                         				  });
			SocketManager.GetInstance().Send(into);
		}

		private void OnBattleReqSuccess(JsonValue jsonData)
		{
			BattleReq(jsonData);
		}

		/// <summary>
		/// Stops the countdown and uses the passed config or the team's own. The captain records up
		/// to two other members in team order, skipping itself; e.g. members [self, Y, Z] give
		/// member1 Y and member2 Z. The battle scene then loads with the current scene as its
		/// return point, and the panel ends.
		/// </summary>
		private void BattleReq(JsonValue jsonData, NightmareConfig config = null)
		{
			isFight = false;
			if(mTimer != null)
				mTimer.StopTimer();
			mTimer = null;
			config = config == null ? mTeamInfo.nightmareConfig_ : config;
			if(mIsCaptain && mTeamInfo != null && mTeamInfo.menbers.Count > 0)
			{
				int menberIndex = 0;
				// 非组队领队
				if(mTeamInfo.menbers[0].gpId_ != PlayerInfo.GetInstance().GetGpId())
				{
					NightmareManager.GetInstance().mLastTeamBattleData.member1 = mTeamInfo.menbers[0].gpId_;
					menberIndex++;
				}
				if(mTeamInfo.menbers.Count > 1 && mTeamInfo.menbers[1].gpId_ != PlayerInfo.GetInstance().GetGpId())
				{
					if(menberIndex == 0)
					{
						NightmareManager.GetInstance().mLastTeamBattleData.member1 = mTeamInfo.menbers[1].gpId_;
						menberIndex++;
					}
					else
					{
						NightmareManager.GetInstance().mLastTeamBattleData.member2 = mTeamInfo.menbers[1].gpId_;
						menberIndex++;
					}
				}
				if(mTeamInfo.menbers.Count > 2 && mTeamInfo.menbers[2].gpId_ != PlayerInfo.GetInstance().GetGpId())
				{
					NightmareManager.GetInstance().mLastTeamBattleData.member2 = mTeamInfo.menbers[2].gpId_;
				}
			}
			NightmareManager.GetInstance().SetTypeAndFloor(config.GetStoryType(), config.GetStoryLevel());
			JsonValue data = jsonData.Get("battleParam");
			int isWin = jsonData.Get("isWin").GetInt();
			JsonValue rewards = jsonData.Get("battleRewardInfo");
			NightmareBattleSceneHandler.Wrap(data, config, isWin, rewards, true);
			NightmareBattleSceneHandler.isSingle = false;
			string sceneName = config.GetSceneName();
			BattlePlayerScene battleScene = new BattlePlayerScene(data, sceneName);
			battleScene.Init();
			battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
			battleScene.SetBackUIState(SceneBackUIState.storeContent);
			HTSceneManager.GetInstance().LoadScene(battleScene);
			mRoot.End();
		}
	}
}
