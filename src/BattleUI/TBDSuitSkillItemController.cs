/*
 * Drives a button variant for an agent's suit skill. Create clones the template beside itself, and
 * Init binds GetSuitSkill instead of the main skill and draws mRole from the suit model id. Each
 * suit-change event for the agent flips isChange, which swaps mRole between the suit model and the
 * current hero's character id. SetIsLive uses the same choice to pick a colored or gray atlas.
 * Init skips RefreshCD, so the sliders and effects are first set by a later battle_power_event.
 */
using Base;
using UnityEngine;

namespace BattleUI
{
    /// <summary>
    /// 替换技能头像处理
    /// </summary>
    public class TBDSuitSkillItemController : TBDSkillItemController
    {
        /// <summary>
        /// False while mRole shows the suit model; true while it shows the hero character id, or 1
        /// when there is no hero info.
        /// </summary>
        private bool isChange;
        /// <summary>
        /// Same threshold as the base class, declared again because the base constant is private.
        /// </summary>
        private const int DRANGON_ICONS_ID_START = 71000;
        public TBDSuitSkillItemController(LSharpBehavior behavior) : base(behavior)
        {

        }
        /// <summary>
        /// The clone is placed under the template's own parent and activated explicitly; the
        /// template's active state is left unchanged.
        /// </summary>
        public static TBDSuitSkillItemController Create(GameObject preItem, BattlePanelController panelCtrl, AgentProxy agentProxy)
        {
            GameObject item = NGUITools.AddChild(preItem.transform.parent.gameObject, preItem);
            item.SetActive(true);
            TBDSuitSkillItemController ctrl = BaseBehavior.GetControllerObj<TBDSuitSkillItemController>(item);
            ctrl.mBattlePanelCtrl = panelCtrl;
            ctrl.Init(agentProxy);
            return ctrl;

        }

        /// <summary>
        /// The role sprite is set from the suit model id through the passed proxy before
        /// mAgentProxy is stored.
        /// </summary>
        private void Init(AgentProxy agentProxy)
        {
            if (HeroManager.GetInstance() != null)
            {
                var mHeadId = agentProxy.GetSuitModelId();
                if (mHeadId >= DRANGON_ICONS_ID_START)
                {
                    NGUIUtility.SetAtlas("dragon_icons_atlas", mRole.gameObject.transform, mHeadId.ToString());
                }
                else
                {
                    NGUIUtility.SetAtlas(GetHeadAtlas(true), mRole.gameObject.transform, mHeadId.ToString());
                }
            }
            mAgentProxy = agentProxy;
            mMainSkill = mAgentProxy.GetSuitSkill();
            RefreshHead(true);
            InitEvent();
            mGameObject.name = mMainSkill.GetSkillId().ToString();
        }

        /// <summary>
        /// A suit model id of -1 leaves the head as it is.
        /// </summary>
        protected override void RefreshHead(bool bol)
        {
            if (mBattlePanelCtrl != null && mAgentProxy != null)
            {
                var headerId = mAgentProxy.GetSuitModelId();
                if (headerId != -1)
                {
                    RefreshHead(headerId, bol);
                }
            }
        }

        /// <summary>
        /// Unlike the base overload this does not set mRole's skill icon, because mRole here holds
        /// the head sprite that Init and OnSuitModelChange assign.
        /// </summary>
        protected override void RefreshHead(int headerId, bool bol)
        {
            if (mIconViewController != null)
            {
                SetAtals(bol, headerId);
                mIconViewController.Refresh(headerId, false);
            }
        }

        protected override void SetIsLive(bool isLive)
        {
            // Atlas switching runs only when liveness actually changes, while the death cleanup
            // below runs on every call for a dead agent.
            if (mIsLive != isLive)
            {
                mIsLive = isLive;
                if (HeroManager.GetInstance() != null)
                {
                    var changeId = 0;
                    // Uses the same choice as OnSuitModelChange, so the gray or colored head
                    // matches whichever model is currently shown.
                    if (!isChange)
                    {
                        changeId = mAgentProxy.GetSuitModelId();
                    }
                    else
                    {
                        var info = HeroManager.GetInstance().GetHeroInfo();
                        if (info == null)
                        {
                            changeId = 1;
                        }
                        else
                        {
                            changeId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
                        }

                    }
                    if (mIsLive == true)
                    {
                        if (changeId >= DRANGON_ICONS_ID_START)
                        {
                            NGUIUtility.SetAtlas("dragon_icons_atlas", mRole.gameObject.transform, changeId.ToString());
                        }
                        else
                        {
                            NGUIUtility.SetAtlas("player_icons_atlas", mRole.gameObject.transform, changeId.ToString());
                        }
                    }
                    else
                    {
                        if (changeId >= DRANGON_ICONS_ID_START)
                        {
                            NGUIUtility.SetAtlas("dragon_icons_gray_atlas", mRole.gameObject.transform, changeId.ToString());
                        }
                        else
                        {
                            NGUIUtility.SetAtlas("player_icons_gray_atlas", mRole.gameObject.transform, changeId.ToString());
                        }
                    }
                }
            }
            if (!mIsLive)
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
        /// Each event for this agent flips isChange. The first shows the hero character id (1
        /// without hero info) and sets isChange true; the next returns to the suit model id. Only
        /// the colored atlases are used here, and unlike the base method mMainSkill is not read
        /// again.
        /// </summary>
        protected override void OnSuitModelChange(TBSkillEvent tbEvent)
        {
            if (mAgentProxy.GetAgentId() == tbEvent.GetCastId())
            {
                if (mIsReserveSkill)
                {
                    TBViewBattleData.GetInstance().playerModel.ReserveSkill(-1, TBSkillStatue.cd);
                }
                if (HeroManager.GetInstance() != null)
                {
                    var changeId = 0;
                    if (isChange)
                    {
                        changeId = mAgentProxy.GetSuitModelId();
                        isChange = false;
                    }
                    else
                    {
                        if (HeroManager.GetInstance().GetHeroInfo() != null)
                        {
                            changeId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
                        }
                        else
                        {
                            changeId = 1;
                        }
                        isChange = true;
                    }
                    if (changeId >= DRANGON_ICONS_ID_START)
                    {
                        NGUIUtility.SetAtlas("dragon_icons_atlas", mRole.gameObject.transform, changeId.ToString());
                    }
                    else
                    {
                        NGUIUtility.SetAtlas("player_icons_atlas", mRole.gameObject.transform, changeId.ToString());
                    }
                }
            }
        }
    }
}
