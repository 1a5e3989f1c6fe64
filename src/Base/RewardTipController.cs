/*
 * Builds and fills the reward popup. Create instantiates the prefab, gets its controller and calls
 * Init. Init registers the panel as a top layer, builds one list slot per reward and plays the
 * reward sound. GetRewardList walks six reward groups from RewardInfo and builds a slot for each
 * entry from the itemObj template under listObj. Each slot gets its name colored by quality, and
 * equipment and eidolon slots also get their star label. Once every slot exists, the grid lays
 * them out.
 */
using UnityEngine;

namespace Base
{
    public class RewardTipController
    {        
        //UI
        private const string DEWARD_TIP_NAME = "RewardTipPanel";
        private UILabel mNameLabel;
        public BJLanguageTextPair titleText;
        public GameObject listObj;
        public GameObject itemObj;
        public TweenPosition tweenPos;
        public TweenAlpha tweenAlpha;

        /// <summary>
        /// Gives access to the prefab's controls; the constructor sets it before InitModel, because
        /// InitModel reads it.
        /// </summary>
        protected LSharpBehavior mBehavior;
        protected RewardInfo mRewardInfo;

        public RewardTipController(LSharpBehavior behavior)
            : base()
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            // The panel starts at alpha 0, so it stays hidden until its alpha is raised.
            mBehavior.GetComponent<UIPanel>().alpha = 0.0f;
            mNameLabel = mBehavior.GetLabel("b_e_title_congratulationsObtain_label");
            // The label's own name doubles as its language key.
            mNameLabel.text = LanguageManager.GetInstance().GetText("b_e_title_congratulationsObtain_label");
            listObj = mBehavior.GetCtrl("reward_list");
            itemObj = mBehavior.GetCtrl("reward_item");
            tweenPos = mBehavior.GetComponent<TweenPosition>();
            tweenAlpha = mBehavior.GetComponent<TweenAlpha>();
        }

        public void SetNameText(string nameKey)
        {
            // Replaces the congratulations title that InitModel set with the buy_success_tip_title
            // text.
            mNameLabel.text = LanguageManager.GetInstance().GetText("buy_success_tip_title");
        }

        //create
        public static GameObject Create(RewardInfo rewardInfo)
        {
            // Init runs on the controller of the new instance, so the returned object is already
            // populated.
            GameObject tipObj = AssetBundleLoad.Instance.CreateGameObject(DEWARD_TIP_NAME);
            RewardTipController tipController = BaseBehavior.GetControllerObj<RewardTipController>(tipObj);

            tipController.Init(rewardInfo);

            return tipObj;
        }

        public void Init(RewardInfo rewardInfo)
        {
            // Registering the top layer comes first, before any slots are built under this panel.
            UIManager.GetInstance().CreateTopLayer(mBehavior.transform);
            mRewardInfo = rewardInfo; 
            GetRewardList();
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/reward_show");
        }

        /// <summary>
        /// Knapsack items and ornament pieces are used as given, and fashion, ornament, equipment
        /// and eidolon rewards are turned into KnapsackItem first. Slots appear in group order, so
        /// all plain items come before fashion items, and so on.
        /// </summary>
        private void GetRewardList()
        {
            foreach(KnapsackItem item in mRewardInfo.GetItems())
            {
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
            }

            foreach (int fashionID in mRewardInfo.GetFashionItems())
            {
                // Fashion rewards arrive as bare IDs, so a KnapsackItem is built from each ID to
                // drive the slot.
                KnapsackItem item = KnapsackItem.Create(fashionID);
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
                // With null info, the count label is hidden and the star label is left as the
                // template had it.
                RefreshEquipInfo(null, addedItem);                    
            }

            foreach (HeroEquipmentInfo equipment in mRewardInfo.GetHeroEquipmentItems())
            {
                KnapsackItem item = KnapsackItem.Create(equipment.GetEquipmentId());
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
                // Only equipment passes real info here, so only these slots show stars among the
                // three RefreshEquipInfo callers.
                RefreshEquipInfo(equipment, addedItem);
            }

            foreach (int ornamentID in mRewardInfo.GetOrnamentItems())
            {
                KnapsackItem item = KnapsackItem.Create(ornamentID);
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
                RefreshEquipInfo(null, addedItem);
            }

            foreach (EidolonInfo eidolon in mRewardInfo.GetEidolonItems())
            {
                KnapsackItem item = KnapsackItem.Create(eidolon.GetEidolonID());
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
                RefreshEidolonInfo(eidolon, addedItem);
            }

            foreach (KnapsackItem item in mRewardInfo.GetOrnamentPieces())
            {
                GameObject addedItem = KnapsackItemController.Create(itemObj, listObj, item);
                RefreshItemColor(addedItem, item);
            }

            // Repositioning once, after all groups are added, lays out every slot in a single
            // pass.
            listObj.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Hides the slot's count label. Stars are shown only when info is non-null and the
        /// item_star child carries a UILabel, and the text comes from
        /// BJUtility.CreateQualityStarMini(info.GetStar()).
        /// </summary>
        private void RefreshEquipInfo(HeroEquipmentInfo info, GameObject go)
        {
            GameObject goStarIcon = go.transform.Find("item_star").gameObject;
            GameObject goStarNum = go.transform.Find("knapsack_item_num_lab").gameObject;

            if (goStarNum != null)
            {
                goStarNum.SetActive(false);
            }

            if (goStarIcon != null)
            {
                UILabel goEquipStarLabel = goStarIcon.GetComponent<UILabel>();
                
                if (goEquipStarLabel == null || info == null)
                {
                    return;
                }

                goEquipStarLabel.gameObject.SetActive(true);

                int star = info.GetStar();
                goEquipStarLabel.text = BJUtility.CreateQualityStarMini(star);
            }
        }

        /// <summary>
        /// Same steps as RefreshEquipInfo, with the star count taken from the eidolon.
        /// </summary>
        private void RefreshEidolonInfo(EidolonInfo info, GameObject go)
        {
            GameObject goStarNum = go.transform.Find("knapsack_item_num_lab").gameObject;
            if (goStarNum != null)
            {
                goStarNum.SetActive(false);
            }

            GameObject goStarIcon = go.transform.Find("item_star").gameObject;
            if (goStarIcon != null)
            {
                UILabel goEquipStarLabel = goStarIcon.GetComponent<UILabel>();

                if (goEquipStarLabel == null || info == null)
                {
                    return;
                }

                goEquipStarLabel.gameObject.SetActive(true);

                int star = info.GetStar();
                goEquipStarLabel.text = BJUtility.CreateQualityStarMini(star);
            }
        }

        private void RefreshItemColor(GameObject go, KnapsackItem item)
        {
            KnapsackItemController ctrl = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
            // The quality is looked up by item type. When there is no price config, quality stays
            // 0 and the name takes the color GlobalConfig gives for quality 0.
            ItemPriceConfig config = WarehouseManager.GetInstance().GetItemPriceConfig(item.GetItemType());

            int quality = 0;
            if (config != null)
            {
                quality = config.GetQuality();
            }

            Color nameColor = GlobalConfig.GetInstance().GetQualityColor(quality);
            ctrl.RefreshNameColor(nameColor);
        }

        
    }
}
