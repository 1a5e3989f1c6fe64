/*
 * Shows the "master" levels of one role in a panel with three tabs: strengthen, pithy and enchant.
 * Create loads the panel prefab, gets its controller and calls Init. The constructor has already
 * stored the behaviour, wired the exit controls and found the two master items. Init builds one
 * item per equipment slot 1–4 and the tab controls, then shows tab 0. TabFunction is the single
 * refresh path, used by the tabs, by Init and by OnResume. It updates the title, the slot items
 * and a current/next level comparison. A "back_refresh_panel" broadcast closes the panel at once,
 * and OnDestroy removes that listener.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
    public class EquipmentMasterPanelController
    {
        /// <summary>
        /// Prefab name that Create passes to AssetBundleLoad.
        /// </summary>
        private const string PANEL_NAME = "EquipmentMasterPanel";
        private LSharpBehavior mBehavior;
        private GameObject mExitBg;
        private GameObject mExitBtn;
        // UIItem
        private UILabel mTitle;
        private UILabel mExiplainLab;
        /// <summary>
        /// Two entries: index 0 shows the current master level and index 1 shows the next level.
        /// </summary>
        private EquipmentMasterMasterItemController[] mMasterItemCtrs;
        /// <summary>
        /// Four entries, one per equipment slot; they are filled in Init.
        /// </summary>
        private EquipmentMasterEquipItemController[] mEquipItemCtrs;
        private GameObject mEquipParent;
        private GameObject mEquipItem;
        // LocalData
        private Dictionary<int, HeroEquipmentInfo> mRoleEquipInfos;
        // 当前tab ID
        private int mCurTabId;
        /// <summary>
        /// Keyed by the child index under bottom_obj; the same index, as a string, is the tab id
        /// passed to TabFunction.
        /// </summary>
        private Dictionary<int, CommonTabControl> mMasterToggles;
        // 角色ID
        private int mRoleId;
        /// <summary>
        /// Arrow between the two master items; it is hidden when there is no next level.
        /// </summary>
        private GameObject mArrowPoint;
        // tab本地化字符
        private string[] mTabName = new string[] { "strengthen_Master", "pithy_Master", "enchant_Master" };
        // 大师信息x坐标
        private int[] MasterMsgPointX = new int[] { -396, 401, 0 };

        public EquipmentMasterPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            // The listener is keyed by this object's instance id, so OnResume re-reads data each
            // time the panel resumes.
            mBehavior.gameObject.GetComponent<UIComponent>().AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            // A global broadcast that closes this panel immediately; it must be removed in
            // OnDestroy or the handler outlives the panel.
            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", ExitPanelImpl);
        }

        public static EquipmentMasterPanelController Create(int roleId)
        {
            GameObject goCtrl = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            EquipmentMasterPanelController ctrl = BaseBehavior.GetControllerObj<EquipmentMasterPanelController>(goCtrl);
            // Init uses mBehavior, which the constructor sets, and it ends by calling TabFunction,
            // so the returned panel is already showing tab 0.
            ctrl.Init(roleId);
            return ctrl;
        }

        // 关闭界面时释放
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", ExitPanelImpl);
        }

        private void InitModel()
        {
            mExitBg = mBehavior.GetCtrl("exit_bg");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            UIEventListener.Get(mExitBg).onClick = OnExit;
            UIEventListener.Get(mExitBtn).onClick = OnExit;


            mTitle = mBehavior.GetLabel("title_lab");
            mExiplainLab = mBehavior.GetLabel("guide_lab");
            // Tab 0 defaults only; TabFunction overwrites the title on every tab change.
            mTitle.text = LanguageManager.GetInstance().GetText(mTabName[0]);
            mExiplainLab.text = LanguageManager.GetInstance().GetText("StrengthenMasterTopObj_DesLabel");
            mMasterItemCtrs = new EquipmentMasterMasterItemController[2];
            GameObject go = mBehavior.GetCtrl("master_now_boj");
            mMasterItemCtrs[0] = BaseBehavior.GetControllerObj<EquipmentMasterMasterItemController>(go);
            go = mBehavior.GetCtrl("master_after_boj");
            mMasterItemCtrs[1] = BaseBehavior.GetControllerObj<EquipmentMasterMasterItemController>(go);
            mArrowPoint = mBehavior.GetCtrl("jiantou");
        }

        private void OnResume(GameObject go)
        {
            // Reloads the equipment dictionary, then reapplies the remembered tab so every item
            // reflects the role's present data.
            mRoleEquipInfos = HeroManager.GetInstance().GetEquipmentInfoById(this.mRoleId);
            TabFunction(mCurTabId.ToString());
        }

        // 初始化数据
        private void Init(int roleId)
        {
            mRoleId = roleId;
            mEquipItem = mBehavior.GetCtrl("equipment_item");
            mEquipParent = mBehavior.GetCtrl("equipment_parent");
            mEquipItemCtrs = new EquipmentMasterEquipItemController[4];

            this.mRoleEquipInfos = HeroManager.GetInstance().GetEquipmentInfoById(roleId);
            for (int i = 0; i < mEquipItemCtrs.Length; ++i)
            {
                // The equipment dictionary is keyed from 1, so item i shows slot i+1; keys 1–4
                // must exist or the indexer throws.
                mEquipItemCtrs[i] = EquipmentMasterEquipItemController.Create(mEquipParent, mEquipItem, this.mRoleEquipInfos[i + 1], roleId);
            }
            // The template is hidden after cloning and the grid lays out the four clones.
            this.mEquipItem.SetActive(false);
            this.mEquipParent.GetComponent<UIGrid>().Reposition();


            mMasterToggles = new Dictionary<int, CommonTabControl>();
            GameObject tabObj = mBehavior.GetCtrl("bottom_obj");
            // The tab count comes from the child count, but mTabName has three entries, so a
            // fourth child would index past the array.
            for (int i = 0; i < tabObj.transform.childCount; ++i)
            {
                GameObject item = tabObj.transform.GetChild(i).gameObject;
                CommonTabControl ctrl = BaseBehavior.GetControllerObj<CommonTabControl>(item);
                mMasterToggles[i] = ctrl;
                CommonTabControlInfo info = new CommonTabControlInfo(mTabName[i], i.ToString(), true);
                ctrl.Init(info, TabFunction);
            }



            // Shows the strengthen tab first.
            TabFunction(0.ToString());
        }

        // tab函数
        private void TabFunction(string tabId)
        {
            // tabId must parse as an integer from 0 to 2; int.Parse throws otherwise, and a larger
            // value overruns mTabName.
            mCurTabId = int.Parse(tabId);
            int curTabId = int.Parse(tabId);
            mTitle.text = LanguageManager.GetInstance().GetText(mTabName[curTabId]);
            for (int i = 0; i < this.mEquipItemCtrs.Length; ++i)
            {
                mEquipItemCtrs[i].RefreshEquipInfo(mRoleEquipInfos[i + 1]);
                mEquipItemCtrs[i].refreshMaster((MasterType)curTabId);
            }
            // allMax becomes true when the level table has no entry for level+1, meaning the role
            // is at the last level.
            bool allMax = false;
            int nowMasterLevel = 0;
            // Tab 0 reads the advance level, tab 1 the pithy level, and any other id the enchant
            // level.
            if (curTabId == 0)
            {
                nowMasterLevel = HeroManager.GetInstance().GetHeroAdvanceLevel(mRoleId);
                if (HeroManager.GetInstance().GetHeroEquipmentAdvance(nowMasterLevel + 1) == null)
                {
                    allMax = true;
                }
            }
            else if (curTabId == 1)
            {
                nowMasterLevel = HeroManager.GetInstance().GetHeroPithyLevel(mRoleId);
                if (HeroManager.GetInstance().GetHeroEquipmentPithy(nowMasterLevel + 1) == null)
                {
                    allMax = true;
                }
            }
            else
            {
                nowMasterLevel = HeroManager.GetInstance().GetHeroEnchantLevel(mRoleId);
                if (HeroManager.GetInstance().GetHeroEquipmentEnchant(nowMasterLevel + 1) == null)
                {
                    allMax = true;
                }
            }
            // Example: current level 5 with a level 6 entry: item 0 shows 5 at x −396, item 1
            // shows 6 at x 401, and the arrow is visible. Without a level 6 entry, item 1 and the
            // arrow hide and item 0 shows 5 centred at x 0.
            if (allMax)
            {
                mMasterItemCtrs[1].SetActive(false);
                mArrowPoint.SetActive(false);
                mMasterItemCtrs[0].SetPosition(MasterMsgPointX[2], 0);
                mMasterItemCtrs[0].refreshMaster((MasterType)curTabId, nowMasterLevel);
            }
            else
            {
                mArrowPoint.SetActive(true);
                mMasterItemCtrs[1].SetActive(true);
                for (int i = 0; i < mMasterItemCtrs.Length; ++i)
                {
                    mMasterItemCtrs[i].refreshMaster((MasterType)curTabId, nowMasterLevel + i);
                    mMasterItemCtrs[i].SetPosition(MasterMsgPointX[i], 0);
                }
            }
        }

        // 关闭页面
        private void OnExit(GameObject go)
        {
            // The exit controls use End, while the broadcast path below uses CloseImmediately.
            mBehavior.GetComponent<UIComponent>().End();
        }

        private void ExitPanelImpl()
        {
            Debug.Log("close now");
            mBehavior.GetComponent<UIComponent>().CloseImmediately(false);
        }

    }

}
