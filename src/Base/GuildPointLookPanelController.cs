/*
 * Drives a popup for one guild stronghold point: the owner's profile, the team on the point,
 * resource progress and the actions the player may take there. Create builds the panel, the
 * constructor looks up every widget by name, and Init fills fixed text, wires clicks and draws
 * each section from the shared GuildPointInfoConfig. Actions either open an embattle screen or
 * send a socket command. Each success path, embattle callback and panel resume goes through
 * RefreshPointSuccess, which updates the config, notifies the parent item and count callback, and
 * redraws everything. A timer counts down to full resources and redraws when it ends, and server
 * errors close the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GuildPointLookPanelController
    {

        /// <summary>
        /// Prefab name passed to AssetBundleLoad when Create builds the panel.
        /// </summary>
        private const string PANEL_NAME = "GuildPointLookPanel";
        /// <summary>
        /// Prefix for the six team slot widgets, looked up as eidolon_pos_0 through eidolon_pos_5.
        /// </summary>
        private const string EIDOLONPOS = "eidolon_pos_";

        private LSharpBehavior mBehavior = null;
        /// <summary>
        /// Called after every refresh in RefreshPointSuccess so the caller can update its own
        /// counters.
        /// </summary>
        private SystemDelegate.VoidDelegate mRefreshCountCall;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        private UILabel mTitleLab;
        private UISprite mPlayerIcon;
        private UILabel mPlayerVipLevelLab;
        private UILabel mPlayerLevel;
        private UILabel mPlayerGuildNameLab;
        private UILabel mPlayerGuildNameValLab;
        private UILabel mPlayerNameLab;
        private UILabel mPlayerPowerLab;
        private UILabel mPlayerPowerValLab;
        private UILabel mEnemyPowerLab;
        private UILabel mEnemyPowerValLab;
        private int mEidolonCount = 0;
        /// <summary>
        /// Template that RefreshEidolonLine clones into the team slots; it is hidden again after
        /// cloning.
        /// </summary>
        private GameObject mEidolonItem;
        /// <summary>
        /// Six slot parents, filled in InitModel; an entry at index i of the point's team array is
        /// drawn in slot i.
        /// </summary>
        private GameObject[] mEidolonPos;

        private GameObject mDefendBtn;
        private GameObject mInvadeBtn;
        private GameObject mInvadeImmediatelyBtn;
        private GameObject mRecoverBtn;
        private GameObject mRecoverImmediatelyBtn;
        private UILabel mDefendBtnLab;
        private UILabel mInvadeBtnLab;
        private UILabel mRecoverBtnLab;
        private UILabel mInvadeImmediatelyBtnLab;
        private UILabel mRecoverImmediatelyBtnLab;

        private GameObject mImediatelyCostObj;
        private UISprite mImediatelyCostSpr;
        private UILabel mImediatelyCostLab;

        private UILabel mResoueceStatusIng;
        private UILabel mResourceStatusGain;
        private UILabel mResourceStatusBeinvade;
        private UILabel mResourceStatusFull;
        private UILabel mResourceFullTimeLab;
        private GameObject mResourceBar;
        private GameObject mResourceFullBar;
        private GameObject mResourceParent;
        private GameObject mResourceItem;
        private GameObject mResourceGainBtn;
        private GameObject mUnResourceGainBtn;
        private UILabel mResourceGainBtnLab;
        private UILabel mUnResourceGainBtnLab;

        private GuildPointInfoConfig mPointConfig;

        /// <summary>
        /// Parent list item, told to refresh whenever this panel's point data changes.
        /// </summary>
        private GuildPointItemController mItemParent;

        /// <summary>
        /// Remaining count for the full-resource countdown, lowered by one on each timer tick in
        /// RefreshFullTime.
        /// </summary>
        private float mFullTime;
        /// <summary>
        /// Created lazily by SetFullTime on the panel's GameObject and reused for every later
        /// countdown.
        /// </summary>
        private Timer mTimer;
        /// <summary>
        /// Price of the current instant invade or instant recover, set in SetBtns and checked
        /// against the player's diamonds before sending.
        /// </summary>
        private int mImmediatelyCost;
        /// <summary>
        /// Widgets are looked up here, so Init, which reads them, must run only after construction.
        /// </summary>
        public GuildPointLookPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        /// <summary>
        /// Loads the panel prefab, gets its controller and binds it to the given point; pointConfig
        /// and call are used on every refresh, so neither should be null.
        /// </summary>
        public static GuildPointLookPanelController Create(GuildPointInfoConfig pointConfig, SystemDelegate.VoidDelegate call, GuildPointItemController itemParent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildPointLookPanelController controller = BaseBehavior.GetControllerObj<GuildPointLookPanelController>(obj);
            controller.Init(pointConfig, call, itemParent);
            return controller;
        }

        /// <summary>
        /// Finds every control by name under the behaviour; a name missing from the prefab leaves
        /// that field unset and later use of it fails.
        /// </summary>
        private void InitModel()
        {
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("exit_bg");
            mTitleLab = mBehavior.GetLabel("title_lab");
            mPlayerIcon = mBehavior.GetSprite("player_icon");
            mPlayerVipLevelLab = mBehavior.GetLabel("player_vip_lab");
            mPlayerLevel = mBehavior.GetLabel("player_level_lab");
            mPlayerGuildNameLab = mBehavior.GetLabel("player_guild_name");
            mPlayerGuildNameValLab = mBehavior.GetLabel("player_guild_name_val");
            mPlayerNameLab = mBehavior.GetLabel("player_name");
            mPlayerPowerLab = mBehavior.GetLabel("player_power_normal");
            mPlayerPowerValLab = mBehavior.GetLabel("player_power_normal_val");
            mEnemyPowerLab = mBehavior.GetLabel("player_power_invade");
            mEnemyPowerValLab = mBehavior.GetLabel("player_power_invade_val");

            mDefendBtn = mBehavior.GetCtrl("defend_btn");
            mInvadeBtn = mBehavior.GetCtrl("invade_btn");
            mRecoverBtn = mBehavior.GetCtrl("recover_btn");
            mInvadeImmediatelyBtn = mBehavior.GetCtrl("invade_immediately_btn");
            mRecoverImmediatelyBtn = mBehavior.GetCtrl("recover_immediately_btn");
            mDefendBtnLab = mBehavior.GetLabel("defend_btn_lab");
            mInvadeBtnLab = mBehavior.GetLabel("invade_btn_lab");
            mRecoverBtnLab = mBehavior.GetLabel("recover_btn_lab");
            mInvadeImmediatelyBtnLab = mBehavior.GetLabel("invade_innediately_btn_lab");
            mRecoverImmediatelyBtnLab = mBehavior.GetLabel("recover_immediately_btn_lab");

            mImediatelyCostObj = mBehavior.GetCtrl("imadiately_cost");
            mImediatelyCostSpr = mBehavior.GetSprite("cost_icon");
            mImediatelyCostLab = mBehavior.GetLabel("cost_val");

            mResoueceStatusIng = mBehavior.GetLabel("resource_status_ing");
            mResourceStatusGain = mBehavior.GetLabel("resource_status_gain");
            mResourceStatusBeinvade = mBehavior.GetLabel("resource_status_beinvade");
            mResourceStatusFull = mBehavior.GetLabel("resource_status_full");
            mResourceFullTimeLab = mBehavior.GetLabel("full_time_message");
            mResourceBar = mBehavior.GetCtrl("resource_bar");
            mResourceFullBar = mBehavior.GetCtrl("resource_full_bar");
            mResourceParent = mBehavior.GetCtrl("resource_info_parent");
            mResourceItem = mBehavior.GetCtrl("resource_item");
            mResourceGainBtn = mBehavior.GetCtrl("gain_btn");
            mUnResourceGainBtn = mBehavior.GetCtrl("un_gain_btn");
            mResourceGainBtnLab = mBehavior.GetLabel("gain_btn_lab");
            mUnResourceGainBtnLab = mBehavior.GetLabel("un_gain_btn_lab");

            mEidolonItem = mBehavior.GetCtrl("arena_eidolonitem_go");
            // Slot count is fixed at six here and in the loop below.
            mEidolonPos = new GameObject[6];

            for (int i = 0; i < 6; i++)
            {
                mEidolonPos[i] = mBehavior.GetCtrl(EIDOLONPOS + i);
            }
        }

        /// <summary>
        /// Stores the point and callbacks, sets localized fixed text and click handlers, then draws
        /// buttons, team, resource status and owner profile from the config.
        /// </summary>
        private void Init(GuildPointInfoConfig pointConfig, SystemDelegate.VoidDelegate call, GuildPointItemController itemParent)
        {
            mPointConfig = pointConfig;
            mRefreshCountCall = call;
            mItemParent = itemParent;
            // The title is the localized text for the point's name key.
            mTitleLab.text = LanguageManager.GetInstance().GetText(pointConfig.GetName());
            mPlayerGuildNameLab.text = LanguageManager.GetInstance().GetText("basePlayerInfoTip_guild_tex");
            mDefendBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_defend_btn_lab");
            mInvadeBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_invade_btn_lab");
            mRecoverBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_recover_btn_lab");
            mInvadeImmediatelyBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_invade_immediately_btn_lab");
            mRecoverImmediatelyBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_recover_immediately_btn_lab");
            mResourceGainBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_gain_btn_lab");
            mUnResourceGainBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_no_gain_btn_lab");

            mResoueceStatusIng.text = LanguageManager.GetInstance().GetText("guild_point_resource_status_ing_lab");
            mResourceStatusGain.text = LanguageManager.GetInstance().GetText("guild_point_resource_status_gain_lab");
            mResourceStatusBeinvade.text = LanguageManager.GetInstance().GetText("guild_point_resource_status_beinvade");
            mResourceStatusFull.text = LanguageManager.GetInstance().GetText("guild_point_resource_status_full_lab");

            mPlayerPowerLab.text = LanguageManager.GetInstance().GetText("guild_point_defend_people_power_lab");
            mEnemyPowerLab.text = LanguageManager.GetInstance().GetText("guild_point_invade_people_power_lab");

            UIEventListener.Get(mInvadeBtn).onClick = OnInvade;
            UIEventListener.Get(mRecoverBtn).onClick = OnRecover;
            UIEventListener.Get(mInvadeImmediatelyBtn).onClick = OnInvadeImmediately;
            UIEventListener.Get(mRecoverImmediatelyBtn).onClick = OnRecoverImmediately;
            UIEventListener.Get(mDefendBtn).onClick = OnDefend;
            UIEventListener.Get(mResourceGainBtn).onClick = OnGain;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            // Clicking the background behaves the same as the exit button.
            UIEventListener.Get(mExitBg).onClick = OnExit;

            SetBtns(mPointConfig);
            RefreshEidolonLine();
            RefreshPointMessage();
            RefreshPlayerMessage();
            // Re-runs the full refresh when the panel resumes, keyed by this panel's instance id.
            mBehavior.gameObject.GetComponent<UIComponent>().AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// Chooses which action buttons show from ownership, guild, protection and invade state,
        /// and computes the instant-action price. Every case lands in one branch: another player's
        /// point that is protected, invaded while in a rival guild, or not invaded while in the
        /// same guild shows nothing; a rival point not invaded offers invade; a guild-mate's
        /// invaded point offers recover only; your own point offers recover or defend plus a gain
        /// button.
        /// </summary>
        private void SetBtns(GuildPointInfoConfig pointConfig)
        {
            if((!pointConfig.IsMine() && pointConfig.IsProtect()) ||
                (!pointConfig.IsMine() && !pointConfig.IsSameGuild() && pointConfig.IsInvade()) ||
                (!pointConfig.IsMine() && pointConfig.IsSameGuild() && !pointConfig.IsInvade()))
            {
                mInvadeBtn.SetActive(false);
                mRecoverBtn.SetActive(false);
                mInvadeImmediatelyBtn.SetActive(false);
                mRecoverImmediatelyBtn.SetActive(false);
                mDefendBtn.SetActive(false);
                mResourceGainBtn.SetActive(false);
                mUnResourceGainBtn.SetActive(false);
                mImediatelyCostObj.SetActive(false);
            }
            else if(!pointConfig.IsMine() && !pointConfig.IsSameGuild() && !pointConfig.IsInvade())
            {
                mDefendBtn.SetActive(false);
                mResourceGainBtn.SetActive(false);
                mUnResourceGainBtn.SetActive(false);
                mRecoverBtn.SetActive(false);
                mRecoverImmediatelyBtn.SetActive(false);
                mInvadeBtn.SetActive(true);
                mInvadeImmediatelyBtn.SetActive(true);
                mImediatelyCostObj.SetActive(true);
                // The price depends on how many instant invades were already used, a count that
                // InvadeImmediatelySuccess raises, so each use can change the next price.
                int usedCount = GuildManager.GetInstance().GetGuildPointInvadeImmediatelyCount();
                mImmediatelyCost = GuildManager.GetInstance().GetGuildPointInvadeImmediatelyCost(usedCount);
            }
            else if(!pointConfig.IsMine() && pointConfig.IsSameGuild() && pointConfig.IsInvade())
            {
                mDefendBtn.SetActive(false);
                mInvadeBtn.SetActive(false);
                mInvadeImmediatelyBtn.SetActive(false);
                mRecoverImmediatelyBtn.SetActive(false);
                mResourceGainBtn.SetActive(false);
                mUnResourceGainBtn.SetActive(false);
                mRecoverBtn.SetActive(true);
                mImediatelyCostObj.SetActive(false);
            }
            else if(pointConfig.IsMine())
            {
                if(pointConfig.IsInvade())
                {
                    mDefendBtn.SetActive(false);
                    mInvadeBtn.SetActive(false);
                    mInvadeImmediatelyBtn.SetActive(false);
                    mRecoverBtn.SetActive(true);

                    mRecoverImmediatelyBtn.SetActive(true);
                    mImediatelyCostObj.SetActive(true);
                    // Instant recover uses its own count and price, separate from instant invade.
                    int usedCount = GuildManager.GetInstance().GetGuildPointRecerveImmediatelyCount();
                    mImmediatelyCost = GuildManager.GetInstance().GetGuildPointRecerveImmediatelyCost(usedCount);
                }
                else
                {
                    mInvadeBtn.SetActive(false);
                    mRecoverBtn.SetActive(false);
                    mInvadeImmediatelyBtn.SetActive(false);
                    mRecoverImmediatelyBtn.SetActive(false);

                    mDefendBtn.SetActive(true);
                    mImediatelyCostObj.SetActive(false);
                }

                
                // Gain status picks between the active gain button and the disabled one.
                if(pointConfig.IsGainStatus())
                {
                    mResourceGainBtn.SetActive(true);
                    mUnResourceGainBtn.SetActive(false);
                }
                else
                {
                    mResourceGainBtn.SetActive(false);
                    mUnResourceGainBtn.SetActive(true);
                }
            }
            // The cost label is only rewritten when the cost widget is visible, so
            // mImmediatelyCost may keep an older value while it is hidden.
            if (mImediatelyCostObj.active)
            {
                mImediatelyCostLab.text = mImmediatelyCost.ToString();
            }
        }

        /// <summary>
        /// Common refresh after any change; json may be null when called from EmCallBack or
        /// OnResume. The config is updated first because every following redraw reads from it, and
        /// SetBtns runs last so the buttons match the new state.
        /// </summary>
        private void RefreshPointSuccess(JsonValue json)
        {
            mPointConfig.RefreshPointSingle(json);
            mItemParent.RefreshPoint(null);
            mRefreshCountCall();
            RefreshEidolonLine();
            RefreshPlayerMessage();
            RefreshPointMessage();
            SetBtns(mPointConfig);
        }

		/// <summary>
		/// Shows the battle count under either the defender or invader label, then rebuilds the
		/// team slots from the point's team array.
		/// </summary>
		private void RefreshEidolonLine()
		{
			if(mPointConfig.IsInvade())
			{
				mPlayerPowerLab.gameObject.SetActive(false);
				mEnemyPowerLab.gameObject.SetActive(true);
				mEnemyPowerValLab.text = mPointConfig.GetBattleCount().ToString();
				// The value label sits to the right of its caption by placing it at the caption's
				// width.
				mEnemyPowerValLab.gameObject.transform.localPosition = new Vector3(mEnemyPowerLab.width, 0);
			}
			else
			{
				mPlayerPowerLab.gameObject.SetActive(true);
				mEnemyPowerLab.gameObject.SetActive(false);
				mPlayerPowerValLab.text = mPointConfig.GetBattleCount().ToString();
				mPlayerPowerValLab.gameObject.transform.localPosition = new Vector3(mPlayerPowerLab.width, 0);
			}

			// Slots are cleared each time so repeated refreshes do not stack copies of the team.
			mEidolonCount = 0;
			
			for (int i = 0; i < mEidolonPos.Length; i++)
			{
				BJUtility.ClearChild(mEidolonPos[i]);
			}
			
			int[] eidolonPosArray = mPointConfig.GetEidolonTeam();
			// A null team leaves every slot empty and the template in whatever active state it
			// had.
			if (eidolonPosArray == null)
				
				return;
			for (int i = 0; i < eidolonPosArray.Length; i++)
			{
				// A zero entry means the slot is empty and gets no item.
				if(eidolonPosArray[i] == 0)
					continue;
				mEidolonCount++;
				GameObject eidolonItemObj =  NGUITools.AddChild(mEidolonPos[i],mEidolonItem);
				eidolonItemObj.transform.localPosition =Vector3.zero;
				// Clones take the template's active state, and the template is hidden after the
				// first refresh, so each clone must be shown here.
				eidolonItemObj.SetActive(true);
				
				ArenaEidolonItem eidolonItem = BaseBehavior.GetControllerObj<ArenaEidolonItem>(eidolonItemObj);

                // An invaded point draws its units from the recover team detail, your own point
                // from your units by id, and any other point from the invade team detail.
                if(mPointConfig.IsInvade())
                {
                    eidolonItem.InitTarget(eidolonPosArray[i], mPointConfig.GetRecoverTeamInfoDetail().Get("teamInfo"));
                }
                else if(mPointConfig.IsMine())
                {
                    eidolonItem.InitEidolonItem(eidolonPosArray[i]);
                }
                else
                {
                    eidolonItem.InitTarget(eidolonPosArray[i], mPointConfig.GetInvadeTeamInfoDetail().Get("teamInfo"));
                }

			}
			mEidolonItem.SetActive(false);
		}

        /// <summary>
        /// Draws the resource status label, the progress bar and the resource reward item from the
        /// config's progress and invade state.
        /// </summary>
        private void RefreshPointMessage()
        {
            // On another player's point the in-progress and gain labels move to the full label's
            // height; on your own point they return to the origin.
            if(!mPointConfig.IsMine())
            {
                float localY = mResourceStatusFull.gameObject.transform.localPosition.y;
                mResoueceStatusIng.gameObject.transform.localPosition = new Vector3(0f,localY,0f);
                mResourceStatusGain.gameObject.transform.localPosition = new Vector3(0f, localY, 0f);
            }
            else
            {
                mResoueceStatusIng.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                mResourceStatusGain.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            // Not in gain status shows the in-progress label; in gain status with progress at or
            // above 1 shows the full label; otherwise the gain label shows. The two cases that are
            // not full also start the countdown.
            if(!mPointConfig.IsGainStatus())
            {
                SetFullTime();
                mResoueceStatusIng.gameObject.SetActive(true);
                mResourceStatusGain.gameObject.SetActive(false);
                mResourceStatusFull.gameObject.SetActive(false);

            }
            else if(mPointConfig.GetResourseProgress() >= 1f)
            {
                mResoueceStatusIng.gameObject.SetActive(false);
                mResourceStatusGain.gameObject.SetActive(false);
                mResourceStatusFull.gameObject.SetActive(true);
            }
            else
            {
                SetFullTime();
                mResoueceStatusIng.gameObject.SetActive(false);
                mResourceStatusGain.gameObject.SetActive(true);
                mResourceStatusFull.gameObject.SetActive(false);
            }
            float rateResource = mPointConfig.GetResourseProgress();
            if(mPointConfig.IsInvade())
            {
                mResourceStatusBeinvade.gameObject.SetActive(true);
                // While invaded, the shown progress is capped below 1 by a per-mille rate from
                // global config, for example a value of 300 gives a limit of 1 - 0.3 = 0.7, so a
                // progress of 0.9 shows as 0.7.
                float rateLimit = 1f - (int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerStrongholdInvadeRewardRate")) / 1000f);
                BJDebug.LogCG("rateLimit == " + rateLimit);
                rateResource = rateResource < rateLimit?rateResource:rateLimit;

                // The invaded label replaces whichever status label was chosen above.
                mResoueceStatusIng.gameObject.SetActive(false);
                mResourceStatusGain.gameObject.SetActive(false);
                mResourceStatusFull.gameObject.SetActive(false);
            }
            else
            {
                mResourceStatusBeinvade.gameObject.SetActive(false);
            }
            // Progress under 1 uses the normal bar; 1 or more swaps to the full bar.
            if (rateResource < 1f)
            {
                mResourceBar.SetActive(true);
                mResourceFullBar.SetActive(false);
                mResourceBar.GetComponent<UISlider>().value = rateResource;
            }
            else
            {
                mResourceBar.SetActive(false);
                mResourceFullBar.SetActive(true);
                mResourceFullBar.GetComponent<UISlider>().value = rateResource;
            }


            // The resource list is rebuilt from scratch on each refresh, with one item built from
            // the point's resource type and product and the capped progress.
            BJUtility.PurgeChildren(mResourceParent, false, false);
            int maxCount = mPointConfig.GetResourceGainMaxNum();
            KnapsackItem gainItem = KnapsackItem.Create(mPointConfig.GetResourceType(),
                mPointConfig.GetResourceProduct(),0);
            GuildPointResourceItemController.Creaet(mResourceParent, mResourceItem, gainItem, rateResource, maxCount);
            mResourceItem.SetActive(false);

            // Unity cannot start a coroutine on an inactive GameObject, so the grid layout only
            // runs while the panel is active.
            if(mBehavior.gameObject.active)
            {
                mBehavior.StartCoroutine(RepositionResourceGrid());
            }
        }

        /// <summary>
        /// Yields once before Reposition so the grid lays out the item just added on a later frame.
        /// </summary>
        private IEnumerator RepositionResourceGrid()
        {
            yield return 2;
            mResourceParent.GetComponent<UIGrid>().Reposition();
        }
        /// <summary>
        /// Fills the owner's icon, level, VIP text, name and guild name from the point's player
        /// JSON; each key is read without a check.
        /// </summary>
        private void RefreshPlayerMessage()
        {
            JsonValue pJo = mPointConfig.GetPlayerJsonValue();
            mPlayerIcon.spriteName = pJo.Get("icon").ToString();
            mPlayerLevel.text = pJo.Get("level").ToString();
            mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), pJo.Get("vipLevel").ToString());
            mPlayerNameLab.text = pJo.Get("name").ToString();
            mPlayerGuildNameValLab.text = pJo.Get("societyName").ToString();
        }

        private void OnDefend(GameObject go)
        {
            // Opens the defence lineup screen for this point's stronghold data.
            EmbattlePointGuardUIController.Create(mPointConfig.GetPlayerStrongholdJo());
        }
        /// <summary>
        /// Blocks the invade when no invade attempts remain; otherwise opens the embattle screen in
        /// invade mode and refreshes when it calls back.
        /// </summary>
        private void OnInvade(GameObject go)
        {
            if(GuildManager.GetInstance().GetGuildPointInvadeCount() <=0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_invade_count_exhaust_tip"),true);
                return;
            }
            EmbattlePointInvadeController em = EmbattlePointInvadeController.Create(mPointConfig, true);
            em.SetCallBack(EmCallBack);
        }
        private void OnRecover(GameObject go)
        {
            // The help count is only checked for a guild-mate's point; recovering your own point
            // needs no help attempt.
            if(!mPointConfig.IsMine()&& GuildManager.GetInstance().GetGuildPointHelpCount() <=0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_help_count_exhaust_tip"), true);
                return;
            }
            // The false flag opens the same embattle screen in recover mode.
            EmbattlePointInvadeController em = EmbattlePointInvadeController.Create(mPointConfig, false);
            em.SetCallBack(EmCallBack);
        }
        /// <summary>
        /// Called by the embattle screen when it finishes; reloads the panel from the config with
        /// no server JSON.
        /// </summary>
        public void EmCallBack()
        {
            RefreshPointSuccess(null);
        }
        /// <summary>
        /// Needs both a remaining invade attempt and enough diamonds for the price that SetBtns
        /// computed, then asks the server to resolve the invade at once.
        /// </summary>
        private void OnInvadeImmediately(GameObject go)
        {
            if (GuildManager.GetInstance().GetGuildPointInvadeCount() <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_invade_count_exhaust_tip"), true);
                return;
            }
            if(mImmediatelyCost > KnapsackManager.GetInstance().GetDiamond())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"),true);
                return;
            }
            SocketNetCommand snc = new SocketNetCommand(NetProtocol.ON_GUILD_POINT_INVADE_IMMEDIATELY,InvadeImmediatelySuccess,PointError);
            // The target is identified by the point owner's gpId together with the point id.
            snc.AddField("targetGpId", mPointConfig.GetPlayerInfoJo().Get("gpId").ToString());
            snc.AddField("id",mPointConfig.GetId());
            SocketManager.GetInstance().Send(snc);
        }
        /// <summary>
        /// Unlike instant invade, no attempt count is checked; only diamonds against the current
        /// price.
        /// </summary>
        private void OnRecoverImmediately(GameObject go)
        {
            if(mImmediatelyCost > KnapsackManager.GetInstance().GetDiamond())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"), true);
                return;
            }
            SocketNetCommand snc = new SocketNetCommand(NetProtocol.ON_GUILD_POINT_RECOVER_IMMEDIATELY, RecoverImmediatelySuccess, PointError);
            snc.AddField("id", mPointConfig.GetId());
            SocketManager.GetInstance().Send(snc);
        }
        /// <summary>
        /// Requests collection of the point's gathered resources; GainSuccess handles the reply.
        /// </summary>
        private void OnGain(GameObject go)
        {
            SocketNetCommand snc = new SocketNetCommand(NetProtocol.ON_GUILD_POINT_GAIN, GainSuccess, PointError);
            snc.AddField("id", mPointConfig.GetId());
            SocketManager.GetInstance().Send(snc);
        }

        /// <summary>
        /// Applies currency changes from the reply, uses up one invade attempt and raises the
        /// instant-invade count that sets the next price, records the battle log and redraws.
        /// </summary>
        private void InvadeImmediatelySuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            int count = GuildManager.GetInstance().GetGuildPointInvadeCount() - 1;
            // The invade count never goes below zero: a count of 0 would become -1 and is held at
            // 0.
            if(count < 0)
            {
                count = 0;
            }
            GuildManager.GetInstance().SetGuildPointInvadeCount(count);
            count = GuildManager.GetInstance().GetGuildPointInvadeImmediatelyCount() + 1;
            GuildManager.GetInstance().SetGuildPointInvadeImediatelyCount(count);
            GuildManager.GetInstance().AddGuildPointBattleRecord(json.Get("strongholdBattleLog"));
            RefreshPointSuccess(json);
        }
        /// <summary>
        /// Only the instant-recover count rises; no attempt count is used up.
        /// </summary>
        private void RecoverImmediatelySuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            
            int count = GuildManager.GetInstance().GetGuildPointRecerveImmediatelyCount() + 1;
            GuildManager.GetInstance().SetGuildPointRecerveImmediatelyCount(count);
            GuildManager.GetInstance().AddGuildPointBattleRecord(json.Get("strongholdBattleLog"));
            RefreshPointSuccess(json);
        }

        /// <summary>
        /// Applies the reward currency from the reply, then redraws so the progress and buttons
        /// reflect the collection.
        /// </summary>
        private void GainSuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            RefreshPointSuccess(json);
        }

        /// <summary>
        /// Starts or restarts the full-resource countdown, or blanks its label when there is no
        /// time left, the point is not yours or it is invaded.
        /// </summary>
        private void SetFullTime()
        {
            if(mPointConfig.GetResourceFullTime() <= 0)
            {
                mResourceFullTimeLab.text = string.Empty;
                return;
            }
            if(!mPointConfig.IsMine())
            {
                mResourceFullTimeLab.text = string.Empty;
                return;
            }
            if(mPointConfig.IsInvade())
            {
                mResourceFullTimeLab.text = string.Empty;
                return;
            }
            // One is added because each tick subtracts before showing, so the first tick displays
            // the config's full value; for example 90 becomes 91 and the first tick shows
            // 00:01:30.
            mFullTime = mPointConfig.GetResourceFullTime() + 1;
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshFullTime);
            }
            // Stopping before starting restarts the countdown from the new value when this runs
            // again during a refresh.
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        /// <summary>
        /// Timer tick: lowers the remaining count by one and shows it as time, or at zero stops the
        /// timer and redraws status and buttons.
        /// </summary>
        private void RefreshFullTime(float time)
        {
            mFullTime--;
            if(mFullTime <= 0)
            {
                mTimer.StopTimer();
                mFullTime = 0f;
                RefreshPointMessage();
                SetBtns(mPointConfig);
                // The label is cleared after the redraw, so the countdown text is blank once it
                // ends.
                mResourceFullTimeLab.text = string.Empty;
            }
            else
            {
                // The count is shown by adding it as seconds to a zero DateTime; HH is the hour of
                // day, so any whole days are not shown.
                DateTime ft = new DateTime(0);
                ft = ft.AddSeconds(mFullTime);
                mResourceFullTimeLab.text = LanguageManager.GetInstance().GetText("guild_point_resource_full_time_lab") + string.Format(ft.ToString("HH:mm:ss"));
            }
        }

        /// <summary>
        /// Ends the panel through its UIComponent; used by both exit controls and by PointError.
        /// </summary>
        private void OnExit(GameObject go)
        {
            mBehavior.gameObject.GetComponent<UIComponent>().End();
        }
        /// <summary>
        /// Reloads from the config whenever the panel resumes, through the listener added in Init.
        /// </summary>
        private void OnResume(GameObject go)
        {
            RefreshPointSuccess(null);
        }

        /// <summary>
        /// Every error closes the panel; a missing-guild status code also broadcasts an event with
        /// an empty string so listeners can react.
        /// </summary>
        private void PointError(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.GUILD_ID_NOT_EXIST)
            {
                OnExit(null);
                EventNotificationCenter.GetInstance().Broadcast<string>("guild_point_dongt_have", string.Empty);
            }
            else
            {
                SocketNetCommand snc = new SocketNetCommand(NetProtocol.ON_GUILD_POINT_REFRESH_SINGLE, RefreshPointSuccess);
                OnExit(null);
            }
        }
    }
}
