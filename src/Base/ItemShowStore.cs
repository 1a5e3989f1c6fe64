/*
 * Builds a store item card from a StoreItemInfo: the item icon, a price row with the store
 * discount applied, the buy count and, for equipment, a list of extra properties. The constructor
 * looks up all controls through InitStart, and Init then fills them from the store entry. For
 * equipment items, ShowStoreEquip writes a coloured title into the description and ShowPorp adds
 * one row per extra property.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
namespace Base
{
    public class ItemShowStore : ItemShowBaseController
    {
        private GameObject iconBg;
        private GameObject lineBg;
        private GameObject priceParent;
        private GameObject mPropSite;
        private GameObject mPreItem;
        /// <summary>
        /// InitStart runs here so every control field is set before Init reads it.
        /// </summary>
        public ItemShowStore(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        /// <summary>
        /// The prefab is created first, then the behavior is attached under this class name, and
        /// the controller is fetched from it, so Init only runs on a fully built card.
        /// </summary>
        public static ItemShowStore Create(StoreItemInfo storeInfo)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            BaseBehavior.Create(obj, "Base.ItemShowStore");
            ItemShowStore ctrl = BaseBehavior.GetControllerObj<ItemShowStore>(obj);
            ctrl.Init(storeInfo);
            return ctrl;
        }

        protected override void InitStart()
        {
            base.InitStart();
            iconBg = mBehavior.GetCtrl("guild_standitemiconbg_sprite");
            lineBg = mBehavior.GetCtrl("guild_standuidescbg2_sprite");
            priceParent = mBehavior.GetCtrl("guild_standcostcontent_go");
            mPropSite = mBehavior.GetCtrl("EquipmentTip_IntensifyList_Table");
            mPreItem = mBehavior.GetCtrl("EquipmentTip_IntensifyProp_Obj");
        }

        /// <summary>
        /// The icon background is hidden and the description cleared first, so an item that is not
        /// equipment ends up with an empty description.
        /// </summary>
        public override void Init(StoreItemInfo storeInfo)
        {
            mStoreInfo = storeInfo;
            mItemId = mStoreInfo.GetItemId();
            iconBg.SetActive(false);
            mDescAdd.text = string.Empty;
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mItemId, null);
            mItemHeadInfoController.SetIconAndColor(mItemId, null);
            // The discount comes from the store's current discount event and this entry's
            // currency, and is passed into the cost controller.
            int iDis = DisCountActivityFactory.CalculateDiscountVal(StoreManager.GetInstance().GetStoreDiscountEvent(), storeInfo.GetCurrency());
            mCostController = new GuildStandCostController(mBehavior, storeInfo.GetCurrencyType(), iDis);
            lineBg.SetActive(true);
            mDescAdd.gameObject.SetActive(true);
            priceParent.SetActive(true);
            ShowStoreEquip();
            // The count is wrapped in colour markup before it goes into the localized text, so a
            // count of 3 becomes "[c][ffffff]3[-][/c]".
            mBuyNums.text = GuildCommonFunc.GetTextFromKeyArgs("b_w_bot_num_label", "[c][ffffff]" + storeInfo.GetNum().ToString() + "[-][/c]");
        }

        private void ShowStoreEquip()
        {
            if (GuildCommonFunc.GetItemTypeFromId(mItemId) == ItemIdType.Equipment)
            {
                ShowEquipBasicProp();
                List<KeyValuePair<string, int>> additionProp = mStoreInfo.GetAdditonProp();
                int iEquipStar = HeroManager.GetInstance().GetEquipmentByType(mStoreInfo.GetItemId()).GetStar();
                StringBuilder addValue = new StringBuilder(string.Empty);
                addValue.Append(GuildCommonFunc.GetColorString(
                    GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\n", "D2C1A6",
                    true));

                mDescAdd.text = addValue.ToString();
                ShowPorp();

            }
        }

        /// <summary>
        /// Reads the equipment's extra-property list as a JSON array of ints. Each int is turned
        /// into its BattlePropEnum name, which is used as the key into the property map to get that
        /// property's value.
        /// </summary>
        private void ShowPorp()
        {
            HeroEquipmentConfig equipConfig = HeroManager.GetInstance().GetEquipmentByType(mItemId);
            List<KeyValuePair<string,string>> arrText = new List<KeyValuePair<string, string>>();
            var map = equipConfig.GetExtraProp().GetPropMap();
            JsonValue extraPropJs = JsonUtility.ToObjectFromJS( equipConfig.GetExtraPropJs().GetString());
            for (int m = 0; m < extraPropJs.GetLength(); m++)
            {
                var name = System.Enum.GetName(typeof(BattlePropEnum), extraPropJs.Get(m).GetInt());
                var pair = new KeyValuePair<string, string>(name, map[name]);
                arrText.Add(pair);
            }

            // Rows are created in the JSON array's order, and the grid is repositioned only after
            // all rows exist.
            foreach (var lev in arrText)
            {
                HeroIntensifyItemController.Create(mPreItem, mPropSite, lev.Key, lev.Value,string.Empty);
            }
            mPropSite.GetComponent<UIGrid>().Reposition();
        }
    }
}
