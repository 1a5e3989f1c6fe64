/*
 * Controls the train-action block of a panel: a grid of material costs, a coin cost label and an
 * action button. Create instantiates the prefab under a parent and fetches this controller. The
 * constructor then caches the child controls, hides the item template and wires the button.
 * RefreshData splits one RewardInfo's cost items. Non-coin items become grid entries cloned from
 * the template. The coin entry fills the label, coloured by whether the player can afford it. The
 * button only invokes the callback given to SetDoCallback.
 */
using UnityEngine;

namespace Base
{
    public class EquipDoTrainController
    {
        private const string EQUIP_DO_TRAIN_PATH = "Equip_DoTrain_Obj";
        /// <summary>
        /// NGUI colour code passed to GetColorStr when the coin cost is affordable; RED is used
        /// when it is not.
        /// </summary>
        private const string WIHITE = "FFFFFFFF";
        private const string RED = "FD7867FF";
        public GameObject costItemObj;
        public GameObject costGrid;
        public GameObject doBtn;

        public UILabel costCoinVal;
        public UILabel doTextLab;
        public UILabel costInfoText;

        private LSharpBehavior mBehavior;
        private SystemDelegate.VoidDelegate mDoCallback;

        public EquipDoTrainController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            costItemObj = mBehavior.GetCtrl("Cost_Info_Item");
            // The template stays hidden; KnapsackItemController.Create clones it for each material
            // entry.
            costItemObj.SetActive(false);
            costGrid = mBehavior.GetCtrl("Cost_Info_Item_Grid");
            doBtn = mBehavior.GetCtrl("Do_Train_Btn");
            costCoinVal = mBehavior.GetLabel("Do_Cost_Lab");
            doTextLab = mBehavior.GetLabel("Do_Train_Lab");
            costInfoText = mBehavior.GetLabel("Cost_Info_Text");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(doBtn).onClick = OnTrain;
        }

        public static EquipDoTrainController Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(EQUIP_DO_TRAIN_PATH);
            NGUIUtility.SetParent(go, parent);
            EquipDoTrainController controller = BaseBehavior.GetControllerObj<EquipDoTrainController>(go);
            return controller;
        }

        public void RefreshData(RewardInfo costInfo)
        {
            RefreshCostMatInfo(costInfo);
            RefreshCostIconInfo(costInfo);
        }

        public void RefreshDoText(string doText)
        {
            doTextLab.text = doText;
            // The action label and the cost info label receive the same text.
            costInfoText.text = doText;
        }

        public void RefreshCostMatInfo(RewardInfo costInfo)
        {
            // Old entries are purged before the null check, so a null cost leaves the grid empty.
            BJUtility.PurgeChildren(costGrid, false, false);
            if (costInfo == null)
            {
                return;
            }
            foreach (KnapsackItem item in costInfo.GetCostItems())
            {
                // The coin entry is shown by RefreshCostIconInfo in the label instead of in the
                // grid.
                if (item.GetItemType() == (int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN)
                {
                    continue;
                }
                GameObject ctrl = KnapsackItemController.Create(costItemObj, costGrid, item, false, false);
                KnapsackItemController itemCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(ctrl);
                itemCtrl.SetColorNumFormatWithKnapsackNum();
                // The handler captures this iteration's item and itemCtrl; closing the path panel
                // re-runs the held-count colouring for that entry.
                UIEventListener.Get(ctrl).onClick = (GameObject go) =>
                {
                    GetPathPanelController.Create(item.GetItemType()).
                        SetExitCallBack(itemCtrl.SetColorNumFormatWithKnapsackNum);
                };                
            }
            // Makes UIGrid lay out the new children on its next update.
            costGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        public void RefreshCostIconInfo(RewardInfo costInfo)
        {
            // If costInfo has no coin entry, costCoinVal is never written and keeps its previous
            // text.
            string moneyVal = string.Empty;
            if (costInfo == null)
            {
                costCoinVal.text = "0";
                return;
            }
            foreach (KnapsackItem item in costInfo.GetCostItems())
            {
                if (item.GetItemType() == (int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN)
                {
                    moneyVal = item.GetOffset().ToString();
                    if (KnapsackManager.GetInstance().IsItemEnough(item))
                    {
                        moneyVal = GetColorStr(WIHITE, moneyVal);
                    }
                    else
                    {
                        moneyVal = GetColorStr(RED, moneyVal);
                    }
                    // With several coin entries, the last one processed sets the label.
                    costCoinVal.text = moneyVal;
                }
            }            
        }

        public static string GetColorStr(string color, string str)
        {
            // Wraps text in an NGUI colour tag; for example, GetColorStr(RED, "500") gives
            // "[FD7867FF]500[-]".
            return "[" + color + "]" + str + "[-]";
        }

        public void SetDoCallback(SystemDelegate.VoidDelegate callback)
        {
            mDoCallback = callback;
        }

        public void OnTrain(GameObject go)
        {
            // With no callback set, a click does nothing.
            if (null != mDoCallback)
            {
                mDoCallback();
            }
        }
    }
}
