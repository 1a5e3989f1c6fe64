//装备界面
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Shows and drives the strengthening panel for one owned item, which is either a hero
    /// equipment item or a medal, chosen on each call by whether HeroManager has an entry for the
    /// id. RefreshIntensifyView is the entry point: it stores the id, switches layout, rebuilds the
    /// summed property list, makes a fresh EquipIntensifyController and fills the level, property
    /// and cost labels from it. Button handlers check limits through that controller and send
    /// socket commands, and the response handlers update the managers, broadcast change events and
    /// call RefreshIntensifyView again. For medals, the selected advance materials live in
    /// MedalManager, and the five material slots, the experience slider and the coin cost all read
    /// that shared list. The listener registered in the constructor has to be removed through
    /// OnDestroy.
    /// </summary>
    public class EquipIntensifyView
    {

		#region 数据模型
		/// <summary>
		/// Asset name that Create loads to build the panel object.
		/// </summary>
		public const string EQUIPINETNSIFY_VIEW_PATH = "EquipIntensify_Detail_Obj";
		/// <summary>
		/// NGUI color codes used with GetColorStr; a cost is shown in WIHITE when it can be paid
		/// and in RED when it cannot.
		/// </summary>
		private const string WIHITE = "FFFFFFFF";
		private const string RED = "FD7867FF";
		private UILabel mCurIntensifyLv;
		private UILabel mNextIntensifyLv;
        private UILabel mEquipTrainTitleLabel;
        /// <summary>
        /// Name of the single property that an equipment step changes; RefreshMedalProp hides it
        /// for the medal layout.
        /// </summary>
        private UILabel mPropPR;
        private UILabel mCurPropVal;
		private UILabel mNextPropVal;
        /// <summary>
        /// Source of every control lookup in InitModel; it is supplied through the constructor.
        /// </summary>
        private LSharpBehavior mBehavior;
		/// <summary>
		/// Replaced by a new instance on each RefreshIntensifyView, so the click handlers read it
		/// and expect at least one refresh to have run first.
		/// </summary>
		private EquipIntensifyController mIntensifyCtrl;
		
		public GameObject curEquipContain;         //当前装备属性
		public GameObject nextEquipContain;        //强化后装备属性
		public GameObject doIntensifyBtn;          //强化按钮
        public GameObject doOneKeyIntesifyBtn;     //一键强化按钮
        public GameObject propItemObj;			   //图标实例化的对象
		public UISprite costIcon;                  //强化所需材料
		public GameObject intensifySign;           //强化标识
		public UILabel costVal;                    //强化所需钱数
        public GameObject NoEquipSign;              //未穿装备时界面
		public GameObject effectSite;			   //强化播放特效
		public GameObject doUpgradeSite;		   //进阶界面
		/// <summary>
		/// Most recent effect instance; when it is non-null, effectSite already holds children that
		/// PlayEffect purges before adding a new one.
		/// </summary>
		private GameObject mEffectObj;             //强化效果
		/// <summary>
		/// Grid of item costs built by RefreshCostMatInfo; coin entries are left out of it.
		/// </summary>
		private GameObject	costGrid;
		private GameObject mCostItem;

        // 勋章进阶材料
		private GameObject mMedalPropItem;//属性预制体
		private GameObject mMedalPropGrid;//原属性grid
        private GameObject mCostSite;
        private UITable mMedalMaterialCost;//材料表
		private GameObject mMedalMaterialNestPrefab;
        private GameObject mMedalIntensifyExpSlider;//进阶经验条
        private UILabel sliderValue;//经验值标签
        private GameObject mAutoAddBtn;//自动添加按钮
        private UILabel mAutoAddBtnLabel;//自动添加按钮标签
		/// <summary>
		/// The five material slots created by CreateNest; InitMedalMaterial fills them by index
		/// from MedalManager's advance material list.
		/// </summary>
		private List<MedalMaterialNestItem> nestItems = new List<MedalMaterialNestItem>();
        //多语言列表
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[5];

        /// <summary>
        /// Id of the item on display, set by RefreshIntensifyView; lookups try HeroManager first
        /// and fall back to MedalManager.
        /// </summary>
        private string mEquipId;

        private GameObject changeEquipBtn;
        private UILabel changeEquipLabel;
        private GameObject downEquipBtn;
        private UILabel downEquipLabel;

        /// <summary>
        /// Cost area that ShowEquipObj and ShowMedalObj move between two fixed positions.
        /// </summary>
        private GameObject objBottom;
        private GameObject mEquipmentBox;
        private GameObject mMedalBox;

        private UILabel Exp;

        private UILabel mCommonLevel1;
        private UILabel mCommonName;

        private GameObject mPropItem;
        private GameObject mPropGrid;

        private KnapsackIconView mIconView;

        /// <summary>
        /// True while the single-value equipment labels are visible. RefreshMedalProp hides them
        /// and clears it, and ShowEquipObj shows them and sets it, so each switch between layouts
        /// toggles them once.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// Coin cost last computed by RefreshCoinCostInfo; OnAdvanceMedal compares it with the coin
        /// count, so it is only current after the most recent material change has been recomputed.
        /// </summary>
        private float mMedalCostCoinVal;

        /// <summary>
        /// Index 0 holds the role's advance level and index 1 its pithy level, captured by
        /// GetMasterValue before a request and passed to ShowLevelUpMaster after the response.
        /// </summary>
        int[] mMaster = new int[2];

        /// <summary>
        /// Role data captured by GetOldInfo before a request; the response handlers broadcast its
        /// battle props as the "before" values next to the new ones.
        /// </summary>
        HeroInfo mOldHeroInfo;
        EidolonInfo mOldEidolonInfo;
		#endregion
    	#region 流程控制
		/// <summary>
		/// InitModel has to run before ListenerEvent, because the click handlers are attached to
		/// the controls that InitModel resolves.
		/// </summary>
		public EquipIntensifyView(LSharpBehavior behavior)
        {
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
            EventNotificationCenter.GetInstance().AddListener("advance_medal_init_material", InitMedalMaterial);
		}
		
		/// <summary>
		/// Instantiates the prefab under parent with an identity transform, then returns the view
		/// object attached to the prefab's LSharpBehavior instead of constructing one here.
		/// </summary>
		public static EquipIntensifyView Create(GameObject parent)
        {
            GameObject viewObj = AssetBundleLoad.Instance.CreateGameObject(EQUIPINETNSIFY_VIEW_PATH);//"EquipIntensify_Detail_Obj"
            NGUIUtility.SetParentToIdentity(viewObj, parent);
			EquipIntensifyView ctrl = LSharpBehavior.GetControllerObj<EquipIntensifyView>(viewObj);

            return ctrl;
        }

		/// <summary>
		/// Resolves every control by its name in the prefab and sets the localized text on the
		/// static labels once.
		/// </summary>
		private void InitModel()
        {
			
			mIconView = mBehavior.GetCtrl("IconBox").GetComponent<KnapsackIconView>();
			mPropGrid = mBehavior.GetCtrl("common_prop_grid");
			mPropItem = mBehavior.GetCtrl("prop_item_obj"); ;
			mCommonLevel1 = mBehavior.GetLabel("CommonLevel1");
			mCommonName = mBehavior.GetLabel("CommonName");
            mEquipTrainTitleLabel = mBehavior.GetLabel("EquipTrain_Title_Label");
			//=====勋章进阶专用=====
			mMedalPropItem = mBehavior.GetCtrl("MedalPropItem");	
			mMedalPropGrid = mBehavior.GetCtrl("MedalPropGrid");			
			//-------
			curEquipContain = mBehavior.GetCtrl("EquipIntensify_CurEquip_Obj");
			nextEquipContain = mBehavior.GetCtrl("EquipIntensify_NextEquip_Obj");
			//装备界面以及勋章界面
			mEquipmentBox = mBehavior.GetCtrl("Equipmetn_box");
			mMedalBox = mBehavior.GetCtrl("Medal_box");			
            doIntensifyBtn = mBehavior.GetCtrl("EquipIntensify_DoIntensify_Btn");
            doOneKeyIntesifyBtn = mBehavior.GetCtrl("EquipIntensify_DoOnKeyIntensify_Btn");
            costIcon = mBehavior.GetSprite("EquipIntensify_CostIcon_Sprite");
            costVal = mBehavior.GetLabel("EquipIntensify_CostVal_Label");
            mCurIntensifyLv = mBehavior.GetLabel("EquipIntensify_Cur_Step");
            mNextIntensifyLv = mBehavior.GetLabel("EquipIntensify_Next_Step");
			mPropPR = mBehavior.GetLabel("EquipInteneify_propPR");
            mCurPropVal = mBehavior.GetLabel("EquipIntensify_Cur_Prop");
            mNextPropVal = mBehavior.GetLabel("EquipIntensify_Next_Prop");
			costGrid = mBehavior.GetCtrl("EquipIntensify_cost_grid");
			mCostItem = mBehavior.GetCtrl("Cost_Info_Item");
			doUpgradeSite = mBehavior.GetCtrl("EquipIntensify_DoUpgrade_Btn");
            mCostSite = mBehavior.GetCtrl("material_Cost_bg");
			//----勋章专用---
			mMedalMaterialCost = mBehavior.GetTabel("Medal_material_cost");
			mMedalMaterialNestPrefab = mBehavior.GetCtrl("medal_material_cost_item");
            mMedalIntensifyExpSlider = mBehavior.GetCtrl("Madal_intensify_exp_slider");
            mAutoAddBtn = mBehavior.GetCtrl("EquipIntensify_AutoAdd_Btn");
            mAutoAddBtnLabel = mBehavior.GetLabel("EquipIntensify_AutoAdd_Label");
            sliderValue = mBehavior.GetLabel("slider_value");
            //--------------
			//经验值
			objBottom = mBehavior.GetCtrl("EquipIntensify_cost_obj");
			Exp = mBehavior.GetLabel("Exp");
			Exp.text = LanguageManager.GetInstance().GetText("player_exp_label_text");
			
			//更换装备和卸下装备
			changeEquipBtn = mBehavior.GetCtrl("EquipIntensify_Change_Btn");
			changeEquipLabel = mBehavior.GetLabel("EquipIntensify_Change_Label");
			changeEquipLabel.text = LanguageManager.GetInstance().GetText("EquipmentTip_desss_btn_lab");

			downEquipBtn = mBehavior.GetCtrl("EquipIntensify_Down_Btn");
			downEquipLabel = mBehavior.GetLabel("EquipIntensify_Down_Label");
			downEquipLabel.text = LanguageManager.GetInstance().GetText("EquipmentTip_getoff_btn_lab");
		}	
		
	    /// <summary>
	    /// Assigns onClick instead of adding to it, so running this again replaces the handlers and
	    /// does not duplicate them.
	    /// </summary>
	    private void ListenerEvent()
        {
            UIEventListener.Get(doIntensifyBtn).onClick = OnIntensify;
            UIEventListener.Get(doOneKeyIntesifyBtn).onClick = OnOneKeyIntensify;
			UIEventListener.Get (doUpgradeSite).onClick = OnUpgrade;
            UIEventListener.Get(mAutoAddBtn).onClick = OnAutoAdd;
			UIEventListener.Get(changeEquipBtn).onClick = ChangeEquip;
			UIEventListener.Get(downEquipBtn).onClick = DownEquip;
        }
		
		/// <summary>
		/// Finds the owning role through whichever manager knows the id, then takes the item off
		/// with an empty completion callback.
		/// </summary>
		private void DownEquip(GameObject go)
		{
			HeroEquipmentPutOffAction mAction = new HeroEquipmentPutOffAction();
			int heroId = -1;
			if(HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null)
			{
				 heroId = HeroManager.GetInstance().FindRoleByEquip(mEquipId);
			}
			else				
			{
				 heroId = MedalManager.GetInstance().FindRoleByEquip(mEquipId);
			}
			mAction.InitGetOffAction(mEquipId, heroId, ()=>{});
			// The flag is true when the id is not hero equipment, which means the medal path.
			mAction.GetOffEquipment(HeroManager.GetInstance().GetHeroInfoById(mEquipId)==null);
		}

		/// <summary>
		/// Builds one merged property map and adds one grid item per key. Equipment combines the
		/// step base props, the fusion extra props for its star and the enchant props for its
		/// category and enchant level. Medals combine level props and star props. If neither
		/// manager knows the id, nothing is added but the grid is still repositioned. The caller
		/// must purge the grid first, because this method only appends.
		/// </summary>
		public void ShowProps()
		{
			if (HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null) 
			{
				HeroEquipmentInfo tHeroEquipmentInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
				Dictionary<string, string> propMap = new Dictionary<string, string>();
				//基础属性
				HeroEquipmentStepConfig tHeroEquipmentStepConfig = tHeroEquipmentInfo.GetEquipmentStepConfig();
				propMap = AddProp(propMap,tHeroEquipmentStepConfig.GetBasePropInfo().GetPropMap());
				//额外属性
				HeroEquipFusionConfig tFusionConfig = HeroManager.GetInstance().GetFusionConfig(tHeroEquipmentInfo.GetEquipmentId(), tHeroEquipmentInfo.GetStar());
                propMap = AddProp(propMap,tFusionConfig.GetExtraProp().GetPropMap());
				//附魔属性
				EquipmentEnchantConfig tEquipmentEnchantConfig = HeroManager.GetInstance().GetEquipEnchantConfig(tHeroEquipmentInfo.GetEquipmentCategroyInt(), tHeroEquipmentInfo.GetEnchantLv());
                propMap = AddProp(propMap,tEquipmentEnchantConfig.GetBattleProp().GetPropMap());
                // Items are created in the dictionary's enumeration order.
                foreach (KeyValuePair<string, string> pair in propMap)
                {
                    HeroBasePropItemController.Create(mPropItem, mPropGrid, pair.Key, pair.Value);
                }
	
			}
			else if(MedalManager.GetInstance().GetMedalInfoById(mEquipId)!=null)
			{
				MedalInfo tMedalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
				Dictionary<string, string> propMap = new Dictionary<string, string>();
				//基础属性
				MedalLevelConfig tMedalLevelConfig = tMedalInfo.GetCurLevelConfig();
				propMap = AddProp(propMap,tMedalLevelConfig.GetBasePropInfo().GetPropMap());
				//星阶属性
                MedalStarConfig tMedalStarConfig = tMedalInfo.GetCurStarConfig();
                propMap = AddProp(propMap, tMedalStarConfig.GetBasePropInfo().GetPropMap());
                foreach (KeyValuePair<string, string> pair in propMap)
                {
                    HeroBasePropItemController.Create(mPropItem, mPropGrid, pair.Key, pair.Value);
                }
			}
			mPropGrid.GetComponent<UIGrid>().Reposition();
		}

        /// <summary>
        /// Merges b into a in place and returns a itself, adding values as integers where keys
        /// match. For example, a {atk:"100"} merged with b {atk:"25", def:"10"} becomes {atk:"125",
        /// def:"10"}. A value that is not an integer makes int.Parse throw FormatException.
        /// </summary>
        private Dictionary<string, string> AddProp(Dictionary<string, string>a, Dictionary<string, string> b)
        {
            foreach(KeyValuePair<string,string> pair in b)
            {
                if(a.ContainsKey(pair.Key))
                {
                    a[pair.Key] = (int.Parse(a[pair.Key])+int.Parse(pair.Value)).ToString();
                }
                else
                {
                    a[pair.Key] = pair.Value;

                }
            }
            return a;
        }

		/// <summary>
		/// Counts the items of the same category other than this one. With none it shows a tip and
		/// stops; otherwise it opens the equipment list panel for that category and the owning
		/// role.
		/// </summary>
		private void ChangeEquip(GameObject go)
		{
			if (HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null) 
			{
				HeroEquipmentInfo tHeroEquipmentInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
				Dictionary<string, HeroEquipmentInfo> heroEquipmentMap = HeroManager.GetInstance().GetTotalEquipInfo();
				int count = 0;
				// Only whether count is zero matters, so the loop does not stop at the first
				// match.
				foreach (HeroEquipmentInfo tInfo in HeroManager.GetInstance().SortHeroEquipmentData(heroEquipmentMap)) 
				{
					if(tInfo.GetEquipmentCategroyInt() == tHeroEquipmentInfo.GetEquipmentCategroyInt() &&
					   tInfo.GetId() != tHeroEquipmentInfo.GetId())
					{
						count++;
					}
				}
			    //没有可穿装备
				if(count==0)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_dress"),true);
					return;
				}
				int heroId = HeroManager.GetInstance().FindRoleByEquip(mEquipId);
				EquipmentListPanelController.Create(tHeroEquipmentInfo.GetEquipmentCategroyInt(),heroId);
			}
			else
			{
				int count = 0;
				MedalInfo tMedalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
				foreach (MedalInfo tInfo in MedalManager.GetInstance().GetMedalInBag()) 
				{
					// Experience-only medals are never offered as replacements.
					if(tInfo.GetConfig().GetIsExp())
					{
						continue;
					}
					if(tInfo.GetCategroyInt() == tMedalInfo.GetCategroyInt() &&
					   tInfo.GetId() != tMedalInfo.GetId())
					{
						count++;
					}									
				}	
				if(count==0)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_dress"),true);
					return;
				}
				int heroId = MedalManager.GetInstance().FindRoleByEquip(mEquipId);
				// The medal category is passed plus 4, unlike the equipment branch, which passes
				// the raw category.
				EquipmentListPanelController.Create(tMedalInfo.GetCategroyInt()+4,heroId);
			}
		}
		
		/// <summary>
		/// Moves the cost area and the intensify button to the equipment layout, and shows the
		/// labels hidden by RefreshMedalProp again only when isFirst says they are hidden.
		/// </summary>
		private void ShowEquipObj()
		{
			objBottom.transform.localPosition = new Vector3(-48f,-182f,0f);
			doIntensifyBtn.transform.localPosition = new Vector3(-273f,-293f,0f);
            if (!isFirst)
            {
                isFirst = true;
                mPropPR.gameObject.SetActive(true);
                mNextPropVal.gameObject.SetActive(true);
                mCurPropVal.gameObject.SetActive(true);
                mBehavior.GetCtrl("PropToSprite").SetActive(true);
            }
            mEquipmentBox.SetActive(true);
            mMedalBox.SetActive(false);
		}
		
		/// <summary>
		/// Leaves isFirst alone; the labels are hidden later in the same refresh when
		/// RefreshMedalProp runs.
		/// </summary>
		private void ShowMedalObj()
		{
			objBottom.transform.localPosition = new Vector3(459f,-322f,0f);
			doIntensifyBtn.transform.localPosition = new Vector3(252f,-286f,0f);
			mEquipmentBox.SetActive(false);
            mMedalBox.SetActive(true);
		}

        /// <summary>
        /// Full refresh for one item id. It chooses the layout and property list, builds a new
        /// controller, chooses between the upgrade and intensify buttons, and then applies the
        /// medal-only or equipment-only settings. Each response handler calls this again.
        /// </summary>
        public void RefreshIntensifyView(string equipId)
        {
			mEquipId = equipId;
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null) 
			{
				ShowEquipObj();
				mIconView.Refresh(HeroManager.GetInstance().GetHeroInfoById(mEquipId).GetEquipmentId(),true);
				// Purges before ShowProps, because ShowProps only appends to the grid.
				BJUtility.PurgeChildren(mPropGrid, false, false);
				ShowProps();
			}
			else if(MedalManager.GetInstance().GetMedalInfoById(mEquipId)!=null)
			{
				ShowMedalObj();
				mIconView.Refresh(MedalManager.GetInstance().GetMedalInfoById(mEquipId).GetMedalId(), true);
				BJUtility.PurgeChildren(mPropGrid, false, false);
				ShowProps();
			}

			// A fresh controller reads the latest manager data for the id.
			mIntensifyCtrl = new EquipIntensifyController();
            mIntensifyCtrl.RefreshIntensifyInfo(mEquipId);

			// At the top step with an upgrade pending, only the upgrade button is shown. The
			// upgrade cost and props are filled only for hero equipment.
			if(mIntensifyCtrl.IsMaxStep() && mIntensifyCtrl.IsNeedUpgrade())
			{
			       if(HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null)
			       {
			 	        RefreshCostInfo(mIntensifyCtrl.GetNextUpgradeConfig().GetCostInfo().GetCostItems());
			 	        RefreshUpgradeProps();
			       }
                   // The material cost area is hidden on every path through this method.
                   mCostSite.SetActive(false);
			       doOneKeyIntesifyBtn.SetActive(false);
			 	   doIntensifyBtn.SetActive(false);
			 	   doUpgradeSite.SetActive(true);
			}
            else
            {
				if(HeroManager.GetInstance().GetHeroInfoById(mEquipId)!=null)
				{
					RefreshCostInfo(mIntensifyCtrl.GetNextInfo().GetEquipmentStepConfig().GetCostInfo());
					RefreshEquipProps();				
				}

                mCostSite.SetActive(false);
				doOneKeyIntesifyBtn.SetActive(true);
			 	doIntensifyBtn.SetActive(true);
			 	doUpgradeSite.SetActive(false);
            }

            //勋章部分专用   刷新数据
            if(HeroManager.GetInstance().GetHeroInfoById(mEquipId)==null)
            {
                mEquipTrainTitleLabel.text = LanguageManager.GetInstance().GetText("MedalTrain_Title_Label");
                mAutoAddBtn.gameObject.SetActive(true);
                mAutoAddBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_intensify_auto_add.ToString());
                doOneKeyIntesifyBtn.SetActive(false);
                mCostSite.SetActive(false);
                mMedalMaterialCost.gameObject.SetActive(true);
                mMedalIntensifyExpSlider.SetActive(true);
                // Clears the selected materials on every medal refresh, so the slots rebuilt by
                // CreateNest start empty.
                MedalManager.GetInstance().ClearAdvanceMaterials();
                // An id that is in neither manager skips the slot, slider, cost and property
                // updates.
                if (MedalManager.GetInstance().GetMedalInfoById(mEquipId) != null)
                {
                    CreateNest();
                    SetExpSlider();
                    RefreshCoinCostInfo();
					RefreshMedalProp();
                }
            }
            else
            {
                mEquipTrainTitleLabel.text = LanguageManager.GetInstance().GetText("EquipTrain_Title_Label"); ;
                mAutoAddBtn.gameObject.SetActive(false);
                mAutoAddBtnLabel.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_intensify_auto_add.ToString());
                doOneKeyIntesifyBtn.SetActive(true);
                mCostSite.SetActive(false);
                mMedalMaterialCost.gameObject.SetActive(false);
                mMedalIntensifyExpSlider.SetActive(false);
            }
        }

        /// <summary>
        /// Clears the table and the slot list, then creates five slots. Each slot gets SetExpSlider
        /// as its callback, along with the medal's category and the current controller.
        /// repositionNow makes the table lay itself out on its next update.
        /// </summary>
        void CreateNest()
        {
            List<MedalInfo> medals = MedalManager.GetInstance().GetAllMedalIndos().Values.ToList();

            NGUIUtility.ClearChildren(mMedalMaterialCost.gameObject);
            nestItems.Clear();
            for (int i = 0; i < 5; i++)
            {
                nestItems.Add(MedalMaterialNestItem.Create(mMedalMaterialNestPrefab, mMedalMaterialCost.gameObject, SetExpSlider, mIntensifyCtrl.GetMedalInfo().GetCategroyInt(), mIntensifyCtrl));
            }
            mMedalMaterialCost.repositionNow = true;
        }
		
        /// <summary>
        /// Runs on the "advance_medal_init_material" broadcast and from OnAutoAdd. It resets every
        /// slot and then puts the material at index i into slot i, so the first selected material
        /// goes into slot 0.
        /// </summary>
        void InitMedalMaterial()
        {
        
            List<MedalInfo> medals = MedalManager.GetInstance().GetAdvanceMaterial();
            for (int i = 0; i < nestItems.Count; i++)
            {
                nestItems[i].ResetItem();
            }
            for (int i = 0; i < medals.Count; i++)
            {
                nestItems[i].InitItem(medals[i]);
            }

        }

        /// <summary>
        /// Shows progress toward the next medal level, including the experience the selected
        /// materials would add, and then recomputes the coin cost.
        /// </summary>
        void SetExpSlider()
        {

            float maxExp;

            // A null next-level config means max level: the label shows the max text, the slider
            // is set full and the method returns early.
            if (mIntensifyCtrl.GetMedalInfo().GetNextLevelConfig() != null)
            {
                maxExp = mIntensifyCtrl.GetMedalInfo().GetNextLevelConfig().GetExp();
            }
            else
            {
                maxExp = mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetExp();
                sliderValue.text = LanguageManager.GetInstance().GetText("SnapUpMaxLab");
                mMedalIntensifyExpSlider.GetComponentInChildren<UISlider>().value = 1;
                RefreshCoinCostInfo();
                return;
            }


            // Experience medals add their stored experience, or their config experience when the
            // stored value is 0. Other medals add config experience plus stored experience. With
            // config 50 and stored 30, an experience medal adds 30 and another medal adds 80.
            float currentExp = 0;
            foreach (MedalInfo infor in MedalManager.GetInstance().GetAdvanceMaterial())
            {
                if (infor.GetConfig().GetIsExp())
                {
                    if (infor.GetExp() == 0)
                    {
                        currentExp = currentExp + infor.GetConfig().GetExp();
                    }
                    else
                    {
                        currentExp = currentExp + infor.GetExp();
                    }
                }
                else
                {
                    if (infor.GetExp() == 0)
                    {
                        currentExp = currentExp + infor.GetConfig().GetExp();
                    }
                    else
                    {
                        currentExp = currentExp + infor.GetExp() + infor.GetConfig().GetExp();
                    }
                }
            }

            // Total experience threshold of the medal's highest level, used as a cap.
            int maxTotalExp =
                MedalManager.GetInstance().GetLevelConfigById(mIntensifyCtrl.GetMedalInfo().GetMedalId(), MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId())).GetExp();

            // If the projected total passes the cap, the label shows the cap over the next-level
            // threshold.
            if ((currentExp + mIntensifyCtrl.GetMedalInfo().GetExp()) > maxTotalExp)
            {
                sliderValue.text = maxTotalExp + "/" + maxExp;
            }
            else
            {
                // Otherwise the label shows progress within the current level. With current-level
                // exp 100, next-level exp 300, medal exp 150 and materials 80, it shows "130/200".
                sliderValue.text = (mIntensifyCtrl.GetMedalInfo().GetExp() - mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetExp() + currentExp) + "/" + (maxExp - mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetExp());
            }

            // Uses the same span as the label, so the example above gives 0.65.
            float curValue = (float)(mIntensifyCtrl.GetMedalInfo().GetExp() - mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetExp() + currentExp) / (float)(maxExp - mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetExp());

            // Clamped because the selected materials can exceed the span of the current level.
            if (curValue > 1)
            {
                curValue = 1;
            }
            mMedalIntensifyExpSlider.GetComponentInChildren<UISlider>().value = curValue;
            // Recomputed on every slider update, so mMedalCostCoinVal follows the material
            // selection.
            RefreshCoinCostInfo();

        }
		//显示消耗材料
		public void RefreshCostMatInfo(List<KnapsackItem> costInfo)
		{
			// Purges before the null check, so passing null clears the grid.
			BJUtility.PurgeChildren(costGrid, false, false);
			
			if (costInfo == null) 
			{
				return;
			}
			foreach (KnapsackItem item in costInfo) 
			{
				// Coin is skipped here because RefreshCostInfo and RefreshCoinCostInfo show the
				// coin amount in costVal.
				if(item.GetItemType()==(int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN)
				{
					continue;
				}
                GameObject go = KnapsackItemController.Create(mCostItem, costGrid, item,false,false);
                KnapsackItemController itemCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                itemCtrl.SetColorNumFormatWithKnapsackNum();
                // Each handler captures its own item and itemCtrl. Clicking opens the get-path
                // panel, and when that panel closes it recolors the owned count.
                UIEventListener.Get(go).onClick = delegate(GameObject obj)
                {
                    GetPathPanelController thePanel = GetPathPanelController.Create(item.GetItemType());
                    thePanel.SetExitCallBack(itemCtrl.SetColorNumFormatWithKnapsackNum);
                    return;
                };
			}
			costGrid.GetComponent<UIGrid>().repositionNow = true;
		}

        /// <summary>
        /// Fills the material grid, then sets costVal and costIcon from the first entry only, so
        /// costInfo must hold at least one entry. The first entry's GetOffset value is colored by
        /// the controller's money check.
        /// </summary>
        private void RefreshCostInfo(List<KnapsackItem> costInfo)
        {
			RefreshCostMatInfo(costInfo);
			//获得消耗材料的偏移数量
			string costStr = costInfo[0].GetOffset().ToString();
			if (!mIntensifyCtrl.IsNotEnoughMoney()) 
			{
				costStr = GetColorStr(WIHITE, costStr);
			}
			else
			{
				costStr = GetColorStr(RED, costStr);
			}
			costVal.text = costStr;
			costIcon.spriteName =costInfo[0].GetItemType().ToString();
        }

        /// <summary>
        /// Coin cost of the selected materials for a medal advance. This sum differs from
        /// SetExpSlider: non-experience medals count only their config experience. When materials
        /// are present, the sum is capped at what remains to the highest level. For example, medal
        /// exp 900, cap 1000 and materials 300 give 100, and with a rate of 5 the cost is 500.
        /// </summary>
        private void RefreshCoinCostInfo()
            { 
            float currentExp = 0;
            foreach (MedalInfo infor in MedalManager.GetInstance().GetAdvanceMaterial())
            {
                if (infor.GetConfig().GetIsExp())
                {
                    if (infor.GetExp() == 0)
                    {
                        currentExp = currentExp + infor.GetConfig().GetExp();
                    }
                    else
                    {
                        currentExp = currentExp + infor.GetExp();
                    }
                }
                else
                {
                    currentExp = currentExp + infor.GetConfig().GetExp();
                }
            }

            int maxTotalExp =
                MedalManager.GetInstance().GetLevelConfigById(mIntensifyCtrl.GetMedalInfo().GetMedalId(), MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId())).GetExp();

            if (MedalManager.GetInstance().GetAdvanceMaterial().Count > 0)
            {
                if ((mIntensifyCtrl.GetMedalInfo().GetExp() + currentExp) > maxTotalExp)
                {
                    currentExp = maxTotalExp - mIntensifyCtrl.GetMedalInfo().GetExp();
                }
            }

            // A missing "ornamentExpCoinRate" key yields 0, and then every cost is 0.
            int rate = GlobalConfig.GetInstance().GetGameIntByKey("ornamentExpCoinRate", 0);
            mMedalCostCoinVal = (currentExp * rate);


            string costStr;
            // Strictly less than the coin count is shown WIHITE, so a cost equal to the count is
            // shown RED.
            if ((currentExp * rate) < KnapsackManager.GetInstance().GetItemNum((int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN))
            {
                costStr = GetColorStr(WIHITE, (currentExp * rate).ToString());
            }
            else
            {
                costStr = GetColorStr(RED, (currentExp * rate).ToString());
            }

            costVal.text = costStr;
            costIcon.spriteName = ((int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN).ToString();
        }

		/// <summary>
		/// Wraps text in NGUI color markup; GetColorStr(RED, "120") returns "[FD7867FF]120[-]".
		/// </summary>
		public static string GetColorStr(string color,string str)
		{
			string result = "";
			result="["+color+"]"+str+"[-]";
			return result;
		}

		/// <summary>
		/// Fills the header with the medal name and "LV.n", the level labels as "level/max", and
		/// one row per property of the current level, each row holding the current and next values.
		/// </summary>
		private void RefreshMedalProp()
		{

            // Runs once until equipment is shown again. It hides the single-value equipment labels
            // that the medal layout does not use, and ShowEquipObj shows them again.
            if (isFirst)
                {
                    isFirst = false;
                    mPropPR.gameObject.SetActive(false);
                    mNextPropVal.gameObject.SetActive(false);
                    mCurPropVal.gameObject.SetActive(false);
                    mBehavior.GetCtrl("PropToSprite").SetActive(false);
                }
                mCommonName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(mIntensifyCtrl.GetMedalInfo().GetMedalId()));
				mCommonLevel1.text =  "LV."+mIntensifyCtrl.GetMedalInfo().GetLevel().ToString();
                mCurIntensifyLv.text = mIntensifyCtrl.GetMedalInfo().GetLevel().ToString() + "/" + MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId());

                Dictionary<string, string> curProp = mIntensifyCtrl.GetMedalInfo().GetCurLevelConfig().GetBasePropInfo().GetPropMap();


                Dictionary<string, string> nextProp = new Dictionary<string, string>();
                // Below max level, the next values come from the level + 1 config. At max level,
                // the next values are the current ones, so both columns match.
                if (mIntensifyCtrl.GetMedalInfo().GetLevel() < MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId()))
                {
                    nextProp = MedalManager.GetInstance().GetLevelConfigById(mIntensifyCtrl.GetMedalInfo().GetMedalId(), mIntensifyCtrl.GetMedalInfo().GetLevel() + 1).GetBasePropInfo().GetPropMap();
                    mNextIntensifyLv.text = (mIntensifyCtrl.GetMedalInfo().GetLevel() + 1).ToString() + "/" + MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId());
                }
                else
                {
                    mNextIntensifyLv.text = mIntensifyCtrl.GetMedalInfo().GetLevel().ToString() + "/" + MedalManager.GetInstance().GetMaxLevel(mIntensifyCtrl.GetMedalInfo().GetMedalId());
                    nextProp = curProp;
                }

                // Purges before adding rows, because each refresh rebuilds the rows.
                BJUtility.PurgeChildren(mMedalPropGrid, false, false);

                foreach (KeyValuePair<string, string> pair in curProp)
                {
                    GameObject go = NGUITools.AddChild(mMedalPropGrid, mMedalPropItem);
                    go.SetActive(true);
                    UILabel propNameLabel = go.GetComponent<UILabel>();
                    // The row template needs children named Cur_Prop and Next_Prop; otherwise Find
                    // returns null.
                    UILabel curPropLabel = go.transform.Find("Cur_Prop").GetComponent<UILabel>();
                    UILabel nextPropLabel = go.transform.Find("Next_Prop").GetComponent<UILabel>();
                    propNameLabel.text = LanguageManager.GetInstance().GetText("battle_prop_" + pair.Key);
                    // IsShowRate decides per key whether the raw value is formatted as a rate.
                    if (BattleProp.IsShowRate(pair.Key))
                    {
                        curPropLabel.text = BattleProp.PropValToRate(pair.Value);
                        // nextProp has to contain every key in curProp, or the indexer throws
                        // KeyNotFoundException.
                        nextPropLabel.text = BattleProp.PropValToRate(nextProp[pair.Key]);
                    }
                    else
                    {
                        curPropLabel.text = pair.Value;
                        nextPropLabel.text = nextProp[pair.Key];
                    }


                }
                mMedalPropGrid.GetComponent<UIGrid>().repositionNow = true;
            
        }
		
		//显示基础属性值
		public void RefreshEquipProps()
		{			
			mCommonLevel1.text =  "LV." + mIntensifyCtrl.GetCurInfo().GetStep();
			mCommonName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(mIntensifyCtrl.GetCurInfo().GetEquipmentId()));
			mPropPR.text = LanguageManager.GetInstance().GetText("battle_prop_" + mIntensifyCtrl.GetCurProp().Key) + "：";
			
			//强化等级相对
			mCurIntensifyLv.text = mIntensifyCtrl.GetCurInfo().GetStep().ToString() + "/" + HeroManager.GetInstance().GetLevel();
			mCurPropVal.text = mIntensifyCtrl.GetCurProp().Value;
            mNextPropVal.text = mIntensifyCtrl.GetNextProp().Value;
			mNextIntensifyLv.text = mIntensifyCtrl.GetNextInfo().GetStep().ToString() + "/" + HeroManager.GetInstance().GetLevel();
		}		
		
		//进阶属性展示
		public void RefreshUpgradeProps()
		{			
			//装备强化时，自动将进阶属性加上
			mPropPR.text = LanguageManager.GetInstance().GetText("battle_prop_" + mIntensifyCtrl.GetCurProp().Key);
			//强化等级相对
			mCurIntensifyLv.text = mIntensifyCtrl.GetCurInfo().GetStep().ToString() + "/" + HeroManager.GetInstance().GetLevel();
			mCurPropVal.text = mIntensifyCtrl.GetCurProp().Value;
			BJDebug.Log("xxxxxxxxxxxxxxxx"+mIntensifyCtrl.GetNextUpgradeProp().Value);
            mNextPropVal.text = ( int.Parse(mIntensifyCtrl.GetNextUpgradeProp().Value) + int.Parse(mIntensifyCtrl.GetStepProp().Value)).ToString();
			mNextIntensifyLv.text = mIntensifyCtrl.GetCurInfo().GetStep().ToString() + "/" + HeroManager.GetInstance().GetLevel();
		}		

        /// <summary>
        /// Stops on insufficient money, then captures the role data before the change and, when the
        /// item is equipped (role id not 0), the master levels. It sends ON_INTENSIFY_EQUIPMENT,
        /// and the response goes to UpdateDataByIntensify.
        /// </summary>
        public void OnUpgrade(GameObject go)
        {
			
			if (IsCannotUpgrade()) {
				return;
			}
			GetOldInfo();
			if(mIntensifyCtrl.GetRoleId()!=0)
			{
				GetMasterValue(mIntensifyCtrl.GetRoleId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_INTENSIFY_EQUIPMENT, UpdateDataByIntensify);
			cmd.AddField("id", mIntensifyCtrl.GetCurEquipId());
			cmd.AddField("charactorId", mIntensifyCtrl.GetRoleId());
			SocketManager.GetInstance ().Send (cmd);
        }

        /// <summary>
        /// Role id 0 means unequipped, and then nothing is captured. A role id equal to the main
        /// hero's charactor id captures hero info; any other id captures eidolon info.
        /// </summary>
        void GetOldInfo()
        {
            if (mIntensifyCtrl.GetRoleId() != 0)
            {
                if (mIntensifyCtrl.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
                }
                else
                {
                    mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mIntensifyCtrl.GetRoleId());
                }
            }
        }

        /// <summary>
        /// A medal is recognised when the controller has no equipment info but does have medal
        /// info; it goes to OnAdvanceMedal. Equipment sends ON_EQUIP_UPGRADE instead.
        /// </summary>
        public void OnIntensify(GameObject go)
        {
            GetOldInfo();
			if (IsCannotIntensify()) {
				return;
			}
            if (mIntensifyCtrl.GetCurInfo() == null && mIntensifyCtrl.GetMedalInfo() != null)
            {
                // When MedalManager reports a high-quality medal, a confirm dialog comes first and
                // runs OnAdvanceMedal on confirm.
                if (MedalManager.GetInstance().IsHasHighQualityMedal())
                {
                    TalraTo.ConfirmDlg.CreateConfirm(OnAdvanceMedal,null,LanguageManager.GetInstance().GetText("add_high_quality_medal_tip"));
                }
                else
                {
                    OnAdvanceMedal(go);
                }
				return;
			}

			if(mIntensifyCtrl.GetRoleId()!=0)
			{
				GetMasterValue(mIntensifyCtrl.GetRoleId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_UPGRADE,UpdateDataByIntensify);
			cmd.AddField("id", mIntensifyCtrl.GetCurEquipId());
			cmd.AddField("charactorId", mIntensifyCtrl.GetRoleId());
			SocketManager.GetInstance ().Send (cmd);
        }

        /// <summary>
        /// Checks max level, then an empty material list, then the coin cost in that order, showing
        /// one tip for the first one that fails. It sends the medal id, role and material ids;
        /// success goes to AdvOver and failure to MedalErrorCode.OnFail.
        /// </summary>
        public void OnAdvanceMedal(GameObject go)
        {

            if (mIntensifyCtrl.IsMaxMedalLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MedalLevelMaxTip"), true);
                return;
            }
            if (MedalManager.GetInstance().GetAdvanceMaterial().Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MedalNeedMaterialTip"), true);
                return;
            }
            // Opens the coin purchase and shows the shortage tip when the cost from the last
            // RefreshCoinCostInfo is greater than the owned coins.
            if (mMedalCostCoinVal > KnapsackManager.GetInstance().GetItemNum((int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN))
            {
                KnapsackBuyFactory.GetInstance().CreateBuyCoin();
                WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1001_not_enough_tip"), true);
                return;
            }


            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_ADVANCE_ORNAMENT, AdvOver, MedalErrorCode.OnFail);

            cmd.AddField("id", mIntensifyCtrl.GetMedalInfo().GetId());
            cmd.AddField("charactorId", mIntensifyCtrl.GetRoleId());
            cmd.AddField("materialIds", MedalManager.GetInstance().GetAdvanceMaterialJson());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Handles a successful medal advance. It applies currency, clears the materials, updates
        /// role props and broadcasts the before and after values, resets the slots and stores the
        /// returned "ornament" medal. It then refreshes the view and broadcasts equipment change
        /// events.
        /// </summary>
        void AdvOver(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json);


            EidolonInfo eidolonInfo = null;

            MedalManager.GetInstance().ClearAdvanceMaterials();
            
            // Runs with the controller's medal data from before the update; RefreshIntensifyView
            // later recomputes the slider from the updated medal.
            SetExpSlider();

            if (mIntensifyCtrl.GetRoleId() != 0)
            {
                if (mIntensifyCtrl.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    HeroInfo newInfo = new HeroInfo(json);
                        HeroManager.GetInstance().HeroInfoPropChange(newInfo);
                        if (mOldHeroInfo != null)
                        {
                            EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleProp().GetPropJson(), newInfo.GetBattleProp().GetPropJson());
                        }
                }
                else
                {
                    eidolonInfo = new EidolonInfo();
                    eidolonInfo.Init(json.Get("eidolon"));
                    EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
                    if (mOldEidolonInfo != null)
                    {
                        EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), eidolonInfo.GetBattleProp().GetPropJson());
                    }
                }
            }
            foreach (MedalMaterialNestItem mmni in nestItems)
            {
                mmni.ResetItem();
            }

            JsonValue medalInfo = json.Get("ornament");
            MedalInfo medal = new MedalInfo();
            medal.Init(medalInfo);
            MedalManager.GetInstance().UpdateMedalInfo(medal);

            // The id is read from the old controller, which RefreshIntensifyView then replaces.
            RefreshIntensifyView(mIntensifyCtrl.GetMedalInfo().GetId());

            EventNotificationCenter.GetInstance().Broadcast("chang_equipment");
            EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mIntensifyCtrl.GetRoleId());
        }

		/// <summary>
		/// Uses the same limit checks as OnIntensify but has no medal branch, and sends
		/// ON_ONEKEYINTENSIFY_EQUIPMENT.
		/// </summary>
		public void OnOneKeyIntensify(GameObject go)
        {
			if (IsCannotIntensify()) {
				return;
			}
			if(mIntensifyCtrl.GetRoleId()!=0)
			{
				GetMasterValue(mIntensifyCtrl.GetRoleId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_ONEKEYINTENSIFY_EQUIPMENT,UpdateDataByIntensify);
			cmd.AddField("id", mIntensifyCtrl.GetCurEquipId());
			cmd.AddField("charactorId", mIntensifyCtrl.GetRoleId());
			SocketManager.GetInstance ().Send (cmd);
        }

        /// <summary>
        /// Lets MedalManager fill the advance materials for this medal's category and id, then
        /// shows them in the slots, unless the medal is already at max level.
        /// </summary>
        public void OnAutoAdd(GameObject go)
        {

            if (mIntensifyCtrl.IsMaxMedalLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MedalLevelMaxTip"), true);
                return;
            }
            
            MedalManager.GetInstance().AutoAddAdvanceMaterial(mIntensifyCtrl.GetMedalInfo().GetCategroyInt(), mIntensifyCtrl.GetCurEquipId());
            InitMedalMaterial();

        }



		/// <summary>
		/// Shared response for the upgrade, intensify and one-key requests. It applies currency,
		/// updates the owning role, replaces the equipment with the returned "equipment" data,
		/// refreshes the view and broadcasts the change events.
		/// </summary>
		private void UpdateDataByIntensify(JsonValue json)
        {
				RewardManager.GetInstance().ProcessCurrency(json);



				EidolonInfo eidolonInfo = null;


                // Role handling matches AdvOver: the main hero is recognised by charactor id and
                // any other role is treated as an eidolon.
                if (mIntensifyCtrl.GetRoleId() != 0)
                {
                    if (mIntensifyCtrl.GetRoleId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                    {
                        HeroInfo newInfo = new HeroInfo(json);
                        HeroManager.GetInstance().HeroInfoPropChange(newInfo);
                        if (mOldHeroInfo != null)
                        {
                            EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleProp().GetPropJson(), newInfo.GetBattleProp().GetPropJson());
                        }
                    }
                    else
                    {
                        eidolonInfo = new EidolonInfo();
                        eidolonInfo.Init(json.Get("eidolon"));
                        EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
                        if (mOldEidolonInfo != null)
                        {
                            EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), eidolonInfo.GetBattleProp().GetPropJson());
                        }
                    }
                }

                JsonValue equipInfo = json.Get("equipment");
                HeroEquipmentInfo info = new HeroEquipmentInfo(equipInfo);
                HeroManager.GetInstance().ChangeEquipmentProp(info);
				//*****显示升级属性和提示
            
				if(mIntensifyCtrl.GetRoleId()!=0)
				{
					RefreshIntensifyView(mIntensifyCtrl.GetCurEquipId());
				}
				else 
				{
					RefreshIntensifyView(mIntensifyCtrl.GetCurEquipId());
				}	
				//-----大师需要的数据保存
				EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
				// The master level check runs only for equipped items and uses the mMaster values
				// captured before the request.
				if(mIntensifyCtrl.GetRoleId()!=0)
				{
					new HeroEquipmentPutOffAction().ShowLevelUpMaster (mIntensifyCtrl.GetRoleId(),mMaster[0],mMaster[1]);
				}
                // eidolonInfo is non-null only when the owning role was an eidolon.
                if (eidolonInfo != null)
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", eidolonInfo.GetEidolonID());
                }
                EventNotificationCenter.GetInstance().Broadcast("chang_equipment");
                EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mIntensifyCtrl.GetRoleId());
        }



       
        //不能进阶
        public  bool IsCannotUpgrade(){
            // Returns true after showing a tip, which blocks OnUpgrade.
            if (mIntensifyCtrl.IsNotEnoughMoneyUpgrade()) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"),true);
                return true;
            }
            return false;
        }

		//不能强化的时候
		public bool IsCannotIntensify()
		{
			// The level limit is checked before money, so only one tip appears even when both
			// apply.
			if (mIntensifyCtrl.IsLvLimit()) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.hero_equipment_intensify_maxLv.ToString()),true);
				return true;
			}
			if (mIntensifyCtrl.IsNotEnoughMoney()) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip((int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN,true)),true);
				return true;
			}
			return false;
		}
		
		//播放强化成功特效
		private void PlayEffect()
		{
			effectSite.SetActive(true);
			if (mEffectObj != null) {
				BJUtility.PurgeChildren(effectSite, false, false);
			}
			mEffectObj = AssetBundleLoad.Instance.CreateGameObject("EquipIntensify_effect"); 
			NGUIUtility.SetParentToIdentity(mEffectObj, effectSite);
		}

		/// <summary>
		/// Reads the role's two master-related levels into mMaster before a request changes them.
		/// </summary>
		public void GetMasterValue(int roleId)
		{
			mMaster[0] = HeroManager.GetInstance ().GetHeroAdvanceLevel(roleId);
			mMaster[1] = HeroManager.GetInstance ().GetHeroPithyLevel(roleId);
		}

        public void OnDestroy()
        {
            // Passes the same method reference that the constructor registered, so the matching
            // listener is removed.
            EventNotificationCenter.GetInstance().RemoveListener("advance_medal_init_material", InitMedalMaterial);
        }       
		#endregion
    }
}
