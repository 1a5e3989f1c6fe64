/*
 * Drives one slot in a lineup list that shows either an eidolon or, when no eidolon info is
 * passed, an empty placeholder. Create clones a prefab under a parent, gets the slot's controller
 * from the clone and calls Init. Init caches the UI controls, shows the "up" marker when the
 * eidolon is in an attack team, and subscribes SetTip to two notification events. A coroutine
 * fills the icon and star text after waiting two frames. Clicks either hand the eidolon ID to the
 * panel controller or open the handbook, and OnDestroy removes the listeners that Init added.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class LineupEidolonItemController
    {
        private LSharpBehavior mBehavior;

        private EidolonInfo info_;
        private HeroInfo infoHero_;
        private LineupPanelController lineupC_;
        // icon
        private GameObject eidolonIconParent_;
        private GameObject tipIcon;
        // level
        private UILabel eidolonLevel_;
        public UILabel starItem_;
        // up
        private GameObject mUpObj;

        /// <summary>
        /// Only the "up" control is cached here, because Init hides or shows it before any other
        /// control lookup.
        /// </summary>
        public LineupEidolonItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mUpObj = behavior.GetCtrl("up_obj");
        }

        public GameObject gameObject
        {
            get { return mBehavior.gameObject; }
        }

        public static LineupEidolonItemController Create(GameObject parent, GameObject preItem, int id, LineupPanelController lineupC)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);

            go.SetActive(true);
            LineupEidolonItemController cc = BaseBehavior.GetControllerObj<LineupEidolonItemController>(go);
            EidolonInfo m = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(id);
            // If the ID has no eidolon info, m is null and the slot becomes a placeholder, so both
            // branches pass the same value.
            if(m != null)
                cc.Init(m, lineupC);
            else
                cc.Init(null, lineupC);
            return cc;
        }

        public void Init(EidolonInfo info, LineupPanelController lineupC)
        {
            info_ = info;
            lineupC_ = lineupC;
            eidolonIconParent_ = mBehavior.GetCtrl("lineup_Icon_parent");
            eidolonLevel_ = mBehavior.GetLabel("lineup_eidolon_item_level");
            starItem_ = mBehavior.GetLabel("lineup_eidolon_star_item");
            tipIcon = mBehavior.GetCtrl("lineup_tip_icon");
            // Hidden first so that the SetTip call below decides its final state.
            tipIcon.SetActive(false);

            UIEventListener.Get(mBehavior.gameObject).onClick = OnThisItem;

            mUpObj.SetActive(false);
            if (info != null)
            {
                // Passing the slot's own ID makes SetTip's ID check match, so the tip state is set
                // at once instead of waiting for an event.
                SetTip(info_.GetEidolonID(), true);
                if (EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(info.GetEidolonID()))
                {
                    mUpObj.SetActive(true);
                }
                else
                {
                    mUpObj.SetActive(false);
                }
            }
            else
            {
                // With null info, SetTip ignores the ID and shows the tip whenever a free eidolon
                // exists.
                SetTip(0, true);
            }

            // Both subscriptions stay in place until OnDestroy removes them.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("eidolon_is_can_promote", SetTip);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("equip_tip", SetTip);
            mBehavior.StartCoroutine(InitItem());
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("eidolon_is_can_promote", SetTip);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("equip_tip", SetTip);
        }

        /// <summary>
        /// arg1 is the eidolon ID carried by the event, and arg2 is not read. For a slot holding ID
        /// 5, an event for ID 7 is ignored. An event for ID 5 shows the tip if either the promote
        /// check or the equip check is true.
        /// </summary>
        private void SetTip(int arg1, bool arg2)
        {
            if (info_ != null)
            {
                if (arg1 == info_.GetEidolonID())
                {
                    tipIcon.SetActive(EidolonTipManager.GetInstance().GetIsCanPromoteById(info_.GetEidolonID()) || 
                    		EidolonTipManager.GetInstance().GetEquipTipById(info_.GetEidolonID()));
                }
            }
            else
            {
                tipIcon.SetActive(EmbattleManager.GetInstance().HasFreeEidolon);
                GameObject go = mBehavior.GetCtrl("eidolon_list_item_bg_sprite");
                if (go)
                    go.SetActive(false);
            }
        }

        private void OnThisItem(GameObject go)
        {
            if (info_ != null)
            {
                lineupC_.RefreshId(info_.GetEidolonID());
            }
            else
            {
                // The placeholder clears the panel's isResume flag before opening the handbook
                // with ID 0.
                lineupC_.isResume = false;
                EidolonHandBookController.Create(0);
            }
        }

        private IEnumerator InitItem()
        {
            // Two frame waits before the icon and stars are filled.
            yield return 0;

            yield return 0;
            if (info_ != null)
            {
                starItem_.text = string.Empty;
                EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(info_.GetEidolonID());
                starItem_.text = BJUtility.CreateQualityStarMini(info_.GetStar());
                KnapsackIconView icon = eidolonIconParent_.GetComponent<KnapsackIconView>();
                icon.Refresh(info_.GetEidolonID(), false);

                NatureType nature = (NatureType)config.GetNature();
            }
            else
            {
                eidolonLevel_.gameObject.SetActive(false);

                KnapsackIconView icon = eidolonIconParent_.GetComponent<KnapsackIconView>();
                icon.Refresh(0, false);
                starItem_.text = string.Empty;
            }
        }

        /// <summary>
        /// Only the data is swapped: the icon, stars, tip and up marker keep their old state until
        /// something redraws them.
        /// </summary>
        public void ReplaceEidolonInfo(EidolonInfo newInfo)
        {
            info_ = newInfo;
        }

        public int GetNature()
        {
            // Needs a filled slot, because a null info_ here throws.
            return info_.GetNature();
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        public void SetItemObjActive(bool val)
        {
            mBehavior.gameObject.SetActive(val);
        }

        public int GetEidolonId()
        {
            // A placeholder reports 0, the same value used elsewhere for the empty icon and tip
            // checks.
            if (info_ != null)
                return info_.GetEidolonID();
            else
                return 0;
        }
    }
}
