/*
 * Fills the header of an item tip for either a hero equipment piece or a medal. Create
 * instantiates the sample prefab and returns its controller. Init picks the branch by whether
 * HeroManager knows the id as hero equipment, then loads a HeroEquipTipBLL and sets the name, name
 * colour, wearer name, top-background layout and star display. Both branches supply a price config
 * and a step for the common tail: the quality selects a localized quality name, and the step is
 * appended to the name.
 */
using UnityEngine;

namespace Base
{
    public class HeroEquipSample: HeroEquipmentItemBaseController
    {
        /// <summary>
        /// Asset name of the prefab that Create instantiates.
        /// </summary>
        public const string EQUIP_SAMPLE = "EquipSample";

        /** 装备显示BLL*/
        private HeroEquipTipBLL mEquipTipBLL;
        /** 装备信息*/
        private HeroEquipmentInfo mEquipInfo;
        /// <summary>
        /// Set only in the medal branch of Init.
        /// </summary>
        private MedalInfo medalInfo;
        private LSharpBehavior mBehavior;
        private UILabel mEquipName;
        //装备对应的英雄（无英雄则是背包物品）
        private UILabel mEquipRoleName;
        /** 套装等级 */
        private UILabel mSuitStepLab;

        /// <summary>
        /// 强化等级文本
        /// </summary>
        private UILabel mEquipmentEnchantLvVal;
        /// <summary>
        /// 顶部背景
        /// </summary>
        private GameObject mEquipmentTipTopBaseBgSprite;
        /// <summary>
        /// 强化等级obj
        /// </summary>
        private GameObject mEquipmentEnchantObj;
        /// <summary>
        /// 奖章星星
        /// </summary>
        private GameObject mMedalStars;
        private string mEquipId;


        public HeroEquipSample(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        public void InitModel()
        {
            mEquipmentEnchantObj = mBehavior.GetCtrl("EquipmentEnchantObj");
            mMedalStars = mBehavior.GetCtrl("MedalTip_Stars");
            mEquipmentEnchantLvVal = mBehavior.GetLabel("EquipmentEnchantLvVal");
            mEquipmentTipTopBaseBgSprite = mBehavior.GetCtrl("EquipmentTip_TopBaseBg_Sprite");
            mSuitStepLab = mBehavior.GetLabel("EquipmentTip_suit_step_val_lab");
            // iconMountChildWidget and starLabel are inherited fields, assigned here before Init
            // calls the inherited ShowInfo or ShowMedalInfo.
            iconMountChildWidget = mBehavior.GetSprite("EquipmentTip_Icon_Sprite");
            starLabel = mBehavior.GetLabel("EquipmentTip_NeedLvNum_Label");
            mEquipName = mBehavior.GetLabel("EquipmentTip_Name_Label");
            mEquipRoleName = mBehavior.GetLabel("EquipmentTip_Dress_Name");
        }

        public static HeroEquipSample Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_SAMPLE);
            NGUIUtility.SetParent(obj, parent);
            HeroEquipSample equipSample = BaseBehavior.GetControllerObj<HeroEquipSample>(obj);

            return equipSample;
        }

        public void Init(string equipId)
        {
            mEquipId = equipId;
            ItemPriceConfig priceConfig=null;
            int step = 0;
            // Equipment branch: the top background is moved and scaled to 0.92, the enchant level
            // is shown and the medal stars are hidden.
            if (HeroManager.GetInstance().GetHeroInfoById(equipId) != null)
            {

                mEquipmentTipTopBaseBgSprite.transform.localPosition = new Vector3(-538, -14, 0);
                mEquipmentTipTopBaseBgSprite.transform.localScale = new Vector3(0.92f, 0.92f, 1);
                mEquipTipBLL = new HeroEquipTipBLL();
                mEquipTipBLL.RefreshData(equipId); 
                ShowInfo(equipId, null); 
                mEquipInfo = mEquipTipBLL.GetEquipInfo();
                mEquipName.text = LanguageManager.GetInstance().GetText(mEquipTipBLL.GetName());
                WarehouseManager.GetInstance().RefreshItemNameLabColor(mEquipName, mEquipInfo.GetEquipmentId());
                mEquipRoleName.text = mEquipTipBLL.GetDressName();
                priceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(mEquipInfo.GetEquipmentId());
                // For equipment, the step appended to the name is the equip step; in the medal
                // branch it is the medal level.
                step = mEquipInfo.GetStep();
                mEquipmentEnchantObj.SetActive(true);
                mMedalStars.SetActive(false);
                mEquipmentEnchantLvVal.text = string.Format(LanguageManager.GetInstance().GetText("fashion_Main_lv_Label"), mEquipInfo.GetEnchantLv()); ;
                starLabel.text = string.Empty;
                // There are always six slots, with one token for each star the piece has and
                // another token for the rest. With 4 stars the label holds four of the first token
                // followed by two of the second.
                for (int i = 0; i < 6; i++)
                {
                    if (i < mEquipInfo.GetStar())
                    {
                        starLabel.text += "tmx|";
                    }
                    else
                    {
                        starLabel.text += "kxx|";
                    }
                }
            }
            else
            {
                // Medal branch: the enchant row is hidden, and the background takes a different
                // offset at unit scale. Stars are shown by toggling the first child of each star
                // child.
                mEquipmentEnchantObj.SetActive(false);
                mEquipmentTipTopBaseBgSprite.transform.localPosition = new Vector3(-538, -42, 0);
                mEquipmentTipTopBaseBgSprite.transform.localScale = Vector3.one;
                mEquipTipBLL = new HeroEquipTipBLL();
                mEquipTipBLL.RefreshData(equipId);
                ShowMedalInfo(equipId);
                medalInfo = mEquipTipBLL.GetMedalInfo();
                mEquipName.text = LanguageManager.GetInstance().GetText(mEquipTipBLL.GetName());
                priceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(medalInfo.GetMedalId());
                WarehouseManager.GetInstance().RefreshItemNameLabColor(mEquipName, medalInfo.GetMedalId());
                step = medalInfo.GetLevel();
                mEquipRoleName.text = mEquipTipBLL.GetDressName();
                mMedalStars.SetActive(true);
                for (int i = 0; i < mMedalStars.transform.childCount; i++)
                {
                    mMedalStars.transform.GetChild(i).GetChild(0).gameObject.SetActive(i < medalInfo.GetStar());
                }
            }
            // Both branches set priceConfig, so the quality can be read here; e.g. quality 3 looks
            // up the key "fashion_quality_name_3".
            int quality = priceConfig.GetQuality();
            mSuitStepLab.text = LanguageManager.GetInstance().GetText("fashion_quality_name_" + quality);
            // The step is appended after localization and colouring, e.g. step 5 turns the name
            // into "<name> +5".
            mEquipName.text += " +" + step ;
        }

        public void OnUnDress()
        {
            // Looks the label up by name on each call and hides it.
            mBehavior.GetCtrl("EquipmentTip_AlreadyDress_Label").SetActive(false);
        }

        public void OnDestroy()
        {
        }
    }
}
