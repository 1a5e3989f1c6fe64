/*
 * Opens a list of all snap-up goods. Create instantiates the panel prefab by name, gets its
 * controller and passes in the caller's good dictionary. Refresh then adds one row per good with
 * its name, count, icon and start time, and marks the first good met whose start is still in the
 * future. The dictionary reference is kept as given, so later replacements in the caller do not
 * reach this panel.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Base
{
	internal class SnapUpShowPanelController
    {
        public const string DEFAULT_PREFAB_NAME = "SnapUpShowAllPanel";
        LSharpBehavior mBehavior;
        GameObject mGrid;
        GameObject mPreItem;
        GameObject mPregoodItem;

        Dictionary<int, SnapUpGoodConfig> mGoodConfigs = new Dictionary<int, SnapUpGoodConfig>();

        /// <summary>
        /// Finds the grid and two templates: BaseGoodItem for each row and baseContentItem for the
        /// icon inside it.
        /// </summary>
        public SnapUpShowPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mGrid = mBehavior.GetCtrl("Grid");
            mPreItem = mBehavior.GetCtrl("baseContentItem");
            mPregoodItem = mBehavior.GetCtrl("BaseGoodItem");
        }

        public static SnapUpShowPanelController Create(Dictionary<int, SnapUpGoodConfig> goodConfigs)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            SnapUpShowPanelController ctr = BaseBehavior.GetControllerObj<SnapUpShowPanelController>(panelObj);
            ctr.Init(goodConfigs);
            return ctr;
        }


        void Init(Dictionary<int, SnapUpGoodConfig> goodConfigs)
        {
            mGoodConfigs = goodConfigs;
            Refresh();
        }

        void Refresh()
        {
            // Only the first not-yet-started good in dictionary order gets its NextGoodSprite
            // switched on; other rows keep the template's state.
            bool isFirstNext = true;
            foreach(KeyValuePair<int, SnapUpGoodConfig> data in mGoodConfigs)
            {
                // Each row's widgets are found by child name. If the template lacks one, Find
                // returns null and the following member access throws.
                GameObject goodItemObj = NGUITools.AddChild(mGrid, mPregoodItem);
                UILabel itemName = goodItemObj.transform.Find("goodItenName").GetComponent<UILabel>();
                UILabel itemNum = goodItemObj.transform.Find("goodItenNum").GetComponent<UILabel>();
                UILabel startTime = goodItemObj.transform.Find("goodItenStartTime").GetComponent<UILabel>();
                GameObject grid = goodItemObj.transform.Find("grid_obj").gameObject;
                GameObject nextTip = goodItemObj.transform.Find("NextGoodSprite").gameObject;
                itemName.text = KnapsackManager.GetInstance().GetItemName(data.Value.goodItem.GetItemType());
                itemNum.text = "x" + data.Value.goodNum;
                KnapsackItemController.Create(mPreItem, grid, data.Value.goodItem, true, false);
                if(isFirstNext && data.Value.startTime > GameManager.GetInstance().GetCurrentTime())
                {
                    isFirstNext = false;
                    nextTip.SetActive(true);
                }
                startTime.text = BJUtility.ConvertLongDateTime(data.Value.startTime).ToString(LanguageManager.GetInstance().GetText("SnapUpShowTimeLab"));
            }
            // The row template is hidden after cloning, and the grid is told to reposition the new
            // rows.
            mPregoodItem.SetActive(false);
            mGrid.GetComponent<UIGrid>().repositionNow = true;
        }

    }

}
