/*
 * Controls one donation row in the donation panel. Create attaches to an existing row object and
 * stores the owning panel and its GuildDonateInfo. Refresh then fills the row's labels and icons
 * from that info's config. A click checks GuildManager's remaining donation count and the player's
 * stock of the cost item before the donate request is sent. On success, GuildManager's currency,
 * donation count and activity are updated, and the owning panel is asked to redraw.
 * UpdateDonateBtnState switches the button between an available look and an exhausted look.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// controller for a guild donate item
    /// </summary>
    public class GuildDonateItemController
    {
        public const string guild_donate_item_prefix = "guild_donate_item_";
        public const string donate_btn_name = "guild_standconfirm_btn";
        public const string donate_title_name = "guild_item_name_label";
        public const string donate_cost_type_name = "donate_cost_icon_sprite";
        public const string donate_type_name = "donate_item_icon_sprite";
        public const string donate_cost_value_name = "donate_cost_val_label";
        public const string donate_add_value_name = "donate_val_label";
        public const string donate_guild_addexp_name = "guild_exp_value";
        private const string donate_bg_name = "donate_bg_";
        protected LSharpBehavior mBehavior;
        private UISprite mDonateItemBg;
        protected UISprite mTypeIconSprite; //物品的图标

        protected UISprite mCostIconSprite;
        protected UILabel mDonateItemTitle;

        protected BJLanguageTextPair mGuildAddExpTip;
        protected BJLanguageTextPair costText;

        private UILabel mDonateActive;
        private UILabel mDonateAddExpVal;
        private UILabel mDonateAddActiveVal;
        private UILabel mDonateAddAchieveVal;

        private BJLanguageTextPair mDonateWorthLab;
        private UILabel mDonateWorthValLab;

        protected UILabel mGuildDonateValueTip;
        protected UILabel mDonateCostTip; // 捐献耗损标签
        protected GameObject mDonateBtn; //捐献按钮
        protected UILabel mDonateBtnLab;
        /// <summary>
        /// Enabled and exhausted button labels. Both show the same text, and UpdateDonateBtnState
        /// toggles which one is visible.
        /// </summary>
        protected UILabel mDonateBtnUnLab;

        /// <summary>
        /// The owning panel, refreshed after each successful donation.
        /// </summary>
        protected GuildDonateController mDonateCtrl;
        protected GuildDonateInfo mGuildDonateInfo;
        public GuildDonateItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mDonateBtnLab = mBehavior.GetLabel("guild_donate_btn_label");
            mDonateBtnUnLab = mBehavior.GetLabel("guild_un_donate_btn_label");
            mDonateItemBg = mBehavior.GetSprite("guild_item_bg_obj");
            mDonateItemTitle = mBehavior.GetLabel(donate_title_name);

            mGuildDonateValueTip = mBehavior.GetLabel(donate_add_value_name);
            mDonateCostTip = mBehavior.GetLabel(donate_cost_value_name);

            mGuildAddExpTip = mBehavior.GetTextPair(donate_guild_addexp_name);
            mDonateWorthLab = mBehavior.GetTextPair("donate_worth");
            mDonateWorthValLab = mBehavior.GetLabel("donate_worth_val");

            mDonateActive = mBehavior.GetLabel("donate_active");
            mDonateAddExpVal = mBehavior.GetLabel("guild_exp_value_val");
            mDonateAddActiveVal = mBehavior.GetLabel("donate_active_val");
            mDonateAddAchieveVal = mBehavior.GetLabel("donate_val_lab_val");
            mTypeIconSprite = mBehavior.GetSprite(donate_type_name);

            mCostIconSprite = mBehavior.GetSprite(donate_cost_type_name);

            mDonateBtn = mBehavior.GetCtrl("guild_donate_btn");
            costText = mBehavior.GetTextPair("donate_cost_text");
            costText.Refresh();
            UIEventListener.Get(mDonateBtn).onClick = OnClickDonate;
        }

        public static GuildDonateItemController Create(GameObject parent, GameObject preItem, GuildDonateController donateCtrl, GuildDonateInfo info)
        {
            // The controller is taken from preItem, the row object the panel passes in.
            GuildDonateItemController itemCtrl = BaseBehavior.GetControllerObj<GuildDonateItemController>(preItem);

            itemCtrl.Init(donateCtrl, info);
            return itemCtrl;
        }

        public GuildDonateInfo GetInfo()
        {
            return mGuildDonateInfo;
        }

        protected void Init(GuildDonateController donateCtrl, GuildDonateInfo info)
        {
            mDonateCtrl = donateCtrl;
            mGuildDonateInfo = info;
            // Refresh reads mGuildDonateInfo, so it runs only after both fields are stored.
            Refresh();
        }

        protected void Refresh()
        {
            mDonateBtnLab.text = LanguageManager.GetInstance().GetText("guild_donate_btn_label");
            mDonateBtnUnLab.text = mDonateBtnLab.text;
            mDonateWorthLab.key = "guild_weath_label";
            mDonateWorthLab.Refresh(string.Empty);

            // Keys and sprite names are built from the donate id: id 2 reads the title key
            // "guild_donate_item_2" and the background sprite "donate_bg_2".
            mDonateItemTitle.text = LanguageManager.GetInstance().GetText(guild_donate_item_prefix + mGuildDonateInfo.GetDonateId());
            mDonateItemBg.spriteName = donate_bg_name + mGuildDonateInfo.GetDonateId().ToString();
            // The item icon and the cost icon both use the cost type as their sprite name.
            mTypeIconSprite.spriteName =
                mGuildDonateInfo.GetDonateConfig().GetCostType().ToString();
            mGuildAddExpTip.Refresh();
            mGuildDonateValueTip.text = LanguageManager.GetInstance().GetText("knapsack_item_1003");
            mDonateCostTip.text = mGuildDonateInfo.GetDonateConfig().GetCostNum().ToString();
            mCostIconSprite.spriteName = mGuildDonateInfo.GetDonateConfig().GetCostType().ToString();
            mDonateActive.text = LanguageManager.GetInstance().GetText("guild_donate_active_lab");
            mDonateAddExpVal.text = mGuildDonateInfo.GetDonateConfig().GetAddGuildWeath().ToString();
            // The worth value repeats the guild wealth gain shown in mDonateAddExpVal.
            mDonateWorthValLab.text = mDonateAddExpVal.text;
            mDonateAddActiveVal.text = mGuildDonateInfo.GetDonateConfig().GetTreasureScore().ToString();
            mDonateAddAchieveVal.text = mGuildDonateInfo.GetDonateConfig().GetGuildDonateValue().ToString();
        }

        public void UpdateDonateBtnState()
        {
            // Reads the count from GuildManager rather than from this row's info, so every row
            // reflects the same shared count.
            if (GuildManager.GetInstance().GetDonateCount() <= 0)
            {
                mDonateBtn.GetComponent<UISprite>().spriteName = "btn_gray";
                mDonateBtnLab.gameObject.SetActive(false);
                mDonateBtnUnLab.gameObject.SetActive(true);
            }
            else
            {
                mDonateBtn.GetComponent<UISprite>().spriteName = "btn_huang_1";
                mDonateBtnLab.gameObject.SetActive(true);
                mDonateBtnUnLab.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 点击捐献时判断本地数据看捐献物品数量够不够
        /// </summary>
        public void OnClickDonate(GameObject obj)
        {
            // Two local checks come before the request: first the shared donation count, then
            // whether the knapsack holds at least the cost amount of the cost item.
            if (GuildManager.GetInstance().GetDonateCount() <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guid_donate_money_no_enought"), true);
                return;
            }
            int donateType = mGuildDonateInfo.GetDonateConfig().GetCost().GetItemType();

            if (mGuildDonateInfo.GetDonateConfig().GetCostNum() > KnapsackManager.GetInstance().GetItemNum(donateType))
            {
                // The tip key includes the item type; type 5 reads
                // "knapsack_item_5_not_enough_tip".
                string tip = string.Format("knapsack_item_{0}_not_enough_tip", donateType);
                WeakTipController.Create(LanguageManager.GetInstance().GetText(tip), true);
                return;
            }
            OnYesCallBack();
        }

        private void OnYesCallBack()
        {
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GUILD_DONATE, OnDonateSuccess, OnDonateFail);
            NetCommand netCommand = command.GetCommand();
            // The donation is identified by the config's donate id.
            netCommand.AddField("devoteId", mGuildDonateInfo.GetDonateId());
            command.SendCommand();
        }

        protected void OnDonateSuccess(JsonValue data)
        {
            // GuildManager is updated before the panel refresh. RefreshDonateUIPanel then reads
            // the reduced count and the activity taken from the response's "treasureScore".
            RewardManager.GetInstance().ProcessCurrency(data, true, false);
            GuildManager.GetInstance().HanlderDonate(mGuildDonateInfo, true);
            GuildManager.GetInstance().ReduceDonateCount();
            GuildManager.GetInstance().SetGuildActive(data.Get("treasureScore").GetInt());
            mDonateCtrl.RefreshDonateUIPanel();
            mDonateCtrl.RefreshGuildCoin();
        }

        protected void OnDonateFail(JsonValue data)
        {
            // Only this one status code produces a tip; other failures show nothing.
            if (data.Get("sc").GetInt() == 3063)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Guild_Donat_Max_Person"), true);

            }
        }
    }
}
