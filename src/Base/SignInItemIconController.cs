/*
 * Controls one day's cell in the sign-in grid: it shows the day's first reward as an icon and
 * styles the cell by the state the panel computed. Init caches the child objects, registers the
 * click handler and builds the icon. ResetInit keeps the cached objects, clears the old icon and
 * builds a new one from the new config and state. Clicks on today's slot or a repairable slot go
 * back to the owning DailySignInController; other clicks open the reward's detail panel.
 */
using UnityEngine;

namespace Base
{
    public class SignInItemIconController
    {
        class Param
        {
            public const string itemParent = "signIn_item_icon_parent";
            public const string uiSpriteOK = "signIn_item_ok";
            public const string doubleLabelObj = "signIn_item_double_label_obj";
            public const string doubleLabelText = "signIn_item_double_label";
            public const string todayBoxObj = "today_box";
            public const string todayBoxObj1 = "today_box1";
            public const string vipBoxObj = "vip_box";
        }

        public GameObject uiSpriteOK_;

        public GameObject doubleLabelObj_;

        public GameObject itemParent_;
        GameObject iconObj_;
        GameObject todayBoxObj_;
        GameObject todayBoxObj1_;
        GameObject vipBoxObj_;
        GameObject detailParent_;

        GameObject supplementLabel_;
        UILabel supplement;

        GameObject todayBoxLiangObj_;

        public BJLanguageTextPair doubleLabelText_;

        KnapsackItem item_;
        SignInConfig config_;
        /// <summary>
        /// State set by the panel; it decides the styling and what a click does.
        /// </summary>
        SignInState state_;

        /// <summary>
        /// Owning panel, needed to forward sign-in and repair clicks.
        /// </summary>
        DailySignInController ctrl_;

        LSharpBehavior behavior_;

        public SignInItemIconController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

        public void Start()
        {

        }

        public void InitModel(GameObject go)
        {
            doubleLabelObj_ = behavior_.GetCtrl(Param.doubleLabelObj);
            uiSpriteOK_ = behavior_.GetCtrl(Param.uiSpriteOK);
            doubleLabelText_ = behavior_.GetTextPair(Param.doubleLabelText);
            itemParent_ = behavior_.GetCtrl(Param.itemParent);
            todayBoxObj_ = behavior_.GetCtrl(Param.todayBoxObj);
            todayBoxObj1_ = behavior_.GetCtrl(Param.todayBoxObj1);
            vipBoxObj_ = behavior_.GetCtrl(Param.vipBoxObj);
            detailParent_ = behavior_.GetCtrl("detail_parent");

            supplementLabel_ = behavior_.GetCtrl("signIn_item_supplement");
            supplement = behavior_.GetLabel("signIn_item_supplement_label");
            supplement.text = LanguageManager.GetInstance().GetText("signIn_item_supplement_label");

            todayBoxLiangObj_ = behavior_.GetCtrl("today_box_liang");

            // Assigning onClick replaces any earlier handler, so repeated calls do not stack.
            UIEventListener.Get(go).onClick = OnClickSignInItem;
        }

        public void Init(GameObject go, SignInConfig config, SignInState state, DailySignInController ctrl)
        {
            config_ = config;
            state_ = state;

            ctrl_ = ctrl;

            InitModel(go);
            InitInfo();
        }

        public void ResetInit(SignInConfig config, SignInState state)
        {
            config_ = config;
            state_ = state;

            // Removes the previous icon so InitInfo does not add a second one.
            BJUtility.ClearChild(itemParent_);

            InitInfo();
        }

        public void InitInfo()
        {
            // Only the first reward is shown, so the reward list needs at least one entry.
            item_ = config_.GetRewardInfo()[0];
            var itemPrefab = AssetBundleLoad.Instance.LoadObject<UnityEngine.GameObject>("BaseNoNameKnapsackItem", ".prefab");
            iconObj_ = KnapsackItemController.Create(itemPrefab, itemParent_, item_, false, false);

            // Highlight objects are reset first and then adjusted by state below.
            todayBoxLiangObj_.SetActive(true);
            todayBoxObj1_.SetActive(false);
            todayBoxObj_.SetActive(false);
            
            // A VIP level above 0 shows the double-reward label with that level.
            if (config_.GetVipLevel() > 0)
            {
                doubleLabelText_.Refresh(config_.GetVipLevel().ToString());
                doubleLabelObj_.SetActive(true);
            }
            else
            {
                doubleLabelObj_.SetActive(false);
            }

            // Signed days are grayed out, which also hides the highlight and the VIP label set
            // just above.
            if (state_ == SignInState.normal_already_signIn ||
                state_ == SignInState.normal_today_already_signIn)
            {
                SetSpriteObj();
            }

            if (state_ == SignInState.normal_today_not_signIn)
            {
                todayBoxObj1_.SetActive(true);
            }

            if (state_ == SignInState.normal_today_already_signIn)
            {
                todayBoxObj1_.SetActive(false);
            }

            // A repairable day shows the supplement label and dims the icon to 40% alpha; every
            // other state restores full alpha.
            if (state_ == SignInState.normal_not_can_signIn)
            {
                supplementLabel_.SetActive(true);
                iconObj_.GetComponentInChildren<UISprite>().alpha = 0.4f;
            }
            else
            {
                supplementLabel_.SetActive(false);
                iconObj_.GetComponentInChildren<UISprite>().alpha = 1f;
            }
        }

        void SetSpriteObj()
        {
            // Asks the icon to redraw its view with true, then hides the quality dots on its
            // background if they exist.
            iconObj_.GetComponent<LSharpBehavior>().CallMethod("RefreshIconView", true);
            var ctrl = BaseBehavior.GetControllerObj<KnapsackItemController>(iconObj_);

            if (ctrl.GetIconView().iconBg_)
            {
                var colorObj = ctrl.GetIconView().iconBg_.transform.Find("eidolon_quality_point_parent");

                if (colorObj != null)
                {
                    colorObj.gameObject.SetActive(false);
                }
            }

            supplementLabel_.SetActive(false);
            todayBoxLiangObj_.SetActive(false);
            
            doubleLabelObj_.SetActive(false);

            // The label turns gray, 144 of 255 on each channel.
            iconObj_.GetComponentInChildren<UILabel>().color = new Color(144f / 255f, 144f / 255f, 144f / 255f);
        }

        public void OnClickSignInItem(GameObject go)
        {
            // 判断是否为今日可以领取
            if (state_ == SignInState.normal_today_not_signIn)
            {
                ctrl_.OnClickSignInGetButton(true);
            }
            else if (state_ == SignInState.normal_not_can_signIn)
            {
                ctrl_.OnClickSignInGetButton(false);
            }
            else
            {
                ItemDetailInfoPanelController.Create(item_, null);
            }
        }

        public void SetAlreadyItem()
        {
            SetSpriteObj();
            doubleLabelObj_.SetActive(false);

            // When today's unsigned slot is marked as signed, its today frame is also cleared.
            if (state_ == SignInState.normal_today_not_signIn)
            {
                todayBoxObj1_.SetActive(false);
            }
        }
    }
}
