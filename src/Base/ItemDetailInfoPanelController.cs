/*
 * Builds and fills a panel that shows one knapsack item's icon, name, description and an
 * owned-count or level line. Create instantiates the prefab, can place it at a parent object's
 * world position, and then calls RefreshInfo. RefreshInfo picks a branch by item type range. One
 * range is looked up as an eidolon or, failing that, as a dragon. Another range reads hero
 * equipment, one single type and a medal range have their own handling, and every other type reads
 * its name and count from KnapsackManager. The exit button, wired in the constructor, ends the
 * panel's UIComponent.
 */
using UnityEngine;

namespace Base{
    public class ItemDetailInfoPanelController     {

        /// <summary>
        /// Prefab name passed to AssetBundleLoad by both Create overloads.
        /// </summary>
        public const string DEFAULT_PREFAB_NAME = "ItemDetailInfoPanel";

        public UILabel itemName_;
        public UILabel ownNumText_;
        public UILabel ownValueLabel_;
        public UILabel itemDesc_;
        public UnityEngine.GameObject exitBtn_;
        public UnityEngine.GameObject iconParent_;
        public UnityEngine.GameObject iconObj_;
        public UILabel stoneLabel_;

        /// <summary>
        /// UIComponent on the panel's own object; OnExitPanel ends it.
        /// </summary>
        protected UIComponent root_;
        protected LSharpBehavior behavior_;

        /// <summary>
        /// Fetches each widget by its name through the behavior, so the prefab must contain
        /// children with these names. The exit handler is bound here once per controller.
        /// </summary>
        public ItemDetailInfoPanelController(LSharpBehavior behavior){

            behavior_ = behavior;
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            itemName_ = behavior_.GetLabel("item_detail_info_name_label");
            ownNumText_ = behavior_.GetLabel("item_detail_info_have_num_label");
            ownValueLabel_ = behavior_.GetLabel("item_detail_info_num_value");
            itemDesc_ = behavior_.GetLabel("item_detail_info_desc_label");
            exitBtn_ = behavior_.GetCtrl("item_detail_info_exit_btn");
            iconParent_ = behavior_.GetCtrl("item_detail_info_icon_parent");
            iconObj_ = behavior_.GetCtrl("item_detail_info_icon");
            stoneLabel_ = behavior_.GetLabel("eidolon_stone_name_label");

            UIEventListener.Get(exitBtn_).onClick = OnExitPanel;
        }

