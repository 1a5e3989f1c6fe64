/*
 * Shows the talent tab for the hero or for one eidolon: an id equal to the hero's charactor id
 * reads skills and gifts from HeroManager, and any other id reads them from EidolonManager. The
 * first load creates one grid item per skill whose id ends in 9 and one per gift, ordered by
 * unlock star through CheckSort; later loads re-initialize the same items by position. The one-key
 * button works out how many levels the current coin buys, up to the owner's level, and sends one
 * request per item.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace Base
{
    public class EidolonTalentController
    {
        private const string TAB_PREFAB_NAME = "EidolonInfoTalentTabContent";

        public GameObject mItemParent;
        public GameObject mItem;
        public GameObject mSkillItem;
        public BJLanguageTextPair mSurplusLabel;
        public UILabel mGppTimeLabel;

        private UILabel mButtomTip;

        private GameObject mOneKeyBtn;
        private UILabel mOneKeyLab;

        private LSharpBehavior mBehavior;
        private EidolonInfo mInfo;

        private int mEidolonId;

        /// <summary>
        /// Filled only on the first load; later loads call Init on these items by index, so the
        /// skill and gift collections must yield the same count and order as on the first load.
        /// </summary>
        private List<EidolonTalentItemController> mItemList = new List<EidolonTalentItemController>();
        private List<EidolonTalentSkillItemController> mSkillItemList = new List<EidolonTalentSkillItemController>();

        /// <summary>
        /// Stays true until the first LoadItem finishes, and decides between creating new items and
        /// re-initializing existing ones.
        /// </summary>
        private bool mIsFirst = true;
        private bool mIsClick = true;
        Dictionary<int, EidolonGiftInfo> mGiftInfoMap = new Dictionary<int, EidolonGiftInfo>();

        /// <summary>
        /// Maps an unlock star to the most recently placed grid object with that star; CheckSort
        /// uses that object as the anchor for the next item.
        /// </summary>
        private Dictionary<int, GameObject> mSortGiftAndSkill = new Dictionary<int, GameObject>();


        public EidolonTalentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Guide steps are held as not ready until Init has loaded the items.
            GuidePause.SetReady(mBehavior.gameObject, false);
        }

        public static EidolonTalentController Create(int eidolonId, GameObject talentObj)
        {
            EidolonTalentController cctl = BaseBehavior.GetControllerObj<EidolonTalentController>(talentObj);
            // An id of 0 hides the tab, but Init still runs with that id.
            if (eidolonId == 0)
            {
                talentObj.SetActive(false);
            }
            cctl.Init(eidolonId);

            return cctl;
        }

        private void InitStart()
        {
            mItemParent = mBehavior.GetCtrl("talent_grid");
            mItem = mBehavior.GetCtrl("talent_item");
            mSkillItem = mBehavior.GetCtrl("skill_item");
            mGppTimeLabel = mBehavior.GetLabel("gpp_time_label");
            mSurplusLabel = mBehavior.GetTextPair("surplus_label");
            mButtomTip = mBehavior.GetLabel("tip_buttom");
            mButtomTip.text = LanguageManager.GetInstance().GetText("long_press_promoted");

            mSurplusLabel.Refresh();
            // The templates stay hidden; each grid item is an activated copy made in LoadItem.
            mItem.SetActive(false);
            mSkillItem.SetActive(false);

            mOneKeyBtn = mBehavior.GetCtrl("one_key_promote_btn");
            mOneKeyLab = mBehavior.GetLabel("one_key_promote_btn_label");
            mOneKeyLab.text = LanguageManager.GetInstance().GetText("one_key_promote_btn_label");

            UIEventListener.Get(mOneKeyBtn).onClick = OneKeyUpgrade;

            // The "eidolon_talent_notice" broadcast resets mIsClick; OnDestory removes this
            // listener.
            EventNotificationCenter.GetInstance().AddListener("eidolon_talent_notice", SetIsClick);
        }

        public virtual void OnDestory()
        {
            EventNotificationCenter.GetInstance().RemoveListener("eidolon_talent_notice", SetIsClick);
        }


        void SetIsClick()
        {
            mIsClick = true;
        }

        void Init(int eidolonId)
        {
            mEidolonId = eidolonId;
            // Returns early unless the id is the hero's or has an eidolon config; in that case no
            // items are built and GuidePause stays not ready.
            if (eidolonId != HeroManager.GetInstance().GetHeroInfo().GetCharactorId()
                && EidolonManager.GetInstance().GetEidolonConfig(mEidolonId) == null)
            {
                return;
            }



            // Creates the tab content only once and registers it with the behavior before
            // InitStart looks up its controls.
            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                GameObject obj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(obj, mBehavior.gameObject);

                mBehavior.RecordUI(obj.transform, true);
                mBehavior.SetTabDepth();
            }

            InitStart();

            LoadItem(mEidolonId);
            GuidePause.SetReady(mBehavior.gameObject, true);
        }





        public void LoadItem(int id)
        {
            mEidolonId = id;

            // Cleared on every load, but only consulted while items are being created on the first
            // load.
            mSortGiftAndSkill.Clear();

            mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);


            HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mGiftInfoMap = heroInfo.GetGiftInfo();
            }
            else
            {
                mGiftInfoMap = mInfo.GetGiftInfo();
            }




            int itemIndex = 0;

            Dictionary<int, BattleSkill> skillList;
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                skillList = HeroManager.GetInstance().GetHeroInfo().GetSkillList();
            }
            else
            {
                EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
                skillList = info.GetSkills();
            }

            int skillIndex = 0;
            foreach (BattleSkill skill in skillList.Values)
            {
                // Only skills whose id ends in 9 get an item: for example, 10029 is shown and
                // 10021 is skipped. skillIndex counts only the shown skills, so it stays aligned
                // with mSkillItemList.
                if (skill.GetSkillID() % 10 != 9)
                {
                    continue;
                }
                if (mIsFirst == false)
                {
                    mSkillItemList[skillIndex].Init(mEidolonId, skill, this);
                }
                else
                {
                    SkillConfig sc = SkillManager.GetInstance().GetSkillMapByID(skill.GetSkillID());

                    GameObject skillItemObj = NGUITools.AddChild(mItemParent, mSkillItem);
                    skillItemObj.SetActive(true);

                    // The new object is placed among the existing items by its unlock star before
                    // its controller is initialized.
                    CheckSort(sc.GetUnlockStar(), skillItemObj);

                    EidolonTalentSkillItemController controller = BaseBehavior.GetControllerObj<EidolonTalentSkillItemController>(skillItemObj);
                    controller.Init(mEidolonId, skill, this);
                    mSkillItemList.Add(controller);
                }
                skillIndex++;
            }


            foreach (EidolonGiftInfo giftInfo in mGiftInfoMap.Values)
            {
                // Recomputes the gift's state before the item reads it, on both the first and
                // later loads.
                giftInfo.SetCurState();
                if (mIsFirst == false)
                {
                    mItemList[itemIndex].Init(mEidolonId, giftInfo, this);
                }
                else
                {
                    GameObject giftItemObj = NGUITools.AddChild(mItemParent, mItem);
                    giftItemObj.SetActive(true);
                    CheckSort(giftInfo.GetStarLimit(), giftItemObj);

                    EidolonTalentItemController controller = BaseBehavior.GetControllerObj<EidolonTalentItemController>(giftItemObj);
                    controller.Init(mEidolonId, giftInfo, this);
                    mItemList.Add(controller);
                }
                itemIndex++;
            }

            // Moves the first skill item matching this test to the front and records its unlock
            // star; each later item goes to the front if its star is at most that value, or to the
            // second slot otherwise.
            int topLimit = -1;
            foreach (EidolonTalentSkillItemController controller in mSkillItemList)
            {
                if (controller.mSkill.GetSkillID() % 10 != 9 && topLimit == -1)
                {
                    SetTop(controller.mBehavior.gameObject, controller.mBehavior.transform.parent.gameObject);
                    SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(controller.mSkill.GetSkillID());
                    topLimit = skillConfig.GetUnlockStar();
                }
                else
                {
                    SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(controller.mSkill.GetSkillID());
                    if (skillConfig.GetUnlockStar() <= topLimit)
                    {
                        SetTop(controller.mBehavior.gameObject, controller.mBehavior.transform.parent.gameObject);
                    }
                    else
                    {
                        SetUnderTop(controller.mBehavior.gameObject, controller.mBehavior.transform.parent.gameObject);
                    }
                }
            }
            // Each skill item whose id ends in 9 is moved to index 0 in list order, so these items
            // end up at the front in reverse order of mSkillItemList.
            foreach (EidolonTalentSkillItemController controller in mSkillItemList)
            {
                if (controller.mSkill.GetSkillID() % 10 == 9)
                {
                    SetTop(controller.mBehavior.gameObject, controller.mBehavior.transform.parent.gameObject);
                }
            }
            mIsFirst = false;
            // Makes the UIGrid lay its children out again using the new sibling order.
            mItemParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// For a new star, finds the smallest known star above it and places go directly before
        /// that star's anchor, or last if no such star exists. For example, with anchors for stars
        /// 2 and 5, a star-3 item goes before the star-5 anchor. For a known star, go goes before
        /// that star's current anchor. Either way go becomes the new anchor, so items are in
        /// ascending star order, and items sharing a star end up in reverse order of arrival.
        /// </summary>
        void CheckSort(int unlockStar, GameObject go)
        {
            if (!mSortGiftAndSkill.ContainsKey(unlockStar))
            {
                int bigThan = -1;
                foreach (int tempBigThan in mSortGiftAndSkill.Keys)
                {
                    if (bigThan == -1 && unlockStar < tempBigThan)
                    {
                        bigThan = tempBigThan;
                    }
                    else if (tempBigThan < bigThan && unlockStar < tempBigThan)
                    {
                        bigThan = tempBigThan;
                    }
                }

                if (bigThan == -1)
                {
                    SetBottom(go, go.transform.parent.gameObject);
                }
                else
                {
                    SetAboveBObj(go, mSortGiftAndSkill[bigThan], go.transform.parent.gameObject);
                }
                mSortGiftAndSkill[unlockStar] = go;
            }
            else
            {
                SetAboveBObj(go, mSortGiftAndSkill[unlockStar], go.transform.parent.gameObject);
                mSortGiftAndSkill[unlockStar] = go;
            }
        }

        private void SetBottom(GameObject target, GameObject parent)
        {
            if (target.transform.parent != parent.transform)
            {
                NGUIUtility.SetParent(target, parent);
            }

            // childCount - 1 is the last position among the parent's children.
            int bottomIndex = parent.transform.childCount;
            target.transform.SetSiblingIndex(bottomIndex - 1);
        }

        private void SetTop(GameObject target, GameObject parent)
        {
            if (target.transform.parent != parent.transform)
            {
                NGUIUtility.SetParent(target, parent);
            }

            int bottomIndex = parent.transform.childCount;
            // Index 0 is the first position; SetUnderTop uses 1, the slot right after it.
            target.transform.SetSiblingIndex(0);
        }

        private void SetUnderTop(GameObject target, GameObject parent)
        {
            if (target.transform.parent != parent.transform)
            {
                NGUIUtility.SetParent(target, parent);
            }

            int bottomIndex = parent.transform.childCount;
            target.transform.SetSiblingIndex(1);
        }

        /// <summary>
        /// Puts target at BObj's index, so target sits directly before BObj.
        /// </summary>
        private static void SetAboveBObj(GameObject target, GameObject BObj, GameObject parent)
        {
            // Both objects are moved under parent first, so BObj's index is valid for target.
            // Setting target to that index shifts BObj and the siblings after it down by one.
            if (target.transform.parent != parent.transform)
            {
                NGUIUtility.SetParent(target, parent);
            }

            if (BObj.transform.parent != parent.transform)
            {
                NGUIUtility.SetParent(BObj, parent);
            }
            int BObjIndex = BObj.transform.GetSiblingIndex();
            target.transform.SetSiblingIndex(BObjIndex);
        }

        public void GetNewState()
        {
            foreach (EidolonTalentSkillItemController item in mSkillItemList)
            {
                item.SetNewState();
            }
            foreach (EidolonTalentItemController item in mItemList)
            {
                item.SetNewState();
            }
        }

        public void OneKeyUpgrade(GameObject go)
        {
            // The owner's level caps every skill and gift level this method aims for.
            int heroLv = mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId() ?
                HeroManager.GetInstance().GetHeroInfo().GetLevel() :
                EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId).GetLevel();

            int curLv = heroLv;
            // cost accumulates across all skills and gifts, so they share one coin budget, and
            // skills, handled first, take priority over gifts.
            int cost = 0;
            int coin = KnapsackManager.GetInstance().GetCoin();

            JsonValue jsonArr = JsonValue.Array();
            JsonValue skillArr = JsonValue.Array();

            foreach (EidolonTalentSkillItemController skillItem in mSkillItemList)
            {
                if (heroLv > skillItem.mSkill.GetLevel() && skillItem.CheckLvMax() != true)
                {
                    int up = 0;
                    // Raises one level at a time while the running cost still fits. For example,
                    // with coin 500, a skill at level 3, owner level 5 and costs of 200 for level
                    // 4 and 400 for level 5: level 4 gives cost 200 and up = 1; level 5 would
                    // reach 600 > 500, so the loop stops and sends num 1, leaving 300 for the
                    // gifts.
                    for (int i = skillItem.mSkill.GetLevel(); i < curLv; i++)
                    {
                        SkillLevelConfig lvConfig = SkillManager.GetInstance().GetSkillUpInfoByIdAndLv(skillItem.mSkill.GetSkillID(), i + 1);
                        // The cost of level i+1 is the offset of cost item 1001 in that level's
                        // skill config.
                        if (cost + lvConfig.GetCostItem(1001).GetOffset() <= coin)
                        {
                            cost += lvConfig.GetCostItem(1001).GetOffset();
                            up++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Sends one request per skill, carrying the number of levels; the reply goes
                    // to the skill item's own handler.
                    if (up != 0)
                    {
                        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_SKILL_UPGROUND, skillItem.SkillLvUpSuccess);
                        cmd.AddField("eidolonId", mEidolonId);
                        cmd.AddField("skillId", skillItem.mSkill.GetSkillID());
                        cmd.AddField("num", up);
                        SocketManager.GetInstance().Send(cmd);
                    }
                }
            }

            foreach (KeyValuePair<int, EidolonGiftInfo> item in mGiftInfoMap)
            {
                // Gifts in the cannotOpen state are skipped, as are gifts already at or above the
                // owner's level.
                if (heroLv > item.Value.GetCurTalentLv() && item.Value.GetCurGiftState() != GiftState.cannotOpen)
                {
                    int up = 0;
                    for (int i = item.Value.GetCurTalentLv(); i < curLv; i++)
                    {
                        int needCost = item.Value.GetNeedCostCoinNum(i + 1);
                        if (cost + needCost <= coin)
                        {
                            cost += needCost;
                            up++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Sends one request per gift type; the reply is handled by SuccessUpgrade.
                    if (up != 0)
                    {
                        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_UPGRADE_TALENT, this.SuccessUpgrade);
                        cmd.AddField("battlePropType", item.Value.GetGiftType());
                        cmd.AddField("eidolonId", mEidolonId);
                        cmd.AddField("num", up);
                        SocketManager.GetInstance().Send(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the currency change first, then replaces the stored hero or eidolon data with
        /// the data returned by the server.
        /// </summary>
        private void SuccessUpgrade(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            // For the hero, the whole response is read as HeroInfo; for an eidolon, the data sits
            // under the "eidolon" key.
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                HeroInfo heroInfo = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
            }
            else
            {
                EidolonInfo eidolonInfo = new EidolonInfo();
                eidolonInfo.Init(json.Get("eidolon"));
                EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
            }
            // Other views listening for "eidolon_info_refresh" reload, then every item on this tab
            // refreshes its state from the updated data.
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
            GetNewState();
        }

        private void FailUpgrade(JsonValue json)
        {
        }
    }
}
