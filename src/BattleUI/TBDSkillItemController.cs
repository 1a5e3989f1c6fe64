/*
 * Drives one battle skill button bound to one agent's main skill. Create clones a template, and
 * Init binds the agent, draws the head, refreshes the anger state and subscribes to battle events.
 * The event handlers then keep the button in step with the battle: buff icons, live or dead
 * visuals, the reserved-skill border, the ready effects and the power and HP sliders. Clicks
 * reserve or cancel this skill through the player model. The handlers share mMainSkill, mIsLive,
 * mIsReserveSkill and buffDic. Destroy removes the same listeners that InitEvent added before it
 * destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace BattleUI
{
    public class TBDSkillItemController
    {
        /// <summary>
        /// Model ids at or above this value take their head sprites from the dragon atlases in
        /// SetAtals; lower ids use the player atlases.
        /// </summary>
        private const int DRANGON_ICONS_ID_START = 71000;

        private const string PLAYER_ICON_GRAY = "player_icons_gray_atlas";

        private const string PLAYER_ICON = "player_icons_atlas";

        protected const string DEFAULT_SPRITE_NAME = "70001";

        /// <summary>
        ///     Selected的玩家底边光框名称
        /// </summary>
        protected const string SELECTBORDER = "battle_selectborder_ctrl";

        /// <summary>
        ///     普通玩家分割层
        /// </summary>
        protected const string NORMALBORDER = "battle_normalborder_ctrl";

        /// <summary>
        ///     玩家名称
        /// </summary>
        protected const string ROLE = "battle_role_ctrl";

        /// <summary>
        ///     滑动结构
        /// </summary>
        protected const string MASKSLIDER = "battle_mask_ctrl";

        /// <summary>
        ///     psd中Buff的图片标示（buff_obj）
        /// </summary>
        protected const string BUFF_ITEM_OBJ = "buff_obj";

        /// <summary>
        ///     psd中Buff的入口（battle_buff_grid）
        /// </summary>
        protected const string BUFF_ITEM_PARENT = "battle_buff_grid";

        /// <summary>
        ///     psd中Buff的mask（battle_mask_special）
        /// </summary>
        protected const string BUFF_MASK_SPECIAL = "battle_mask_special";

        protected const string CAN_PLAY_EFFECT = "UI_JNcdjiesu_effect";
        protected const string CAN_RESERVE_LOOP_EFFECT = "UI_JNcdjiesu_xunhuan_effect";
        protected const string CAN_PLAY_LOOP_EFFECT = "UI_JNfachu_effect";

        protected GameObject mGameObject;

        protected BattlePanelController mBattlePanelCtrl;
        protected LSharpBehavior mBeh;

        /// <summary>
        ///     玩家选择高亮标示
        /// </summary>
        protected UISprite mSelectBorder;

        /// <summary>
        ///     玩家普通状态标示
        /// </summary>
        protected UISprite mNormalBorder;

        /// <summary>
        ///     玩家图片
        /// </summary>
        protected UISprite mRole;

        /// <summary>
        /// Template for buff icons; BattleSkillItemBuffController.Create clones it under
        /// itemParent.
        /// </summary>
        private GameObject preItem;

        /// <summary>
        ///     Buff的数组
        /// </summary>
        protected Dictionary<int, BattleSkillItemBuffController> buffDic = new Dictionary<int, BattleSkillItemBuffController>();

        /// <summary>
        /// Grid that holds the live buff icon clones; its UIGrid is told to reposition whenever an
        /// icon is added, and after a removal only while alive.
        /// </summary>
        protected GameObject itemParent;

        protected AgentProxy mAgentProxy;

        protected MainSkillProxy mMainSkill;

        protected KnapsackIconView mIconViewController;

        /// <summary>
        ///     当前是否是预备技能
        /// </summary>
        protected bool mIsReserveSkill;

        /// <summary>
        /// 是否刷新cd
        /// </summary>
        protected bool mRefreshSkillCD;

        /// <summary>
        /// Set when the button is pressed and cleared on release, so OnPressShowInfo can tell after
        /// its delay whether the press is still held.
        /// </summary>
        protected bool isPress;

        protected HandlerSkillMode mHandlerMode;

        /// <summary>
        /// Indexed by HandleCastSkill as (int)mHandlerMode - 1 and by OnSkillCast for skill states
        /// (2 dead, 3 stun, 4 silence, 5 special), so the order of entries must match those
        /// indices. The texts are fetched once, when the controller is built.
        /// </summary>
        protected string[] Tips = { LanguageManager.GetInstance().GetText("battle_cur_record_state"),
                                    LanguageManager.GetInstance().GetText("battle_cur_pvp_battle_state"),
                                    LanguageManager.GetInstance().GetText("battle_cur_has_die_state"),
                                    LanguageManager.GetInstance().GetText("battle_cur_dizzy_state"),
                                    LanguageManager.GetInstance().GetText("battle_cur_silent_state"),
                                    LanguageManager.GetInstance().GetText("battle_cur_special_state")
                                  };

        #region Effect

        protected GameObject canPlayEffect;
        protected GameObject reserveLoop;
        protected GameObject canPlayLoop;

        protected bool isCanPlay;

        #endregion

        #region Head

        protected GameObject headIconParent;
        protected const string HEAD_ICON_PARENT = "battle_item_icon_sprite";
        protected GameObject headStarParent;
        protected const string HEAD_STAR_PARENT = "battle_item_star_parent";

        #endregion

        #region Slider

        /// <summary>
        ///     怒气条
        /// </summary>
        protected UISlider mPowerSlider;

        /// <summary>
        ///     血条
        /// </summary>
        protected UISlider mHpSlider;


        protected GameObject battleItemIconParent;

        #endregion

        #region Logic

        /// <summary>
        /// Starts true and is changed only by SetIsLive; UpdateBuffIcon repositions the grid after
        /// a removal only while this is true.
        /// </summary>
        protected bool mIsLive = true;
        protected bool isShowCDTime = true;

        #endregion

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="behavior"></param>
        public TBDSkillItemController(LSharpBehavior behavior)
        {
            // Every widget is looked up by control name. Later code null-checks mRole,
            // mIconViewController, headStarParent and the sliders before using them, so any of
            // these may be absent on a given template.
            mBeh = behavior;
            preItem = mBeh.GetCtrl(BUFF_ITEM_OBJ);
            itemParent = mBeh.GetCtrl(BUFF_ITEM_PARENT);
            mPowerSlider = mBeh.GetSlider("battle_item_power");
            mHpSlider = mBeh.GetSlider("battle_item_hp");
            mSelectBorder = mBeh.GetSprite(SELECTBORDER);
            mNormalBorder = mBeh.GetSprite(NORMALBORDER);
            mRole = mBeh.GetSprite(ROLE);
            headIconParent = mBeh.GetCtrl(HEAD_ICON_PARENT);
            headStarParent = mBeh.GetCtrl(HEAD_STAR_PARENT);
            canPlayEffect = mBeh.GetCtrl(CAN_PLAY_EFFECT);
            reserveLoop = mBeh.GetCtrl(CAN_RESERVE_LOOP_EFFECT);
            canPlayLoop = mBeh.GetCtrl(CAN_PLAY_LOOP_EFFECT);
            mGameObject = mBeh.gameObject;

            battleItemIconParent = mBeh.GetCtrl("battle_item_icon_parent");
            if (headIconParent != null)
            {
                // The icon view component is taken from battleItemIconParent; the RefreshHead
                // overloads only touch it when it was found.
                mIconViewController = battleItemIconParent.gameObject.GetComponent<KnapsackIconView>();
            }

            // Click and press are wired on the same root object; NGUI calls onPress with true on
            // press and false on release, which feeds ShowSkillInfo.
            UIEventListener.Get(mGameObject).onClick = OnSkillCast;
            UIEventListener.Get(mBeh.gameObject).onPress = ShowSkillInfo;
        }
        /// <summary>
        /// The template is briefly activated so the clone starts active, then deactivated again so
        /// the template stays hidden. mBattlePanelCtrl is set before Init because RefreshHead does
        /// nothing while it is null.
        /// </summary>
        public static TBDSkillItemController Create(GameObject parent, GameObject preItem, BattlePanelController panelCtrl, AgentProxy agentProxy)
        {
            preItem.SetActive(true);
            GameObject item = NGUITools.AddChild(parent, preItem);
            preItem.SetActive(false);
            item.SetActive(true);
            TBDSkillItemController ctrl = BaseBehavior.GetControllerObj<TBDSkillItemController>(item);
            ctrl.mBattlePanelCtrl = panelCtrl;
            ctrl.Init(agentProxy);
            return ctrl;

        }

        /// <summary>
        /// 设置技能的响应模式
        /// </summary>
        /// <param name="handlerMode"></param>
        public void SetHandleMode(HandlerSkillMode handlerMode)
        {
            mHandlerMode = handlerMode;

            // NGUI delivers clicks and presses through the collider, so in GuildMode the button
            // stops reacting to input at all.
            if (mHandlerMode == HandlerSkillMode.GuildMode)
            {
                var collider = mGameObject.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }

            }
        }
        public MainSkillProxy GetSkill()
        {
            return mMainSkill;
        }

        /// <summary>
        /// 更新Buff的状态
        /// </summary>
        protected virtual void OnUpdate()
        {

        }

        /// <summary>
        /// Converts a turn count to time: for example, cdTurn 3 with timePerTurn 2.5 gives 7.5,
        /// which is truncated to 7.
        /// </summary>
        protected int GetSkillCDTime(int cdTurn)
        {
            return (int)(cdTurn * TBBattleContext.GetInstance().GetBattleParam().timePerTurn);
        }

        /// <summary>
        /// True from Init until the first slider coroutine runs, so that first update skips the 1.5
        /// second delay.
        /// </summary>
        private bool IsInit;


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="agentProxy"></param>
        private void Init(AgentProxy agentProxy)
        {
            // IsInit must be set before RefreshCD so its coroutine takes the immediate path, and
            // mMainSkill must be set before RefreshHead and RefreshCD, which both read it. The
            // object is then renamed to the skill id.
            IsInit = true;
            mAgentProxy = agentProxy;
            mMainSkill = mAgentProxy.GetMainSkill();
            RefreshHead(true);
            RefreshCD();
            InitEvent();
            mGameObject.name = mMainSkill.GetSkillId().ToString();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        protected void InitEvent()
        {
            // Subscribes five notification handlers plus a per-frame update delegate. Destroy
            // removes exactly this set, so any listener added here needs a matching removal there.
            EventNotificationCenter.GetInstance().AddListener<int>("SKILL_RESERVE_FINISH", OnReserveSkillChange);
            EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("change_model_for_suit", OnSuitModelChange);
            EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, TBDViewAgent>("BUFF_MOUNT_EVENT", UpdateBuffIcon);
            EventNotificationCenter.GetInstance().AddListener<int>("battle_dead_event", SetDeadState);
            EventNotificationCenter.GetInstance().AddListener("battle_power_event", RefreshCD);
            TBViewBattleData.GetInstance().playerModel.AddUpdateDel(OnUpdate);
        }

        /// <summary>
        /// 死亡的状态
        /// </summary>
        /// <param name="targetId"></param>
        protected void SetDeadState(int targetId)
        {
            // Only reacts to its own agent. Liveness is read from the logic agent rather than
            // assumed from the event, so the same event can also restore the living head.
            if (targetId == mAgentProxy.GetAgentId())
            {
                if (!((TBLogicAgent)mAgentProxy.GetLogicAgent()).IsDeadNow())
                {
                    SetIsLive(true);
                }
                else
                {
                    SetIsLive(false);
                }
            }
        }

        /// <summary>
        /// 更新Buff状态
        /// </summary>
        /// <param name="skillEvent"></param>
        /// <param name="agent"></param>
        protected virtual void UpdateBuffIcon(TBSkillEvent skillEvent, TBDViewAgent agent)
        {
            // Buffs are keyed by event id, and only the positive and negative states are tracked,
            // so there are at most two icons. A turn count of zero or less means the buff ended.
            // For an untracked state that event is ignored; for a tracked one, the children under
            // itemParent whose name equals the state id are destroyed and the entry is dropped. A
            // positive turn count creates the icon or refreshes the existing one. For example,
            // POSITVE with turn 2 creates an icon, and a later POSITVE with turn 0 removes it.
            if (mAgentProxy == null || skillEvent == null)
            {
                return;
            }
            if (mAgentProxy.GetAgentId() == skillEvent.GetTarget())
            {

                var state = skillEvent.GetEventId();
                if (state == (int)ESkillState.POSITVE || state == (int)ESkillState.NEGETIVE)
                {
                    if (!buffDic.ContainsKey(state))
                    {
                        if (skillEvent.GetData().Get("turn").GetInt() <= 0)
                        {
                            return;
                        }
                        var buffIcon = BattleSkillItemBuffController.Create(itemParent, preItem, skillEvent);
                        buffDic[state] = buffIcon;
                        itemParent.GetComponent<UIGrid>().repositionNow = true;
                    }
                    else
                    {
                        if (skillEvent.GetData().Get("turn").GetInt() <= 0)
                        {
                            for (var i = 0; i < itemParent.transform.childCount; i++)
                            {
                                var mGameObject = itemParent.transform.GetChild(i).gameObject;
                                if (mGameObject.name == state.ToString())
                                {
                                    // Unity defers Object.Destroy to the end of the frame, so
                                    // childCount stays the same while this loop runs.
                                    Object.Destroy(mGameObject);
                                }
                            }
                            buffDic.Remove(state);
                            if (mIsLive)
                            {
                                itemParent.GetComponent<UIGrid>().repositionNow = true;
                            }
                        }
                        else
                        {
                            buffDic[state].RefreshBuff(skillEvent);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 技能释放
        /// </summary>
        /// <param name="go"></param>
        private void OnSkillCast(GameObject go)
        {
            // The handler mode must allow casting first. Clicking the skill that is already
            // reserved cancels the reservation by reserving index -1. Otherwise the skill state
            // decides: dead, stun, silence and special show a tip, and any other state reserves
            // this skill's index.
            if (!HandleCastSkill())
            {
                return;
            }
            if (mBattlePanelCtrl.GetReserveSkill() == mMainSkill.GetSkillIndex())
            {
                TBViewBattleData.GetInstance().playerModel.ReserveSkill(-1, TBSkillStatue.cd);
                return;
            }
            switch (mMainSkill.GetState())
            {
                case TBSkillStatue.dead:
                    Base.WeakTipController.Create(Tips[2], true);
                    break;
                case TBSkillStatue.stun:
                    Base.WeakTipController.Create(Tips[3], true);
                    break;
                case TBSkillStatue.slience:
                    Base.WeakTipController.Create(Tips[4], true);
                    BJDebug.LogCR("can not cast skill " + mMainSkill.GetState());
                    break;
                case TBSkillStatue.specail:
                    Base.WeakTipController.Create(Tips[5], true);
                    BJDebug.LogCR("can not cast skill " + mMainSkill.GetState());
                    break;
                default:
                    BJDebug.LogCR("cast skill " + mMainSkill.GetState());
                    TBViewBattleData.GetInstance().playerModel.ReserveSkill(mMainSkill.GetSkillIndex(), TBSkillStatue.cd);
                    break;
            }
        }

        /// <summary>
        /// 进阶状态交换主动技能
        /// </summary>
        /// <param name="tbEvent"></param>
        protected virtual void OnSuitModelChange(TBSkillEvent tbEvent)
        {
            // The main skill is read again because a suit change can replace it. A pending
            // reservation by this button is cleared before the head is redrawn.
            if (mAgentProxy.GetAgentId() == tbEvent.GetCastId())
            {
                mMainSkill = mAgentProxy.GetMainSkill();
                if (mIsReserveSkill)
                {
                    TBViewBattleData.GetInstance().playerModel.ReserveSkill(-1, TBSkillStatue.cd);
                }
                RefreshHead(true);
            }
        }

        /// <summary>
        /// Every button receives the reserved index and decides for itself whether it holds the
        /// reservation. The select border shows only when this button is reserved and current anger
        /// is below the record value; at or above it the border is hidden either way. Each button
        /// also passes the index on to the panel.
        /// </summary>
        private void OnReserveSkillChange(int skillIndex)
        {
            mIsReserveSkill = skillIndex == mMainSkill.GetSkillIndex();
            var mLoigc = (TBLogicAgent)mAgentProxy.GetLogicAgent();
            if (mLoigc.GetCurAnger() >= mLoigc.GetRecordAnger())
            {
                mSelectBorder.gameObject.SetActive(false);
            }
            else
            {
                mSelectBorder.gameObject.SetActive(mIsReserveSkill);
            }

            mBattlePanelCtrl.SetReserveSkill(skillIndex);
        }

        /// <summary>
        /// 设置可释放特效的显示
        /// </summary>
        protected void SetCanPlayLoop(bool flag)
        {
            // The three ready effects are always shown or hidden together.
            canPlayLoop.SetActive(flag);
            canPlayEffect.SetActive(flag);
            reserveLoop.SetActive(flag);
        }

        /// <summary>
        /// 消去
        /// </summary>
        public void Destroy()
        {
            // Mirrors InitEvent. DestroyImmediate removes the GameObject at once, so no widget of
            // this controller exists after the call.
            EventNotificationCenter.GetInstance().RemoveListener<int>("SKILL_RESERVE_FINISH", OnReserveSkillChange);
            EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("change_model_for_suit", OnSuitModelChange);
            EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, TBDViewAgent>("BUFF_MOUNT_EVENT", UpdateBuffIcon);
            EventNotificationCenter.GetInstance().RemoveListener<int>("battle_dead_event", SetDeadState);
            EventNotificationCenter.GetInstance().RemoveListener("battle_power_event", RefreshCD);
            TBViewBattleData.GetInstance().playerModel.RemoveUpdateDel(OnUpdate);
            Object.DestroyImmediate(mGameObject);
        }

        /// <summary>
        /// 点击技能的显示
        /// </summary>
        /// <returns></returns>
        protected bool HandleCastSkill()
        {
            // Only CastAndPassive and GuildMode allow casting. Any other mode shows Tips[mode
            // value - 1], so those modes' enum values must fall in 1..6; for example, a mode with
            // value 1 shows the first tip.
            var bol = mHandlerMode == HandlerSkillMode.CastAndPassive || mHandlerMode == HandlerSkillMode.GuildMode;
            if (!bol)
            {
                var tipString = Tips[(int)mHandlerMode - 1];
                WeakTipController.Create(tipString, true);
            }
            return bol;
        }

        /// <summary>
        /// （玩家头像的1级）
        /// </summary>
        protected virtual void RefreshHead(bool isLive)
        {
            // Needs both the panel and the agent. Draws the head by the agent's model id, then
            // fills the star label. Heroes use the current hero info's star and return early when
            // there is none. Other agents look up eidolon info by model id and fall back to one
            // star when none is found.
            if (mBattlePanelCtrl != null && mAgentProxy != null)
            {
                RefreshHead(mAgentProxy.GetModelId(), isLive);
                if (mAgentProxy.GetAgentInfo().IsHero())
                {
                    if (HeroManager.GetInstance().GetHeroInfo() == null)
                    {
                        return;
                    }
                    if (headStarParent != null)
                    {
                        var startText = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
                        headStarParent.gameObject.GetComponent<UILabel>().text = startText;
                    }

                }
                else if (headStarParent != null)
                {
                    var startText = string.Empty;
                    if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mAgentProxy.GetAgentInfo().GetModelId()) != null)
                    {
                        startText = BJUtility.CreateQualityStarMini(EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mAgentProxy.GetAgentInfo().GetModelId()).GetStar());
                    }
                    else
                    {
                        startText = BJUtility.CreateQualityStarMini(1);
                    }

                    headStarParent.gameObject.GetComponent<UILabel>().text = startText;
                }
            }
        }

        /// <summary>
        /// 刷新头像
        /// </summary>
        /// <param name="headerId"></param>
        /// <param name="isLive"></param>
        protected virtual void RefreshHead(int headerId, bool isLive)
        {
            // The head atlas is switched before the icon view refreshes. mRole shows the skill
            // icon, drawn gray when the agent is not alive.
            if (mIconViewController != null)
            {
                SetAtals(isLive, headerId);
                mIconViewController.Refresh(headerId, false);
            }
            if (mRole != null)
            {
                IconUtility.SetSkillIcons(mRole.gameObject, mMainSkill.GetSkillId(), !isLive);
            }
        }
        #region Slider放到psd上的Icon图标中
        /// <summary>
        ///设置玩家的存活状态
        /// </summary>
        /// <param name="isLive"></param>
        protected virtual void SetIsLive(bool isLive)
        {
            // Redraws the head when a panel is set, passing the agent id to SetAtals. On death it
            // clears the reservation if this button held it, hides the border and the effects, and
            // drops every buff icon and entry, so a revived agent starts with no buff icons.
            mIsLive = isLive;


            if (mBattlePanelCtrl != null)
            {
                if (headIconParent != null)
                {
                    SetAtals(isLive, mAgentProxy.GetAgentId());
                }
                RefreshHead(isLive);

            }
            if (!isLive)
            {
                if (mBattlePanelCtrl.GetReserveSkill() == mMainSkill.GetSkillIndex())
                {
                    TBViewBattleData.GetInstance().playerModel.ReserveSkill(-1, TBSkillStatue.cd);
                }
                mSelectBorder.gameObject.SetActive(false);
                SetCanPlayLoop(false);
                BJUtility.ClearChild(itemParent);
                buffDic.Clear();
            }
        }

        /// <summary>
        /// Picks the atlas by the id threshold and liveness. For example, id 71005 uses
        /// dragon_icons_atlas while alive and the gray dragon atlas when dead, and id 70001 uses
        /// the player atlas from GetHeadAtlas. The quality sprite is looked up again on each call
        /// and is switched only for non-dragon ids, keeping its current sprite name.
        /// </summary>
        protected void SetAtals(bool curLive, int id)
        {
            qualityIcon = mBeh.GetSprite("eidolon_list_item_quality_sprite");
            if (curLive)
            {
                if (id >= DRANGON_ICONS_ID_START)
                {
                    NGUIUtility.SetAtlas("dragon_icons_atlas", headIconParent.gameObject.transform, id.ToString());
                }
                else
                {
                    NGUIUtility.SetAtlas(GetHeadAtlas(true), headIconParent.gameObject.transform, id.ToString());
                    if (qualityIcon != null)
                    {
                        NGUIUtility.SetAtlas("eidolon_icons_atlas", qualityIcon.gameObject.transform, qualityIcon.spriteName);
                    }
                }
            }
            else
            {
                if (id >= DRANGON_ICONS_ID_START)
                {
                    NGUIUtility.SetAtlas("dragon_icons_gray_atlas", headIconParent.gameObject.transform, id.ToString());
                }
                else
                {
                    NGUIUtility.SetAtlas(GetHeadAtlas(false), headIconParent.gameObject.transform, id.ToString());
                    if (qualityIcon != null)
                    {
                        NGUIUtility.SetAtlas("player_icons_gray1_atlas", qualityIcon.gameObject.transform, qualityIcon.spriteName);
                    }

                }
            }
        }

        private UISprite qualityIcon;
        /// <summary>
        /// Passing true returns the colored player atlas and passing false returns the gray one;
        /// callers pass true for a living head.
        /// </summary>
        protected string GetHeadAtlas(bool isGray)
        {
            return isGray ? PLAYER_ICON : PLAYER_ICON_GRAY; //根据策划方制作图片
        }

        #endregion

        /// <summary>
        /// 刷新cd
        /// </summary>
        protected virtual void RefreshCD()
        {
            // The fill ratio is current anger divided by record anger. At or above 1, or when
            // record anger is zero, the skill counts as ready, and the effects show only if HP is
            // above 0. For example, 80/100 = 0.8 hides the effects, while 100/100 shows them for a
            // living agent.
            var mState = mMainSkill.GetState();
            if (mState == TBSkillStatue.cd)
            {
                mRefreshSkillCD = true;
            }
            var mCdTime = mMainSkill.GetRemainTeamCD();
            var mLogic = (TBLogicAgent)mAgentProxy.GetLogicAgent();
            // With record anger zero this float division gives infinity or NaN, and NaN fails the
            // >= 1 test, which is why zero is also checked on its own.
            float mPowerValue = (float)mLogic.GetCurAnger() / mLogic.GetRecordAnger();

            if (mPowerValue >= 1 || mLogic.GetRecordAnger() == 0)
            {
                mPowerValue = 1;
                if (mLogic.GetInfo().GetHp() > 0)
                {
                    SetCanPlayLoop(true);
                }
                else
                {
                    SetCanPlayLoop(false);
                }
            }
            else
            {
                SetCanPlayLoop(false);
            }
            // Unity cannot start a coroutine on an inactive behavior, so the sliders are only
            // updated while it is active and enabled.
            if (mBeh.isActiveAndEnabled)
            {
                mBeh.StartCoroutine(SetPowerAndHPSlider());
            }
        }

        /// <summary>
        /// The first call after Init waits zero seconds and clears IsInit; later calls wait 1.5
        /// seconds. Values are then read fresh: power becomes the anger ratio (1 when record anger
        /// is zero) and HP becomes hp divided by maxHp, each tweened over 0.3 seconds.
        /// </summary>
        IEnumerator SetPowerAndHPSlider()
        {
            if (IsInit)
            {
                yield return new WaitForSeconds(0);
                IsInit = false;
            }
            else
            {
                yield return new WaitForSeconds(1.5f);
            }
            var tbAgent = (TBLogicAgent)mAgentProxy.GetLogicAgent();
            var mCdTime = tbAgent.GetRecordAnger() == 0 ? 1f : (float)tbAgent.GetCurAnger() / tbAgent.GetRecordAnger();

            if (mPowerSlider != null)
            {
                Holoville.HOTween.HOTween.To(mPowerSlider, 0.3f, new Holoville.HOTween.TweenParms().Prop("value", mCdTime)).Play();
            }
            if (mHpSlider != null)
            {
                Holoville.HOTween.HOTween.To(mHpSlider, 0.3f, new Holoville.HOTween.TweenParms().Prop("value", mAgentProxy.GetAgentInfo().GetHp() / (float)mAgentProxy.GetAgentInfo().GetMaxHp())).Play();
            }
        }

        /// <summary>
        /// Pressing down starts a one-second hold check; releasing only clears isPress.
        /// </summary>
        protected void ShowSkillInfo(GameObject obj, bool tip)
        {
            isPress = tip;
            if (isPress)
            {
                mBeh.StartCoroutine(OnPressShowInfo(tip));
            }
        }

        /// <summary>
        /// After one second it checks isPress, which a release within that second has already set
        /// to false.
        /// </summary>
        protected IEnumerator OnPressShowInfo(bool tip)
        {
            yield return new WaitForSeconds(1f);
            if (isPress)
            {

            }
        }
    }
}