        /// <summary>
        /// With a parent, the world position is copied from parentObj and then the prefab's
        /// original local z is put back, so only x and y follow the parent. With a null parent the
        /// object keeps the position it was spawned at.
        /// </summary>
        public static ItemDetailInfoPanelController Create(KnapsackItem item,UnityEngine.GameObject parentObj = null)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            if (parentObj != null){
                float oZ = obj.transform.localPosition.z;
                obj.transform.position = parentObj.transform.position;
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, oZ);
            }
            ItemDetailInfoPanelController itemDetailInfoPanelController = obj.GetControllerObj<ItemDetailInfoPanelController>();
            itemDetailInfoPanelController.RefreshInfo(item);
            return itemDetailInfoPanelController;
        }

        /// <summary>
        /// Positions the panel like the other overload, then adds localOffset to the local
        /// position. The offset is applied even when parentObj is null.
        /// </summary>
        public static ItemDetailInfoPanelController Create(KnapsackItem item, UnityEngine.GameObject parentObj,UnityEngine.Vector3 localOffset)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            if (parentObj != null)
            {
                float oZ = obj.transform.localPosition.z;
                obj.transform.position = parentObj.transform.position;
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y,oZ);
            }
            obj.transform.localPosition += localOffset;
            ItemDetailInfoPanelController itemDetailInfoPanelController = obj.GetControllerObj<ItemDetailInfoPanelController>();
            itemDetailInfoPanelController.RefreshInfo(item);
            return itemDetailInfoPanelController;
        }

        /// <summary>
        /// Creates a fresh icon under iconParent_ and hides the iconObj_ placeholder. itemName_
        /// always gets the same localized title; the item's own name goes to stoneLabel_ in the
        /// branches below.
        /// </summary>
        public void RefreshInfo(KnapsackItem item)
        {
            int itemType = item.GetItemType();

            GameObject tmpIconObj = KnapsackItemController.CreateOnlyIcon(iconParent_, item);
            iconObj_.SetActive(false);
            itemName_.text = LanguageManager.GetInstance().GetText ("guild_standitemName_label");


            //如果是神格碎片
            if (itemType >= 7001 && itemType <= 7999){
                // Converts the item type to an eidolon id, for example 7123 becomes 70123 (see
                // GetEidolonId).
                int id = GetEidolonId(itemType);
                ownNumText_.text = LanguageManager.GetInstance().GetText("item_detail_info_have_num_label");
                EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(id);
                string stoneLabelStr;
                // If an eidolon config exists, both the title and the formatted stone count come
                // from EidolonManager; otherwise the item is treated as a dragon.
                if (eidolonConfig != null)
                {
                    stoneLabelStr = LanguageManager.GetInstance().GetText(eidolonConfig.GetEidolonTitle());
                    ownValueLabel_.text =EidolonManager.GetInstance().GetEidolonStoneFomat(GetEidolonId(itemType), false);
                }else
                {
                    // Inserts a "0" after the first two digits and parses the result, for example
                    // 7123 gives "71023" and so dragon id 71023.
                    int dragonid = int.Parse(itemType.ToString().Insert(2, "0"));
                    stoneLabelStr = LanguageManager.GetInstance().GetText("dragon_"+dragonid+"_name");
                    DragonItemBLL dragonItemBLL = new DragonItemBLL();
                    dragonItemBLL.RefreshData(dragonid);
                    // Shows owned versus needed, for example "12/30". When the needed advance cost
                    // is 0 or less, the second part reads "Max".
                    ownValueLabel_.text = dragonItemBLL.OwnStoneNum() + "/" + (dragonItemBLL.GetAdvNeedCostNum() > 0 ? dragonItemBLL.GetAdvNeedCostNum().ToString() : "Max");
                }
                // The final label is the eidolon or dragon title followed by the localized suffix
                // text.
                stoneLabel_.text = stoneLabelStr + LanguageManager.GetInstance().GetText("eidolon_stone_name_label");
            }
            //如果是装备
            else if (itemType>=800001 && itemType<=809999){
                ownNumText_.text = LanguageManager.GetInstance().GetText("item_detail_info_lv_limit");

                // When no equipment config is found, ownValueLabel_ and stoneLabel_ keep whatever
                // text they already had.
                if (HeroManager.GetInstance().GetEquipmentByType(itemType) != null)
                {
                    HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(itemType);
                    ownValueLabel_.text = config.GetLevelLimit().ToString();
                    stoneLabel_.text = LanguageManager.GetInstance().GetText(config.GetName());
                }
            }
            // 智慧
            else if (itemType == 100003)
            {
                // For this single type only the name is set, and the count caption is hidden.
                stoneLabel_.text = KnapsackManager.GetInstance().GetItemName(itemType);
                ownNumText_.gameObject.SetActive(false);
            }
            //如果是勋章
            else if (itemType>=870000 && itemType<=879999)
            {
                ownNumText_.text = LanguageManager.GetInstance().GetText("item_detail_info_have_num_label");
                stoneLabel_.text =KnapsackManager.GetInstance().GetItemName(itemType);
                int medalNum = MedalManager.GetInstance().GetMedalNumById(itemType);
                ownValueLabel_.text = medalNum.ToString();

            }
            //如果是其他类型
            else{
                ownNumText_.text = LanguageManager.GetInstance().GetText("item_detail_info_have_num_label");
                stoneLabel_.text =KnapsackManager.GetInstance().GetItemName(itemType);
                int ownNum = KnapsackManager.GetInstance().GetItemNum(itemType);
                ownValueLabel_.text = ownNum.ToString();

            }
          

            //取物品描述
            if (itemType>=800001 && itemType<=809999){
                itemDesc_.text = KnapsackManager.GetInstance().GetItemDesc(itemType);
                tmpIconObj.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
            }else{
                itemDesc_.text = KnapsackManager.GetInstance().GetItemDesc(itemType);
            }
            // Coloring runs last, after stoneLabel_ has received its text in every branch.
            WarehouseManager.GetInstance().RefreshItemNameLabColor(stoneLabel_, item.GetItemType());
        }


        /// <summary>
        /// Multiplies everything above the last three digits by 10 and keeps those three digits.
        /// For example, 7123 gives low 123, then 7000 * 10 = 70000, and finally 70123.
        /// </summary>
        private int GetEidolonId(int stoneId)
        {
            int lowDigits = stoneId % 1000;
            stoneId = stoneId - lowDigits;
            stoneId = stoneId * 10;
            return (stoneId + lowDigits);
        }

        /// <summary>
        /// Click handler for exitBtn_; ending root_ closes this panel.
        /// </summary>
        private void OnExitPanel(GameObject go){
            root_.End();
        }
    }
}
