/*
 * Tracks whether the player's hero and each eidolon has something to act on (promotion, awakening
 * or equipment) and whether any summon stone can be used, then broadcasts the results. Init
 * registers listeners; every listened event starts a coroutine on GameManager that waits three
 * frames and recomputes everything. The fetch_player_info path first waits until EidolonManager
 * and AwakeManager report their network loads finished. Per-id equipment results are cached in a
 * dictionary that GetEquipTipById reads. Clear removes what Init registered, and constructing a
 * new instance calls Destroy on the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class EidolonTipManager : IBaseManager
    {
        /// <summary>
        /// Holds the most recently constructed instance; GetInstance returns null until a
        /// constructor has run.
        /// </summary>
        private static EidolonTipManager instance_;
        /// <summary>
        /// Last equipment-tip result per character id. Only IsEquipTip writes it, and
        /// GetEquipTipById reads it.
        /// </summary>
        private Dictionary<int, bool> mRoalEquipTips = new Dictionary<int, bool>();
        /// <summary>
        /// Set by DoWait: true once at least one summon stone has enough items in the knapsack.
        /// </summary>
        public bool mIsStone = false;
        /// <summary>
        /// 按钮是否显示提示
        /// </summary>
        public bool mIsBtnTip = false;

        /// <summary>
        /// Each construction replaces the singleton, so GetInstance always returns the newest
        /// object.
        /// </summary>
        public EidolonTipManager(LSharpBehavior behavior)
        {
            if (null != instance_)
            {
                // Destroy on the old instance removes only its fetch_player_info and upgrade_level
                // listeners.
                instance_.Destroy();
            }
            instance_ = this;
            
        }
        public static EidolonTipManager GetInstance()
        {
            return instance_;
        }
        void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().RemoveListener("upgrade_level", DoNetResponse);
        }
        /// <summary>
        /// Must run before any recompute can happen. Four events go to DoNetResponse or an
        /// equivalent handler, and fetch_player_info goes through NetLoadInfo. The coroutine yields
        /// a single frame after registering.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener("cost_info_event", DoNetResponse);
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", DoNetResponse);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().AddListener("upgrade_level", DoNetResponse);
            EventNotificationCenter.GetInstance().AddListener<bool>("equip_tip_change", CheckEquipmentTip);
            yield return 0;
        }
        private void NetLoadInfo(JsonValue arg1)
        {
            // Coroutines for this manager run on GameManager's instance. The JSON argument is not
            // read.
            GameManager.GetInstance().StartCoroutine(WaitLoadEnd());
        }
        /// <summary>
        /// Polls once per frame, first for EidolonManager's load flag and then for AwakeManager's.
        /// If either flag never becomes true, the recompute never starts.
        /// </summary>
        private IEnumerator WaitLoadEnd()
        {
            while (!EidolonManager.GetInstance().isNetLoadInfoEnd)
            {
                yield return 0;
            }
            while (!AwakeManager.GetInstance().isNetResponseEnd)
            {
                yield return 0;
            }
            DoNetResponse();
        }
        /// <summary>
        /// Mirrors Init: unregisters from MonitorManager and removes all five listeners.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", DoNetResponse);
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", DoNetResponse);
            EventNotificationCenter.GetInstance().RemoveListener<bool>("equip_tip_change", CheckEquipmentTip);

            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().RemoveListener("upgrade_level", DoNetResponse);
        }
        /// <summary>
        /// The bool payload is ignored. Any equip_tip_change triggers the same full recompute as
        /// the other events.
        /// </summary>
        private void CheckEquipmentTip(bool ii)
        {
            GameManager.GetInstance().StartCoroutine(DoWait());
        }
        /// <summary>
        /// Each call starts its own DoWait, so several events in one frame produce several
        /// independent recomputes.
        /// </summary>
        private void DoNetResponse()
        {
            GameManager.GetInstance().StartCoroutine(DoWait());
        }
        /// <summary>
        /// Runs the tip checks for one id, broadcasts eidolon_is_can_promote with the id and the
        /// result, and returns the result. The hero id uses HeroDataManager plus the hero's awake
        /// handler. Any other id needs both an eidolon and an awake handler.
        /// </summary>
        private bool IsPromote(int eid)
        {
            if (eid == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                bool isTip = false;
                isTip |= HeroDataManager.GetInstance().CheckTipsImpl();
                // The awake handler's CheckTips runs before IsTip is read, so the read sees the
                // refreshed check. This branch does not null-check the handler.
                AwakeManager.GetInstance().GetTipHandler(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).CheckTips();
                isTip |= AwakeManager.GetInstance().GetTipHandler(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).IsTip();
                EventNotificationCenter.GetInstance().Broadcast("eidolon_is_can_promote", eid, isTip);
                return isTip;
            }
            else
            {
                bool isTip = false;

                EidolonInfoTipHandler eidolonHander = EidolonManager.GetInstance().GetTipHandler(eid);
                AwakeTipHandler awakeHandler = AwakeManager.GetInstance().GetTipHandler(eid);
                // If either handler is missing, the id is reported as false and no checks run.
                if (eidolonHander != null && awakeHandler != null)
                {
                    eidolonHander.CheckTips();
                    awakeHandler.CheckTips();
                    isTip = (eidolonHander.IsTip() || awakeHandler.IsTip());
                    EventNotificationCenter.GetInstance().Broadcast("eidolon_is_can_promote", eid, isTip);
                    return isTip;
                }
                EventNotificationCenter.GetInstance().Broadcast("eidolon_is_can_promote", eid, false);
                return false;

            }
        }
        /// <summary>
        /// Waits three frames, then rebuilds the button tip by OR-ing results for the hero and for
        /// eidolons in the attack team. For example, if the hero has no tips and an embattled
        /// eidolon has an equipment tip, the result is true. A non-embattled eidolon with a promote
        /// tip leaves the result unchanged.
        /// </summary>
        private IEnumerator DoWait()
        {
            yield return 0;
            yield return 0;
            yield return 0;
            mIsBtnTip = false;

            //HUD
            mIsBtnTip |= IsPromote(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
            mIsBtnTip |= IsEquipTip(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());

            // Every eidolon in the map is evaluated. Membership in the attack team only decides
            // whether its result feeds mIsBtnTip.
            foreach (KeyValuePair<int, EidolonInfo> item in EidolonManager.GetInstance().GetEidolonInfoMap())
            {
                if (EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(item.Value.GetEidolonID()))
                {
                    mIsBtnTip |= IsPromote(item.Value.GetEidolonID());
                    mIsBtnTip |= IsEquipTip(item.Value.GetEidolonID());
                }
                else
                {
                    // The return values are discarded, but the calls still broadcast per-id
                    // results and update mRoalEquipTips.
                    IsPromote(item.Value.GetEidolonID());
                    IsEquipTip(item.Value.GetEidolonID());
                }
            }
            // Recomputed from false each pass. The first stone whose owned count reaches its
            // requirement sets it true and ends the loop, e.g. need 50, own 60.
            mIsStone = false;
            foreach (int stoneID in EidolonManager.GetInstance().GetEidolonStoneList())
            {
                EidolonConfig stoneConfig = EidolonManager.GetInstance().GetEidolonConfig(stoneID);
                int itemNum = KnapsackManager.GetInstance().GetItemNum(stoneConfig.GetStone());
                int needNum = stoneConfig.GetNeedStone();
                if (itemNum >= needNum)
                {
                    //HUD
                    mIsStone = true;
                    break;
                }

            }
            EventNotificationCenter.GetInstance().Broadcast("eidolon_can_summon", mIsStone);
            // UI id 10005 is lit when any counted tip exists or EmbattleManager reports a free
            // eidolon.
            EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10005, mIsBtnTip || EmbattleManager.GetInstance().HasFreeEidolon);
        }
        /// <summary>
        /// 判断是否可以晋升等策划按钮提示
        /// </summary>
        /// <param name="eid"></param>
        /// <returns></returns>
        public bool GetIsCanPromoteById(int eid)
        {
            // Reads the handlers' predicates directly, without calling CheckTips or broadcasting,
            // so it reports whatever state they currently hold. The hero checks rune, promote,
            // gift and awake. Other ids also check exp potion and advance, and return false if a
            // handler is missing.
            if (eid == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return HeroDataManager.GetInstance().IsRuneUp() || HeroDataManager.GetInstance().IsPromote()
                    || HeroDataManager.GetInstance().IsGiftUp() || AwakeManager.GetInstance().GetTipHandler(HeroManager.GetInstance().GetHeroInfo().GetCharactorId()).IsTip();
            }
            else
            {
                EidolonInfoTipHandler eidolonHander = EidolonManager.GetInstance().GetTipHandler(eid);
                AwakeTipHandler awakeHandler = AwakeManager.GetInstance().GetTipHandler(eid);
                if (eidolonHander != null && awakeHandler != null)
                {
                    return eidolonHander.IsRuneUp() || eidolonHander.IsGiftUp()
                        || eidolonHander.IsExpPotionCanUse() || eidolonHander.IsAdvance()
                        || awakeHandler.IsTip();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the cached result from the last DoWait. Ids never evaluated give false.
        /// </summary>
        public bool GetEquipTipById(int eid)
        {
            if (mRoalEquipTips.ContainsKey(eid))
            {
                return mRoalEquipTips[eid];
            }
            return false;
        }

        // 判断可以装备
        private bool IsEquipTip(int eid)
        {
            // Decides, caches and broadcasts equip_tip on every return path. If the hero level is
            // below equipOpenLevel, the result is false. Otherwise each slot is checked: an empty
            // slot with an available best equipment gives true. A filled slot first passes the
            // navigation gate, is skipped if its step has reached the hero level, and otherwise
            // gives true when the next step's first cost is affordable.
            Dictionary<int, HeroEquipmentInfo> heroEquipments = HeroManager.GetInstance().GetEquipmentInfoById(eid);
            int heroLevel = HeroManager.GetInstance().GetLevel();
            // Below the opening level, no slot is examined at all.
            if (heroLevel < GlobalConfig.GetInstance().equipOpenLevel)
            {
                mRoalEquipTips[eid] = false;
                EventNotificationCenter.GetInstance().Broadcast("equip_tip", eid, mRoalEquipTips[eid]);
                return false;
            }
            foreach (KeyValuePair<int, HeroEquipmentInfo> item in heroEquipments)
            {
                if (item.Value == null)
                {
                    // An empty slot counts only when GetBestEquipmentByCategory finds something
                    // for this category and id.
                    HeroEquipmentInfo bestEquipment = HeroManager.GetInstance().GetBestEquipmentByCategory(item.Key, eid);
                    if (bestEquipment != null)
                    {
                        mRoalEquipTips[eid] = true;
                        EventNotificationCenter.GetInstance().Broadcast("equip_tip", eid, mRoalEquipTips[eid]);
                        return true;
                    }
                }
                else
                {
                    // if uplevel function is open upon specific condition.
                    NavigationStepData func = NavigationDataManager.instance.GetNavPathConfig(10019);
                    // Checked per filled slot. An unmet condition for navigation step 10019 ends
                    // the whole check with false, even if later slots could have given true.
                    if (func != null && !GuideCondition.IsFulfil(func.conditionConfig, false))
                    {
                        mRoalEquipTips[eid] = false;
                        EventNotificationCenter.GetInstance().Broadcast("equip_tip", eid, mRoalEquipTips[eid]);
                        return false;
                    }

                    // An equipment step cannot exceed the hero level. A slot at or above it is
                    // skipped and the check goes on to the other slots.
                    if (item.Value.GetStep() >= heroLevel)
                    {
                        continue;
                    }
                    else
                    {
                        string id = item.Value.GetId();
                        // A temporary info one step higher, built only to read that step's cost
                        // config. It keeps the id, equipment id, extra prop and upgrade level.
                        // Example: step 12 with hero level 30 checks the cost of step 13.
                        HeroEquipmentInfo heroEquipmentInfo = new HeroEquipmentInfo(id, item.Value.GetEquipmentId()
                                , item.Value.GetStep() + 1, item.Value.GetExtraProp(), item.Value.GetUpgradeLevel());

                        // Only the first entry of the cost list is checked against the knapsack.
                        if (KnapsackManager.GetInstance().IsItemEnough(heroEquipmentInfo.GetEquipmentStepConfig().GetCostInfo()[0]))
                        {
                            mRoalEquipTips[eid] = true;
                            EventNotificationCenter.GetInstance().Broadcast("equip_tip", eid, mRoalEquipTips[eid]);
                            return true;
                        }
                    }
                }
            }
            // Reached when no slot qualifies, including an empty slot dictionary.
            mRoalEquipTips[eid] = false;
            EventNotificationCenter.GetInstance().Broadcast("equip_tip", eid, mRoalEquipTips[eid]);
            return false;
        }
    }
}
