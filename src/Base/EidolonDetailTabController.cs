/// <summary>
/// 爱多芬详细信息tab控制类
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// Drives the detail tab for one eidolon. Create binds the controller to a tab object, and Init
    /// fills property rows, the exp bar, stone source paths and the description. It then shows
    /// different sections depending on whether the player owns the eidolon.
    /// </summary>
    public class EidolonDetailTabController
    {
        private const string TAB_PREFAB_NAME = "eidolon_info_detail_tab_content";
		private const int ADD_EXP_EVERY_TIME = 10;

		private GameObject mEidolonInfoItemPre;
		private GameObject mEidolonInfoItemParent;

		private LSharpBehavior mBehavior;
		private BattlePropView mBattlePropView;
		private EidolonConfig mConfig;
		private UILabel mExpLabel;
		private UISlider mExpSlider;
        private int mEidolonId;
		/// <summary>
		/// Exp gained inside the current level and the exp span of that level, both set by
		/// SetExpSlider; their ratio is the slider value.
		/// </summary>
		private float mCurrentExpNum;
		private float mNeedExpNum;
		private int mNextLevel;
		private EidolonInfo mEidolonInfo;
		private bool mPass;

		private GameObject mEidolonExpGoodsPanel;

        public bool mIsShowExp;

        //用于进阶
        public PromoteController mPromoteCtr;
		private GameObject mEidolonInfoBasicObj;
		private GameObject mEidolonInfoExpObj;
		private GameObject mEidolonInfoDetailPropObj;
		private GameObject mEidolonInfoAdvanceMidObj;
		private GameObject mEidolonInfoAdvanceMesObj;
		private UILabel mEidolonInfoStoneMesText;
		private GameObject mGetItemObj;
		private GameObject mGetItem;
		private GameObject mNoPathObj;
		private BJLanguageTextPair mNoPathTip;

        private UILabel damageLabel;
		private UILabel damageType;

        private UILabel mCurLevelLab;
        private UILabel mNextLevelLab;

        public EidolonDetailTabController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public LSharpBehavior GetBeh()
        {
            return mBehavior;
        }

        /// <summary>
        /// Init calls this only after the tab prefab has been created and recorded, so these named
        /// lookups can find widgets inside it.
        /// </summary>
        private void InitStart()
        {
            mCurLevelLab = mBehavior.GetLabel("CurLevel");
            mNextLevelLab = mBehavior.GetLabel("NextLevel");

            mEidolonInfoItemPre = mBehavior.GetCtrl("eidolon_info_detail_prop_item_obj");
            mEidolonInfoItemParent = mBehavior.GetCtrl("eidolon_info_detail_prop_table");

			mExpSlider = mBehavior.GetSlider("eidolon_info_exp_slider");
			mExpLabel = mBehavior.GetLabel("eidolon_info_exp_val_label");

			mEidolonExpGoodsPanel = mBehavior.GetCtrl("EidolonExpGoodsPanel");

			mEidolonInfoAdvanceMesObj = mBehavior.GetCtrl("EidolonInfo_AdvanceMes_Obj");
			mEidolonInfoStoneMesText = mBehavior.GetLabel("eidolon_info_stone_mes_text");
			mGetItemObj = mBehavior.GetCtrl("eidolon_info_stone_get_grid");
			mGetItem = mBehavior.GetCtrl("eidolon_info_get_item");

			mNoPathObj = mBehavior.GetCtrl("eidolon_info_has_no_path_obj");
			mNoPathTip = mBehavior.GetTextPair("eidolon_info_has_no_path_label");


			mEidolonInfoAdvanceMidObj = mBehavior.GetCtrl("EidolonInfo_AdvanceMid_Obj");
			mEidolonInfoExpObj = mBehavior.GetCtrl("eidolon_info_exp_obj");
			mEidolonInfoBasicObj = mBehavior.GetCtrl("eidolon_info_basic_obj");
			mEidolonInfoDetailPropObj = mBehavior.GetCtrl("EidolonInfo_DetailProp_Obj");


            damageLabel = mBehavior.GetLabel("attack_type_label");
            damageType = mBehavior.GetLabel("attack_type_value");
        }

        public void OnDestroy()
        {
        }

		/// <summary>
		/// The exp widgets are left alone when the eidolon is not owned. At max level they show Max
		/// and a full bar; otherwise SetExpSlider computes the progress.
		/// </summary>
		private void InitEidolonExp()
		{
			EidolonInfo eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
			if (eidolon == null)
			{
				return;
			}
			mEidolonInfo = eidolon;

			if (eidolon.GetLevel() == GlobalConfig.GetInstance().GetEidolonMaxLevel())
			{
				mCurLevelLab.text = "LV."+eidolon.GetLevel();
				mNextLevelLab.text = "Max";
				mExpLabel.text = "Max";
				mExpSlider.value = 1;
            }
            else
            {
				SetExpSlider(mEidolonId);
            }
		}

        /// <summary>
        /// StartCoroutine runs the coroutine up to its first yield at once, so the bar updates
        /// during this call.
        /// </summary>
        public void ChangeSlider(int eidolonId_)
        {
            mBehavior.StartCoroutine(ChageSliderDelay(eidolonId_));
        }

        void SetExpSlider(int eidolonId_)
        {
			EidolonInfo eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
			if (eidolon.GetLevel() == GlobalConfig.GetInstance().GetEidolonMaxLevel())
			{
				mExpLabel.text = "Max";
				mCurLevelLab.text = "LV."+eidolon.GetLevel() ;
				mNextLevel = eidolon.GetLevel() + 1;
				mNextLevelLab.text = "LV."+mNextLevel;

				mExpSlider.value = 1;
			}
			else
			{
				mCurLevelLab.text = "LV."+eidolon.GetLevel();
				mNextLevel = eidolon.GetLevel() + 1;
				mNextLevelLab.text = "LV."+mNextLevel;

				EidolonLevelExpConfig eidolonNextLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), mNextLevel);
				EidolonLevelExpConfig eidolonCurLevelExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolon.GetQuality(), eidolon.GetLevel());
					// The level configs hold cumulative exp. For example, with 100 at the current
					// level, 250 at the next and 160 owned, the label reads 60/150 and the slider
					// is 0.4.
					mCurrentExpNum = eidolon.GetExp() - eidolonCurLevelExp.GetExp();
					mNeedExpNum = eidolonNextLevelExp.GetExp() - eidolonCurLevelExp.GetExp();

				mExpLabel.text = mCurrentExpNum + "/" + mNeedExpNum;

				mExpSlider.value = mCurrentExpNum / mNeedExpNum;
			}
        }

        System.Collections.IEnumerator ChageSliderDelay(int eidolonId_)
        {
            SetExpSlider(eidolonId_);
            yield return 1;
        }

		/// <summary>
		/// Shows the exp goods panel and passes it the eidolon id and this controller, so the panel
		/// can call ShowDetailInfo and ChangeSlider after items are used.
		/// </summary>
		private void ChangeThePaenl(bool _mIsShowExp)
		{
			mEidolonExpGoodsPanel.SetActive(true);
			EidolonExpGoodsController mEidolonExpGoodControl = BaseBehavior.GetControllerObj<EidolonExpGoodsController>(mEidolonExpGoodsPanel);
			mEidolonExpGoodControl.Created(mEidolonId, this);
		}

		/// <summary>
		/// Init runs before the zero-id check, so a zero id still goes through Init, which returns
		/// early without a config, and the tab object is then hidden.
		/// </summary>
		public static EidolonDetailTabController Create(int eidolonId, GameObject preObj, PromoteController promoteCtr, bool isShow)
        {
            EidolonDetailTabController controller = BaseBehavior.GetControllerObj<EidolonDetailTabController>(preObj);
            controller.mEidolonId = eidolonId;
            controller.mPromoteCtr = promoteCtr;
            controller.Init();
			if (eidolonId == 0)
				{
					preObj.SetActive(false);
				}
			
            return controller;
        }

        private void Init()
        {
			EidolonConfig mEidolonConfigCheck = EidolonManager.GetInstance().GetEidolonConfig(mEidolonId);
			if (mEidolonConfigCheck == null)
			{
				return;
			}
			
			// The guide is marked not ready while the tab builds and ready again at the end; the
			// earlier return happens before this, so a missing config never leaves the flag false.
			GuidePause.SetReady(mBehavior.gameObject, false);
			// The content prefab is loaded once per behavior and registered with RecordUI, which
			// the named lookups in InitStart depend on; the tab depth is then adjusted.
			if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null)
			{
				GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
				NGUIUtility.SetParent(prefab, mBehavior.gameObject);
				mBehavior.RecordUI(prefab.transform, true);
				mBehavior.SetTabDepth();
			}
            InitStart();

            // Must be set before ShowDetailInfo and GetPathInfo, which both read mConfig.
            mConfig = EidolonManager.GetInstance().GetEidolonConfig(mEidolonId);
            ShowDetailInfo();
            InitEidolonExp();
			GetPathInfo();
			mEidolonInfoStoneMesText.text = mConfig.GetDesc();
			// An unowned eidolon shows only the advancement message and middle area. An owned one
			// shows the stats, exp and basic sections, and its exp goods panel is hidden and then
			// reactivated and rebuilt by ChangeThePaenl.
			if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId) == null)
			{
				mEidolonInfoAdvanceMesObj.SetActive(true);
				mEidolonInfoAdvanceMidObj.SetActive(true);
				mEidolonInfoDetailPropObj.SetActive(false);
				mEidolonInfoExpObj.SetActive(false);
				mEidolonInfoBasicObj.SetActive(false);


                mEidolonExpGoodsPanel.SetActive(false);

			}
			else
			{
				mEidolonInfoAdvanceMesObj.SetActive(false);
				mEidolonInfoAdvanceMidObj.SetActive(false);
                mEidolonExpGoodsPanel.SetActive(false);

				mEidolonInfoDetailPropObj.SetActive(true);
				mEidolonInfoExpObj.SetActive(true);
				mEidolonInfoBasicObj.SetActive(true);


			 ChangeThePaenl(mIsShowExp);
			}

			GuidePause.SetReady(mBehavior.gameObject, true);

        }

		/// <summary>
		/// Old entries are cleared and the no-path tip is hidden first, so stale rows never stay.
		/// If there is no navigation data for the stone, or it has no guide ids, the tip shows
		/// instead.
		/// </summary>
		private void GetPathInfo()
		{
				BJUtility.ClearChild(mGetItemObj);
				mNoPathObj.SetActive(false);
				if (mConfig == null)
				{
					return;
				}
				NavigationData navData = NavigationDataManager.instance.GetNavDataConfig(mConfig.GetStone());
				if (navData == null || navData.guideIds.Count == 0)
				{
					mNoPathObj.SetActive(true);
					mNoPathTip.Refresh();
					return;
				}
				Dictionary<int, NavigationStepData> navPathLst = NavigationDataManager.instance.GetNavPathLst();
				foreach (int itemid in navData.guideIds)
				{
						// Each guide id must be a key in the path dictionary; otherwise the
						// indexer throws KeyNotFoundException.
						EidolonRuneMatGetItemController.Create(mGetItemObj, mGetItem, itemid, navPathLst[itemid], null);
				}
				// repositionNow makes the grid lay out the new children on its next update instead
				// of right away.
				mGetItemObj.GetComponent<UIGrid>().repositionNow = true;
         }

        /// <summary>
        /// Rebuilds the stat rows, both on open and after the exp panel levels the eidolon up. Old
        /// rows are cleared first, so an unowned eidolon ends up with an empty list.
        /// </summary>
        public void ShowDetailInfo()
        {
            mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            BJUtility.ClearChild(mEidolonInfoItemParent);
            if (mEidolonInfo == null)
            {
                return;
            }
        
            EidolonLevelConfig levelConfig =EidolonManager.GetInstance().GetLevel_StarConfig(mEidolonInfo.GetEidolonID(),
				1,mEidolonInfo.GetStar());

            foreach (KeyValuePair<string, string> data in mEidolonInfo.GetBattleProp().GetPropMap())
            {
                string addValue = string.Empty;

                // 战斗类型 不需要显示加成（塔，近战）
                if (IsBaseBattleProp(data.Key) == 5)
                {
                    continue;

                }
                else
                {
                    // For the hp key IsBaseBattleProp returns 2, so addValue is the HP growth as
                    // text.
                    addValue = GetAddValue(levelConfig, data);
					ShowPropItemNext gainProps = ShowPropItemNext.Create(mEidolonInfoItemPre, mEidolonInfoItemParent, data.Key, data.Value, addValue);
                }
            }

			mEidolonInfoItemParent.GetComponent<UIGrid>().Reposition();

            damageLabel.text = LanguageManager.GetInstance().GetText("damage_type_label");
			damageType.text = mConfig.GetDamageTypeDesc();

            // mPromoteCtr is set by Create before Init runs, and the promote view refreshes its
            // star and level every time the rows rebuild.
            mPromoteCtr.RefreshStarAndLevel();
        }

        // 根据属性类型获得相应的数值
        private string GetAddValue(EidolonLevelConfig cur, KeyValuePair<string, string> item)
        {
            // 1 表示攻击
            // 2 表示生命
            //  3 表示物防
            // 4   表示魔法防御    
            // 5 表明战斗类型
            switch (IsBaseBattleProp(item.Key))
            {

                case 1:
					return cur.GetATKGrowth().ToString();
                case 2:
					return cur.GetHPGrowth().ToString();
                case 3:
					return cur.GetDEFGrowth().ToString();
                case 4:
					return cur.GetMagicDEFGrowth().ToString();
                // Code 5 and any unknown code both give an empty string, so no addition is shown.
                case 5:
                    return string.Empty;
                default:
                    return string.Empty;

            }
        }

        //标志位
        private int IsBaseBattleProp(string prop)
        {
            // Keys are compared with enum member names, the same strings used in the prop map.
            // Armor maps to 3 and hp to 2, matching the cases in GetAddValue; every other key maps
            // to 5 and is skipped.
            if (prop == BattlePropEnum.attack.ToString())
            {
                return 1;
            } else if (prop == BattlePropEnum.armor.ToString())
            {
                return 3;
            }
            else if (prop == BattlePropEnum.hp.ToString())
            {
                return 2;
            }
            else if (prop == BattlePropEnum.magicArmor.ToString())
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// Does nothing if the tab prefab was never loaded; otherwise it toggles the prefab without
        /// rebuilding its content.
        /// </summary>
        public void HideMe(bool isHide)
        {
            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) != null)
            {
                mBehavior.GetCtrl(TAB_PREFAB_NAME).SetActive(!isHide);
            }
        }

     
    }

    
}
