/*
 * Loads the food-reward panel prefab, attaches it under a parent and refreshes each item
 * controller found under its grid, passing one shared callback to every item. Create must set the
 * callback before Init, because Init hands it to each item's Refresh. Close hides and destroys the
 * panel object.
 */
using System;
using System.Text;
using System.Collections.Generic;
 

namespace Base
{
    public class PpGetFoodPanelController {

        const string GUI_PATH="PpfoodPanel";

        LSharpBehavior mBehavior;

        UnityEngine.GameObject mPreItem;
        UILabel mPpFoodGetTipLab;
        UnityEngine.GameObject mGrid;
        Dictionary<int, DailyTaskConfig> mDailyTaskMap = new Dictionary<int, DailyTaskConfig>();
		SystemDelegate.VoidDelegate notifDel;
        List<PpGetFoodItemController> mItemList = new List<PpGetFoodItemController>();

        public PpGetFoodPanelController(LSharpBehavior behavior)
        {

            mBehavior = behavior;
            mPreItem = mBehavior.GetCtrl("PpGetItem");
            mGrid = mBehavior.GetCtrl("Grid");
            mPpFoodGetTipLab = mBehavior.GetLabel("PpFoodGetTipLab");

            // The tip shows the "num" of the first entry in the "dailyPpRewardInfo" config.
            mPpFoodGetTipLab.text = string.Format(LanguageManager.GetInstance().GetText("PpFoodGetTipLab"), JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("dailyPpRewardInfo")).Get(0).Get("num").GetString());
		}



		public static PpGetFoodPanelController Create(UnityEngine.GameObject parent,SystemDelegate.VoidDelegate notifDel_)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH); 
            NGUIUtility.SetParent(obj, parent);

            PpGetFoodPanelController ctrl = obj.GetControllerObj<PpGetFoodPanelController >();
            ctrl.notifDel = notifDel_;
            ctrl.Init();
            return ctrl;
        }

        void Init()
        {
            // The items are the grid's existing children in the prefab, not clones of mPreItem,
            // and each child must carry a PpGetFoodItemController.
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                PpGetFoodItemController item = mGrid.transform.GetChild(i).gameObject.GetControllerObj<PpGetFoodItemController>();
                item.Refresh(notifDel);
                mItemList.Add(item);
            }
        }

        public void Close()
        {
            // This check lets Close run a second time, or after the object is gone, without
            // touching a destroyed object.
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(mBehavior.gameObject);
            }
        }
    }
}
