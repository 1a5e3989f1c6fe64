/*
 * Shows the strengthen-master panel. Master levels come from a dictionary of
 * HeroEquipmentAdvanceConfig keyed by level. The current level is the highest configured level
 * whose required step is at or below the lowest step among the suit's equipment. Init runs when
 * the open animation finishes: it loads the configs, finds the smallest and largest keys, and then
 * calls Refresh. Refresh recomputes the current level and next step and rebuilds both grids, and
 * it also runs on every OnResume event. GetColorLevel and SMColor wrap level text in color tags
 * chosen by tier.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;


namespace Base {
	public class StrengthenMasterController{
        const string PATH = "StrengthenMasterPanel";

           private GameObject mSMEquipPreItem;
           private GameObject mSMStepPreItem;
           private UIGrid mEquiGird;
           private UIGrid mMasterGird;

        private BJLanguageTextPair mSMTitleLabel;
        private BJLanguageTextPair mSMClickTipLabel;
        private UILabel mSMStepAllLevelLabel;

        private LSharpBehavior mBehaviour;

        private string levelStr;

        private int mNowMasterLevel;
        private int mMaxMasterLevel;
        private int mMinMasterLevel;
        private int mNextStep;

        /// <summary>
        /// Level 0 means no master level has been reached. InitStepItems then shows the initial
        /// property map instead of a config entry.
        /// </summary>
        const int ZERO_LEVEL = 0;

        private UIComponent mRoot;
        private SystemDelegate.VoidDelegate mExitCallback;
        private Dictionary<int, HeroEquipmentAdvanceConfig> mConfigs;

        public StrengthenMasterController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;

            mRoot = mBehaviour.GetComponent<UIComponent>();

            mSMEquipPreItem = mBehaviour.GetCtrl("StrengthenMasterItem");
            mSMStepPreItem = mBehaviour.GetCtrl("StrengthenMasterStepItem");
            mSMEquipPreItem.SetActive(false);
            mSMStepPreItem.SetActive(false);

            mSMTitleLabel = mBehaviour.GetTextPair("StrengthenMasterTitleLabel");
            mSMClickTipLabel = mBehaviour.GetTextPair("StrengthenMasterTopObj_DesLabel");
            mSMStepAllLevelLabel = mBehaviour.GetLabel("StrengthenMasterBottomObj_DesLabel");
            mEquiGird = mBehaviour.GetGrid("StrengthenMasterTopObjGrid");
            mMasterGird = mBehaviour.GetGrid("StrengthenMasterBottomObjGrid");

            // The listener is registered under this object's instance id, so each panel instance
            // has its own OnResume hook.
            mRoot.AddEventListener("OnResume",Refresh,mBehaviour.gameObject.GetInstanceID().ToString());
            // mConfigs is set in Init, which runs only after the open animation finishes, not in
            // the constructor.
            mRoot.openAction.onFinish.Add(new EventDelegate(Init));
        }
        
		/// <summary>
		/// Loads the panel prefab by PATH and returns the controller attached to the new object.
		/// </summary>
		public static StrengthenMasterController Create(){

			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PATH);

			StrengthenMasterController controller = BaseBehavior.GetControllerObj<StrengthenMasterController>(panelObj);
            
			return controller;
		}
            private void Init()
            {
                mSMTitleLabel.key = "strengthen_Master";
                mSMTitleLabel.Refresh();
                mSMClickTipLabel.Refresh();
                levelStr = LanguageManager.GetInstance().GetText("strengthenMasterlevel");

                mConfigs = HeroManager.GetInstance().GetSMConfig();
                GetMaxMinLevel();
                mSMStepAllLevelLabel.text = GetAllLevelStr();

                Refresh();
            }

            private void Refresh(GameObject go = null)
            {
                mNowMasterLevel = GetNowLevel();
                GetNextStep();
                InitEuipItems();
                InitStepItems();
            }

            /// <summary>
            /// Uses -1 as "not yet set". Example: keys {1, 2, 3} give min 1 and max 3, and an empty
            /// dictionary leaves both at -1. The loops below assume the keys run without gaps from
            /// mMinMasterLevel to mMinMasterLevel + Count - 1, otherwise the indexer throws.
            /// </summary>
            private void GetMaxMinLevel()
            {
                mMaxMasterLevel = -1;
                mMinMasterLevel = -1;
                foreach (KeyValuePair<int, HeroEquipmentAdvanceConfig> pair in mConfigs)
                {
                    if (mMaxMasterLevel == -1)
                    {
                        mMaxMasterLevel = pair.Key;
                    }
                    else
                    {
                        if (pair.Key > mMaxMasterLevel)
                        {
                            mMaxMasterLevel = pair.Key;
                        }
                    }
                    if (mMinMasterLevel == -1)
                    {
                        mMinMasterLevel = pair.Key;
                    }
                    else
                    {
                        if (pair.Key < mMinMasterLevel)
                        {
                            mMinMasterLevel = pair.Key;
                        }
                    }
                }
            }

            /// <summary>
            /// At the top level, the target stays the max level's own step; otherwise it is the
            /// step of the level after the current one. Example: current 2 and max 8 give the step
            /// of level 3.
            /// </summary>
            private void GetNextStep()
            {
                if (mNowMasterLevel == mMaxMasterLevel)
                {
                    mNextStep = mConfigs[mMaxMasterLevel].GetStep();
                }
                else
                {
                    mNextStep = mConfigs[mNowMasterLevel + 1].GetStep();
                }
            }

            /// <summary>
            /// Builds one colored entry per configured level in key order, each formatted with
            /// levelStr and followed by two spaces. levelStr has to be loaded in Init before this
            /// runs.
            /// </summary>
            private string GetAllLevelStr()
            {
                string allLevelStr = string.Empty;
                for(int i = 0; i < mConfigs.Count; i++)
                {
                    int level = mConfigs[mMinMasterLevel + i].GetLevel();
                    allLevelStr = allLevelStr + GetColorLevel(level,string.Format(levelStr, level)) +"  ";
                }
                return allLevelStr;
            }
            
            /// <summary>
            /// Example: levels 1, 2 and 3 need steps 2, 4 and 6, and the lowest suit step is 5.
            /// Levels 1 and 2 qualify, so the result is 2, the GetLevel value of the last
            /// qualifying key. An empty suit map leaves minStep at -1, so with non-negative steps
            /// nothing qualifies and 0 is returned.
            /// </summary>
            private int GetNowLevel()
            {
                //最低步骤
                int minStep = -1;
                foreach (HeroEquipmentInfo heroEquipmentInfo in HeroManager.GetInstance().GetSuitMap().Values)
                {
                    if (minStep == -1)
                    {
                        minStep = heroEquipmentInfo.GetStep();
                    }
                    else
                    {
                        if (minStep > heroEquipmentInfo.GetStep())
                        {
                            minStep = heroEquipmentInfo.GetStep();
                        }
                    }
                }
                //当前大师等级
                int nowMasterLevel = 0;
                for (int i = 0; i < mConfigs.Count; i++)
                {
                    int step = mConfigs[mMinMasterLevel + i].GetStep();
                    nowMasterLevel = minStep >= step ? mConfigs[mMinMasterLevel + i].GetLevel() : nowMasterLevel;
                }
                return nowMasterLevel;
            }

            /// <summary>
            /// Old children are purged first, so repeated Refresh calls do not stack items. Each
            /// suit entry gets one item that receives mNextStep, and repositionNow lays out the
            /// grid on its next update.
            /// </summary>
            private void InitEuipItems()
            {
                BJUtility.PurgeChildren(mEquiGird.gameObject, true, false);
                foreach (HeroEquipmentInfo info in HeroManager.GetInstance().GetSuitMap().Values)
                {
                    HeroSMItemController.Create(mEquiGird.gameObject,mSMEquipPreItem,info,mNextStep);
                }
                mEquiGird.repositionNow = true;
            }

            /// <summary>
            /// Builds two rows. The first shows the current bonuses (the initial map at level 0).
            /// The second shows the next level's bonuses in GREEN_2, or repeats the current level
            /// in white when already at max. Example: current 3 and max 8 give a level 3 row and a
            /// green level 4 row. At level 0 the second row reads key 1.
            /// </summary>
            private void InitStepItems()
            {
                BJUtility.PurgeChildren(mMasterGird.gameObject, true, false);
                Dictionary<string, string> propMap;
                if (mNowMasterLevel == ZERO_LEVEL)
                {
                    propMap = HeroEquipmentAdvanceConfig.GetInitPropMap();
                }
                else
                {
                    propMap = mConfigs[mNowMasterLevel].GetAllPropMap();
                }
                HeroSMStepItemController firstRowItem = HeroSMStepItemController.Create(mMasterGird.gameObject, mSMStepPreItem);
                firstRowItem.Refresh(propMap, GetColorLevel(mNowMasterLevel, string.Format(levelStr, mNowMasterLevel)), SMColor.WHITE);

                if (mNowMasterLevel == mMaxMasterLevel)
                {
                    propMap = mConfigs[mNowMasterLevel].GetAllPropMap();
                    HeroSMStepItemController secondRowItem = HeroSMStepItemController.Create(mMasterGird.gameObject, mSMStepPreItem);
                    secondRowItem.Refresh(propMap, GetColorLevel(mNowMasterLevel, string.Format(levelStr, mNowMasterLevel)), SMColor.WHITE);
                }
                else
                {
                    propMap = mConfigs[mNowMasterLevel + 1].GetAllPropMap();
                    HeroSMStepItemController secondRowItem = HeroSMStepItemController.Create(mMasterGird.gameObject, mSMStepPreItem);
                    secondRowItem.Refresh(propMap, GetColorLevel(mNowMasterLevel + 1, string.Format(levelStr, mNowMasterLevel + 1)), SMColor.GREEN_2);
                }
                mMasterGird.repositionNow = true;
             }

            public void SetExitCallback(SystemDelegate.VoidDelegate callback)
            {
                mExitCallback = callback;
            }
            
            /// <summary>
            /// Runs the exit callback, if one was set through SetExitCallback.
            /// </summary>
            public void OnDestroy()
            {
                if (mExitCallback != null)
                {
                    mExitCallback();
                }
            }
        /// <summary>
        /// Levels 1–2 are white, 3–4 green, 5–6 blue, 7 pink, 8 orange, and any other value,
        /// including 0, is white. Example: level 5 gives "[" + BLUE + "]" + levelStr + "[-]".
        /// </summary>
        public static string GetColorLevel(int level,string levelStr)
        {
            string color;
            switch (level) {
                case 1:
                case 2:
                    color = SMColor.WHITE;
                    break;
                case 3:
                case 4:
                    color = SMColor.GREEN;
                    break;
                case 5:
                case 6:
                    color = SMColor.BLUE;
                    break;
                case 7:
                    color = SMColor.PINK;
                    break;
                case 8:
                    color = SMColor.ORANGE;
                    break;
                default:
                    color = SMColor.WHITE;
                    break;
            }
            return SMColor.SetColor(color,levelStr);
        }
	}

    public class SMColor
    {
        public const string WHITE = "FFFFFFFF";
        public const string GREEN = "8DFF00FF";
        public const string BLUE = "00C0FFFF";
        public const string PINK = "E574FCFF";
        public const string ORANGE = "FFBF00FF";
        public const string GREEN_2 = "5DB477FF";



        /// <summary>
        /// Wraps str in a bracketed color tag and a closing "[-]", the inline color markup NGUI
        /// labels read.
        /// </summary>
        public static string SetColor(string color, string str)
        {
            return "[" + color + "]" + str + "[-]";
        }
    }
}
