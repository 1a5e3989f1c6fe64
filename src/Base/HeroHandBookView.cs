/*
 * Drives one hero card in a handbook list through its LSharpBehavior. The constructor looks up the
 * card's widgets, wires its click handlers, fills the labels from the hero that HeroManager
 * currently returns, and subscribes to the promote-tip and equip-tip broadcasts. Each refresh
 * reads that hero afresh instead of keeping a snapshot. The equip and promote buttons share one
 * isCanGo flag that a half-second coroutine restores, so a burst of clicks opens one panel per
 * window. OnDestroy removes the two listeners added in the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class HeroHandBookView
    {
        private const string HERO_HANDBOOK_PATH = "Hero_HandBook_View";

        private UILabel mSwoodParent;
        private UISprite mIcon;
        private UILabel mLv;
        private UILabel mStar;
        private UILabel mName;
        private UILabel mBattleVal;
        private HeroInfo mHeroInfo;
        private GameObject mIconParent;
        private GameObject mTipObj;
        private IntDelegate mCallBack;
        private LSharpBehavior mBehavior;
        private GameObject mEquipBtn;
        private GameObject mPromoteBtn;


        /// <summary>
        /// Click guard shared by the equip and promote buttons. Either handler clears it when it
        /// opens a panel, and Wait sets it back.
        /// </summary>
        bool isCanGo = true;

        /// <summary>
        /// InitModel has to run first, because ListenerEvent reads mIcon and RefreshData writes to
        /// the labels that InitModel looks up.
        /// </summary>
        public HeroHandBookView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
            RefreshData();

            // These two subscriptions are paired with the RemoveListener calls in OnDestroy, which
            // use the same event names and handlers.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("eidolon_is_can_promote", SetPromoteTip);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("equip_tip", SetEquipTip);

            //set tips
            int id = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            // Seeds both badges from EidolonTipManager's cached state, so the card is correct
            // before any broadcast arrives. The id passed is the current hero's, so the id check
            // in each handler passes.
            SetEquipTip(id, EidolonTipManager.GetInstance().GetEquipTipById(id));
            SetPromoteTip(id, EidolonTipManager.GetInstance().GetIsCanPromoteById(id));

        }

        void InitModel()
        {
          
            mEquipBtn = mBehavior.GetCtrl("eidolon_list_item_Equip_btn");
            mPromoteBtn = mBehavior.GetCtrl("eidolon_list_item_promote_btn");
            mSwoodParent = mBehavior.GetLabel("hero_item_swood_parent");
            // This label gets a fixed localized caption. The battle number itself goes into
            // mBattleVal.
            mSwoodParent.text = LanguageManager.GetInstance().GetText("eidolon_list_item_swood_parent");
            mTipObj = mBehavior.GetCtrl("hero_item_sj_sprite");
            // Uses Unity's implicit bool on GameObject, so a card without this sprite skips the
            // step. The tip starts hidden.
            if (mTipObj)
            {
                mTipObj.SetActive(false);
            }
            mIconParent = mBehavior.GetCtrl("hero_icon_parent");
            mIcon = mBehavior.GetSprite("hero_item_icon_sprite");
            mLv = mBehavior.GetLabel("hero_item_lv_parent");
            mStar = mBehavior.GetLabel("hero_item_star_parent");
            mName = mBehavior.GetLabel("hero_item_name_parent");
            mBattleVal = mBehavior.GetLabel("hero_item_swood_label");
        }


        /// <summary>
        /// Handler for "equip_tip". It drops events whose id is not the current hero's, then shows
        /// or hides the equip button's badge. The badge is looked up on every call, and a card
        /// without one is left untouched.
        /// </summary>
        private void SetEquipTip(int arg1, bool arg2)
        {
            if (HeroManager.GetInstance().GetHeroInfo().GetCharactorId() != arg1)
            {
                return;
            }
            GameObject equipTip = mBehavior.GetCtrl("eidolon_list_item_Equip_btn_tip");
            if (equipTip)
            {
                equipTip.SetActive(arg2);
            }
        }


        /// <summary>
        /// Handler for "eidolon_is_can_promote". It follows the same pattern as SetEquipTip, but
        /// for the promote button's badge.
        /// </summary>
        private void SetPromoteTip(int arg1, bool arg2)
        {

            if (HeroManager.GetInstance().GetHeroInfo().GetCharactorId() != arg1)
            {
                return;
            }
            GameObject promoteTip = mBehavior.GetCtrl("eidolon_list_item_promote_btn_tip");
            if (promoteTip)
            {
                promoteTip.SetActive(arg2);
            }
        }

        /// <summary>
        /// When id matches the current hero, updates the battle value and sets the main tip from
        /// HeroDataManager.GetIsTip. RefreshData runs whatever the id is.
        /// </summary>
        private void SetTip(int id)
        {
            if (id == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
                mBattleVal.text = mHeroInfo.GetBattleCombat().ToString();
                if (mTipObj != null)
                {
                    mTipObj.SetActive(HeroDataManager.GetInstance().GetIsTip());
                }
            }
            RefreshData();

        }

        /// <summary>
        /// Clones tar under parent with NGUITools.AddChild, activates the clone, and returns the
        /// controller that BaseBehavior attaches to it.
        /// </summary>
        public static HeroHandBookView Create(GameObject parent, GameObject tar)
        {
            GameObject go = NGUITools.AddChild(parent, tar);
            go.SetActive(true);
            HeroHandBookView ctrl = BaseBehavior.GetControllerObj<HeroHandBookView>(go);
            return ctrl;
        }

        /// <summary>
        /// Runs on GameManager's coroutine host rather than on this card, so it can outlive the
        /// card. The mBehavior check keeps a destroyed card's flag from being touched.
        /// </summary>
        IEnumerator Wait()
        {
            yield return new WaitForSeconds(0.5f);
            if (mBehavior)
            {
                isCanGo = true;
            }
        }

        void ListenerEvent()
        {
            // A click on the card body reports the hero id through the callback. A click on the
            // icon opens the prop detail panel instead.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
            UIEventListener.Get(mIcon.gameObject).onClick = OnClickThisItem;
            if (mEquipBtn)
            {
                UIEventListener.Get(mEquipBtn).onClick = OnOpenEquipPanel;
            }
            if (mPromoteBtn)
            {
                UIEventListener.Get(mPromoteBtn).onClick = OnOpenPromotePanel;
            }
        }


        void OnClickThisItem(GameObject go)
        {
            PropDetailPanelController.Create(null);
        }

        void OnOpenPromotePanel(GameObject go)
        {
            if (isCanGo)
            {
                isCanGo = false;
                // Opens the promote panel for the current hero's character id, then starts the 0.5
                // s cooldown.
                PromoteController.Create(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                GameManager.GetInstance().StartCoroutine(Wait());
            }
        }

        void OnOpenEquipPanel(GameObject go)
        {
            if (isCanGo)
            {
                isCanGo = false;
                // The equipment panel is created by asset name and gets no hero id.
                AssetBundleLoad.Instance.CreateGameObject("EquipmentTrainingPanel");
                GameManager.GetInstance().StartCoroutine(Wait());
            }
        }

        /// <summary>
        /// Rewrites every display field from HeroManager's current hero. The card object is renamed
        /// to the character id, so id 1001 gives the name "1001". The icon view on mIconParent gets
        /// its background sprite assigned before Refresh.
        /// </summary>
        public void RefreshData()
        {
            mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            mBehavior.gameObject.name = mHeroInfo.GetCharactorId().ToString();
            mLv.text = mHeroInfo.GetLevel().ToString();
            KnapsackIconView iconView = mIconParent.GetComponent<KnapsackIconView>();
            iconView.iconBg_ = mBehavior.GetSprite("hero_item_nature_sprite");
            iconView.Refresh(HeroManager.GetInstance().GetHeroInfo().GetCharactorId(), false);
            mStar.text = BJUtility.CreateQualityStarMini(mHeroInfo.GetStar());
            // Resets the name to white each time before its text is set.
            mName.color = Color.white;
            mName.text = GlobalConfig.GetInstance().GetEidolonNameByRuneQuality(mHeroInfo.GetCharactorId(), mHeroInfo.GetRuneLv(), false);
            mBattleVal.text = mHeroInfo.GetBattleCombat().ToString();
        }

        public void SetCallBack(IntDelegate callback)
        {
            mCallBack = callback;
        }

        /// <summary>
        /// mHeroInfo is set by RefreshData during construction, so it is already filled when a
        /// click arrives.
        /// </summary>
        void OnClick(GameObject go)
        {
            if (mCallBack != null)
            {
                mCallBack(mHeroInfo.GetCharactorId());
            }
        }

        public void OnDestroy()
        {
            // Removes the two handlers registered in the constructor, using the same event names.
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("eidolon_is_can_promote", SetPromoteTip);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("equip_tip", SetEquipTip);
        }
    }

}
