/*
 * Drives one row of the build-selection list. Create clones a row prefab under a list, and Init
 * binds it to a shop build: the build first judges its state, the row fills its shared texts, and
 * then its buttons and labels switch to match that state. The row's object name is overwritten
 * with a state weight plus a level, which groups rows by state. Clicking the icon opens a
 * description tip at the detail site. Clicking the build button checks every cost item against the
 * knapsack, then hands the build a callback that closes the parent panel.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Base
{
    public class BuildItemController
    {
        /// <summary>
        /// Name weights per state. With a level added, names fall in the 1000s for buildable rows,
        /// the 2000s for level-locked, the 2500s for VIP-locked and the 3000s for fully built rows;
        /// for example, level-locked at next level 12 gives "2012".
        /// </summary>
        public const int NORMAL_BUILD_WEIGHT = 1000;
        public const int LOCK_BUILD_WEIGHT = 2000;
        public const int BUILDED_WEIGHT = 3000;
        public const int VIPLIMIT_WEIGHT = 2500;

        public GameObject itemBgObj;
        public UISprite icon;      
        public UILabel name;
        public UISprite costIcon;
        public UILabel costVal;
        public UILabel buildDesc;
        public UILabel normalbtnlab;    
        public UILabel lockbtnlab;
        public GameObject lockBtn;
        public GameObject normalbtn;
        public GameObject limitObj;
        public UILabel limitPR;
        public UILabel limitType;
        public UILabel limitVal;
        public UILabel buildNumVal;
        public GameObject iconObj;
        public GameObject itemOffest;
        public UILabel buildedlab;
        public GameObject costObj;
        public GameObject detailSite;

        protected UnitConfig mConfig = null;
        protected BaseShopBuild mBuild = null;
        protected LSharpBehavior mBehavior = null;

        protected SelBulidPlaneController mParentController = null;
        protected BuildShopDetailController mDetailController = null;
        /// <summary>
        /// Holds a single text pair, filled in InitModel and refreshed right after it in the
        /// constructor.
        /// </summary>
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[1] ;

        public BuildItemController() {}
        //Constructor
        public BuildItemController(LSharpBehavior behavior) 
        {
            mBehavior = behavior;    
            InitModel();
            BJUtility.RefreshTextPair(texts);
        }

        private void InitModel()
        {

            itemBgObj = mBehavior.GetCtrl("build_item_bg_obj");
            icon = mBehavior.GetSprite("build_item_icon_sprite");
            name = mBehavior.GetLabel("build_item_name_label");
            texts[0] = mBehavior.GetTextPair("build_item_builded_obj");   
            limitObj = mBehavior.GetCtrl("build_LvObj");
            limitPR = mBehavior.GetLabel("build_limit_PR");
            limitType = mBehavior.GetLabel("build_item_limitLv");
            limitVal = mBehavior.GetLabel("build_item_lv_limit_label");
            itemOffest = mBehavior.GetCtrl("build_item_offest");
            normalbtnlab = mBehavior.GetLabel("normal_btn_lab");
            lockBtn = mBehavior.GetCtrl("lock_btn");
            normalbtn = mBehavior.GetCtrl("normal_btn");
            lockbtnlab = mBehavior.GetLabel("lock_btn_lab");
            buildNumVal = mBehavior.GetLabel("build_item_unlock_label");
            costVal = mBehavior.GetLabel("bulid_coin_val_label");
            costIcon = mBehavior.GetSprite("bulid_coin_icon_sprite");
            buildDesc = mBehavior.GetLabel("build_desc_lab");
            buildedlab = mBehavior.GetLabel("build_item_builded_obj");
            costObj = mBehavior.GetCtrl("bulid_cost");
            iconObj = mBehavior.GetCtrl("build_item_icon_bg_sprite");
            detailSite = mBehavior.GetCtrl("build_detail_Site");

            // Only the icon's click is wired here. The build button is wired in ShowNormalState,
            // so rows in other states get no build handler.
            UIEventListener.Get(iconObj).onClick = OnShowDetail;

        }

        /// <summary>
        /// Clones the prefab as a child of the list, activates the clone and returns the controller
        /// attached to it; Init must still be called.
        /// </summary>
        public static BuildItemController Create(GameObject itemObj, GameObject parent)
        {
            GameObject gb =  NGUITools.AddChild(parent, itemObj);
            gb.SetActive(true);

            BuildItemController ctrl = BaseBehavior.GetControllerObj<BuildItemController>(gb);
            return ctrl;
        }

        /// <summary>
        /// JudgeBuildState has to run before SwitchShowState, which reads the state it sets. The
        /// config is cached for the display helpers.
        /// </summary>
        public void Init(BaseShopBuild build)
        {
            mBuild = build;
            mConfig = mBuild.GetConfig();
            mBuild.JudgeBuildState();

            ShowBaseInfo();
            SwitchShowState();
        }

        /// <summary>
        /// Must be set before the build button is clicked, since ConfirmBuild binds the parent's
        /// OnClosePanel.
        /// </summary>
        public void SetParentContreoller(SelBulidPlaneController parent)
        {
            mParentController = parent;
        }

        protected void ShowBaseInfo()
        {
            icon.spriteName = mConfig.GetType();
            buildDesc.text = LanguageManager.GetInstance().GetText(mConfig.GetFunctionDesc());
            name.text =  LanguageManager.GetInstance().GetText(mConfig.GetName());
            buildNumVal.text = mBuild.GetNumDetail();
            normalbtnlab.text = mBuild.GetBtnName();
            lockbtnlab.text = mBuild.GetBtnName();
            ShowRewardInfo();
            buildedlab.text = mBuild.GetBuildedText();
            // Renamed to the config type, the same string used as the icon sprite name.
            itemOffest.gameObject.name = mConfig.GetType();
             
    
        }

        /// <summary>
        /// A state outside these four cases leaves the row as the prefab lays it out.
        /// </summary>
        protected void SwitchShowState()
        {
            switch(mBuild.GetBuildState())
            {
                case CanBuildState.normal:
                    ShowNormalState();
                    break;

                case CanBuildState.VIPLock:
                    ShowVIPLockState();
                    break;  

                case CanBuildState.lvLimit:
                    ShowLvLimitState();
                    break;

                case CanBuildState.builded:
                    ShowMaxBuildedState();
                    break;
            }    
        }

        protected void ShowNormalState()
        {
            mBehavior.gameObject.name = (NORMAL_BUILD_WEIGHT + mConfig.GetInitUnLockLevel()).ToString();
            // Hides the count label when there is no count text, rather than showing an empty one.
            if(mBuild.GetNumDetail() ==  string.Empty)
            {
                this.buildNumVal.gameObject.SetActive(false);
            }
            UIEventListener.Get(normalbtn.gameObject).onClick = ConfirmBuild;
        }

        /// <summary>
        /// Grays the icon, swaps the build button for the lock button and shows the required level;
        /// for example, "Lv 12" when the next unlock level is 12.
        /// </summary>
        protected void ShowLvLimitState()
        {
            mBehavior.gameObject.name = (LOCK_BUILD_WEIGHT + mBuild.GetNextUnlockLv()).ToString();
            NGUIUtility.SetAtlas(UnitManager.GetGrayAtlasName(), icon.transform, mConfig.GetType());
            lockBtn.SetActive(true);
            normalbtn.SetActive(false);
            limitObj.SetActive(true);
            limitPR.text = mBuild.GetLvLimitPR();
            limitType.text = "Lv";
            limitVal.text =  mBuild.GetNextUnlockLv().ToString();
            
        }

        /// <summary>
        /// Shows the built marker and hides the cost and both buttons, so a fully built row offers
        /// nothing to click for building.
        /// </summary>
        protected void ShowMaxBuildedState()
        {
            mBehavior.gameObject.name = (BUILDED_WEIGHT + mConfig.GetInitUnLockLevel()).ToString();
            this.buildedlab.gameObject.SetActive(true);
            this.costObj.SetActive(false);
            this.lockBtn.SetActive(false);
            this.normalbtn.SetActive(false);
        }

        /// <summary>
        /// Same layout as the level lock but with the next VIP level; for example, next VIP level 3
        /// shows "VIP 3" and names the row "2503".
        /// </summary>
        protected void ShowVIPLockState()
        {
            int unlockLv = UnitManager.GetInstance().GetNextUnlockVipLv(mConfig);
            mBehavior.gameObject.name = (VIPLIMIT_WEIGHT + unlockLv).ToString();
            NGUIUtility.SetAtlas(UnitManager.GetGrayAtlasName(), icon.transform, mConfig.GetType());
            lockBtn.SetActive(true);
            normalbtn.SetActive(false);
            limitObj.SetActive(true);
            limitPR.text = mBuild.GetVIPLimitPR();
            limitType.text = "VIP";
            limitVal.text = unlockLv.ToString();
        }

        /// <summary>
        /// Creates a new tip at the detail site on each click.
        /// </summary>
        private void OnShowDetail(GameObject go)
        {
            BuildShopDescTip tip = BuildShopDescTip.Create(detailSite);
            tip.Init(mConfig);
        }


        /// <summary>
        /// Does nothing when CheckCondition fails, since it has already shown the shortage tip.
        /// </summary>
        private void ConfirmBuild(GameObject go)
        {
            if(!CheckCondition())
            {
                return;
            }

            mBuild.ConfirmBuild(new SystemDelegate.VoidDelegate(mParentController.OnClosePanel));
            
        }

        /// <summary>
        /// Each cost item overwrites the same icon and value, so with several items only the last
        /// is shown, and with none the prefab values stay.
        /// </summary>
        protected void ShowRewardInfo()
        {
            List<KnapsackItem> costInfos = mConfig.GetCostInfo().GetCostItems();
            foreach( KnapsackItem rewardInfo in costInfos)
            {
                costIcon.spriteName = rewardInfo.GetItemType().ToString();
                costVal.text = rewardInfo.GetOffset().ToString();
            }            
        }

        protected void ShowGrayRewardInfo()
        {
            List<KnapsackItem> costInfos = mConfig.GetCostInfo().GetCostItems();
            foreach(KnapsackItem knapsackInfo in costInfos)
            {
                NGUIUtility.SetAtlas("knapsack_gray_atlas",costIcon.transform, knapsackInfo.GetItemType().ToString()); 
                costVal.text = knapsackInfo.GetOffset().ToString();
            }
   
        }

        /// <summary>
        /// Stops at the first item the knapsack lacks, shows a weak tip for that item type and
        /// returns false; an empty cost list returns true.
        /// </summary>
        public bool CheckCondition()
        {
            RewardInfo info = mConfig.GetCostInfo();
            List<KnapsackItem> list = info.GetCostItems();
            foreach(KnapsackItem knapsack in list)
            {
                if(!KnapsackManager.GetInstance().IsItemEnough(knapsack))
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip( GlobalConfig.GetKnapsackNotEnoughTip(knapsack.GetItemType(),true), true);
                    return false;
                }  
            }     
            return true;   
        }
    }
}
