/*
 * Runs the artifact rebirth tab. It lists the artifacts that may be recycled, meaning those not in
 * the lineup and not assisting. The player picks artifacts through a selection view or with
 * one-key select, and the first five picks appear in preview slots with the total cost and the
 * combined item return. Confirming sends the chosen uids to the server. mSelectEquips is the
 * shared selection that OnClickItem, the slots, the cost label and the reward preview all use.
 * Init must run before the buttons respond, because InitModel caches and wires the widgets.
 */
using System.Collections.Generic;
using SystemDelegate;
using System.Collections;

using UnityEngine;
namespace Base
{
    public class ArtifactRebirthController
    {
        public const string TAB_PREFAB_NAME = "artifact_rebirth_tab_obj";
        /// <summary>
        /// Prefix of the five slot widgets; InitModel looks up this name followed by 0 to 4.
        /// </summary>
        private const string ITEM_NAME = "BattleWeaponItem";

        private LSharpBehavior mBehavior;
        private GameObject mTabObj;
        private ListIsNullTipControl mNoneTipC;
        public VoidDelegate clearEidolonObj;
        private UILabel mSelectBtnLab, mRecycleBtnLab, mRebornCostVal;
        private GameObject mRebornLabDes, mRecycleLabDes;
        private UILabel mConfirmRecycleLab;

        private GameObject mSelectBtn, mRecycleBtn, mBaseMatGrid, mPreItem, mBaseSprite, mCostObj;

        public List<ArtifactInfo> mSelectEquips = new List<ArtifactInfo>();
        public List<ArtifactInfo> mAllCanRebirthInfos = new List<ArtifactInfo>();

        /// <summary>
        /// Amount of item 1002 charged for each recycled artifact, read once from config in
        /// InitModel.
        /// </summary>
        private int mRebornOneCost;
        private Dictionary<string, List<KnapsackItem>> mEquipItemRewardMap = new Dictionary<string, List<KnapsackItem>>();

        /// <summary>
        /// Five preview slots; RefreshView fills them from mSelectEquips in order and blanks the
        /// rest.
        /// </summary>
        private ArtifactItem[] preItems = new ArtifactItem[5];
        private GameObject[] mEquipItems = new GameObject[5];

        private ArtifactRecycleRewardInfo dataProcess = new ArtifactRecycleRewardInfo();
        public ArtifactRebirthController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

        }

        /// <summary>
        /// Instantiates and wires the tab prefab only the first time, detected by its absence under
        /// mBehavior. Every call resets the selection and rebuilds the candidate list and the view.
        /// </summary>
        public void Init()
        {
            if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null)
            {
                GameObject mSkinEquipObj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(mSkinEquipObj, mBehavior.gameObject);
                mBehavior.RecordUI(mSkinEquipObj.transform, true);
                InitModel();
            }
            mSelectEquips = new List<ArtifactInfo>();
            RefeshData();
            RefreshView();
        }
        public void InitModel()
        {
            for (int i = 0; i < mEquipItems.Length; i++)
            {
                mEquipItems[i] = mBehavior.GetCtrl(ITEM_NAME + i);
                // Renames each slot object to its index, "0" to "4".
                mEquipItems[i].name = i.ToString();
                preItems[i] = BaseBehavior.GetControllerObj<ArtifactItem>(mEquipItems[i]);
                preItems[i].InitRebirth(null);
                preItems[i].SetCallBacck(OnSelect);
            }

            // Uses the num of the first entry in the artifactRebornCostInfo config as the cost per
            // artifact.
            mRebornOneCost = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("artifactRebornCostInfo")).Get(0).Get("num").GetInt();
            mRebornLabDes = mBehavior.GetCtrl("equipment_reborn_desc");
            mRecycleLabDes = mBehavior.GetCtrl("equipment_recycle_desc");
            mBaseSprite = mBehavior.GetCtrl("equip_Base");
            mBaseMatGrid = mBehavior.GetCtrl("base_grid");
            mPreItem = mBehavior.GetCtrl("baseItem");
            mSelectBtn = mBehavior.GetCtrl("select_equip_btn");
            mRecycleBtn = mBehavior.GetCtrl("equip_recycle_btn");
            mSelectBtnLab = mBehavior.GetLabel("select_equip_btn_label");
            mRecycleBtnLab = mBehavior.GetLabel("equip_recycle_btn_label");

            mCostObj = mBehavior.GetCtrl("equipment_reborn_cost_obj");
            mRebornCostVal = mBehavior.GetLabel("equipment_reborn_cost_value");

            mConfirmRecycleLab = mBehavior.GetLabel("confirm_recycle_equipment_lab");
            mBaseSprite.SetActive(false);
            mCostObj.SetActive(false);
            mConfirmRecycleLab.text = LanguageManager.GetInstance().GetText("confirm_recycle_equipment_lab");
            ListenerEvent();
        }

        public void ListenerEvent()
        {
            UIEventListener.Get(mSelectBtn).onClick = OnOneKeySelect;
            UIEventListener.Get(mRecycleBtn).onClick = OnRecycle;
        }
        /// <summary>
        /// Slot click handler. When there are no candidates, it shows a tip instead of opening the
        /// selection view.
        /// </summary>
        public void OnSelect(GameObject go)
        {
            if (mAllCanRebirthInfos.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_artifact_can_assist"), true);
                return;
            }
            EquipRecycleSelectView.Create(this);
        }


        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefeshData()
        {
            // Candidates exclude the lineup artifact and any artifact with a non-zero assistId.
            // They are then bubble-sorted by exp descending, ties by star descending, then by
            // stepExp descending. For example, exp 500 with star 2 ranks before exp 500 with star
            // 1, which ranks before exp 300. A swap happens only when the right item ranks
            // strictly higher.
            mAllCanRebirthInfos.Clear();
            foreach (var item in EidolonManager.GetInstance().GetAllArtifactInfoDic())
            {
                if (item.Key!= EmbattleManager.GetInstance().lineupArtifact && item.Value.assistId == 0)
                {
                    mAllCanRebirthInfos.Add(item.Value);
                }
            }
            for (int m = 0; m < mAllCanRebirthInfos.Count; m++)
            {
                for (int n = 0; n < mAllCanRebirthInfos.Count - 1 - m; n++)
                {
                    if (mAllCanRebirthInfos[n].exp < mAllCanRebirthInfos[n + 1].exp)
                    {
                        ArtifactInfo mInfo = mAllCanRebirthInfos[n];
                        mAllCanRebirthInfos[n] = mAllCanRebirthInfos[n + 1];
                        mAllCanRebirthInfos[n + 1] = mInfo;
                        mInfo = null;
                    }
                    else if (mAllCanRebirthInfos[n].exp == mAllCanRebirthInfos[n + 1].exp
                        && mAllCanRebirthInfos[n].star < mAllCanRebirthInfos[n + 1].star)
                    {
                        ArtifactInfo mInfo = mAllCanRebirthInfos[n];
                        mAllCanRebirthInfos[n] = mAllCanRebirthInfos[n + 1];
                        mAllCanRebirthInfos[n + 1] = mInfo;
                        mInfo = null;

                    }
                    else if (mAllCanRebirthInfos[n].exp == mAllCanRebirthInfos[n + 1].exp
                        && mAllCanRebirthInfos[n].star == mAllCanRebirthInfos[n + 1].star
                        && mAllCanRebirthInfos[n].stepExp < mAllCanRebirthInfos[n + 1].stepExp)
                    {
                        ArtifactInfo mInfo = mAllCanRebirthInfos[n];
                        mAllCanRebirthInfos[n] = mAllCanRebirthInfos[n + 1];
                        mAllCanRebirthInfos[n + 1] = mInfo;
                        mInfo = null;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles one selection-view row in or out of the selection. The same info object is added
        /// or removed, so membership is by reference. Only the first five selected show in the
        /// slots, while the cost counts all of them.
        /// </summary>
        public void OnClickItem(GameObject go)
        {
            EquipRecycleSelectItemController mItemCtr = BaseBehavior.GetControllerObj<EquipRecycleSelectItemController>(go);
            if (mItemCtr.isSelect)
            {
                mItemCtr.SetSelect(false);
                mSelectEquips.Remove(mItemCtr.mArtifactInfo);
            }
            else
            {
                mSelectEquips.Add(mItemCtr.mArtifactInfo);
                mItemCtr.SetSelect(true);
            }

        }

        /// <summary>
        /// Checks the held count of item 1002 against the cost per artifact times the selection
        /// size before asking for confirmation. For example, a cost of 10 with 3 selected needs 30;
        /// holding 25 shows a not-enough tip instead of the dialog.
        /// </summary>
        void OnRecycle(GameObject go)
        {
            if (mSelectEquips.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("please_select_artifact_recycle"), true);
                return;
            }
            KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
            int hasDebris = item.GetNum();
            string confirmStr = LanguageManager.GetInstance().GetText("artifact_confirm_reborn_tip");
            int needNum = mRebornOneCost * mSelectEquips.Count;
            if (hasDebris < needNum)
            {
                WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(),true), true);
                return;
            }
            CostDialogController.Create(confirmStr,needNum,OnConfirmReborn,1002)
             .SetAutoClose(true);

        }

        void OnConfirmReborn(GameObject go)
        {
            // Sends every selected uid in one ARTIFACT_RECYCLE request, together with the player's
            // gpId.
            JsonValue contentJson = JsonValue.Array();

            for (int i = 0; i < mSelectEquips.Count; i++)
            {
                contentJson.Add(mSelectEquips[i].uid);
            }

            // Both delegates passed to the command are RecycleSuccess, which checks the sc code
            // itself.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ARTIFACT_RECYCLE, new NetDelegate(RecycleSuccess), new NetDelegate(RecycleSuccess));
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("ids", contentJson);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// On sc 0, applies the currency rewards in the reply and removes the recycled artifacts
        /// from the manager. For any code, it clears the selection and rebuilds the candidate list
        /// and the view from the manager's data.
        /// </summary>
        void RecycleSuccess(JsonValue json)
        {
            if (json.Get("sc").GetInt() == 0)
            {
                RewardManager.GetInstance().ProcessCurrency(json, true, false);
                foreach (var item in mSelectEquips)
                {
                    EidolonManager.GetInstance().RemoveArtifactInfo(item.uid);
                }
            }
            mSelectEquips = new List<ArtifactInfo>();
            RefeshData();
            RefreshView();
        }

        /// <summary>
        /// Replaces the selection with the first five candidates, which after RefeshData's sort are
        /// those with the most exp. With fewer candidates the selection is shorter.
        /// </summary>
        void OnOneKeySelect(GameObject go)
        {
            if (mAllCanRebirthInfos.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_artifact_can_assist"), true);
                return;
            }
            mSelectEquips = new List<ArtifactInfo>();

            for (int i = 0; i < 5; i++)
            {
                if (i < mAllCanRebirthInfos.Count)
                {
                    mSelectEquips.Add(mAllCanRebirthInfos[i]);
                }
            }
            RefreshView();
        }

        /// <summary>
        /// Fills the five slots from the selection in order, empties the rest, and shows the cost
        /// as selection size times cost per artifact.
        /// </summary>
        public void RefreshView()
        {
            for (int i = 0; i < 5; i++)
            {
                if (i < mSelectEquips.Count)
                {
                    preItems[i].InitRebirth(mSelectEquips[i]);
                }
                else
                {
                    preItems[i].InitRebirth(null);
                }
            }
            mRebornCostVal.text = (mSelectEquips.Count * mRebornOneCost).ToString();

            RefreshReward();
        }

        /// <summary>
        /// 刷新回收奖励界面
        /// </summary>
        void RefreshReward()
        {
            // Rebuilds the preview grid from scratch and merges each selected artifact's return
            // into one list. The cost object is switched on as soon as any artifact is selected.
            BJUtility.PurgeChildren(mBaseMatGrid, false, false);
            List<KnapsackItem> reward = new List<KnapsackItem>();
            for (int i = 0; i < mSelectEquips.Count; i++)
            {
                mCostObj.SetActive(true);
                EquipmentRecycleRewardInfo.AddReward(reward, dataProcess.GetRecycleReward(mSelectEquips[i]));
            }
            NewMethod(reward);
        }
        /// <summary>
        /// Clones the hidden template mPreItem once per reward item. The template is switched on
        /// while cloning so the clones start active, and switched off again afterwards.
        /// </summary>
        private void NewMethod(List<KnapsackItem> list)
        {
            mPreItem.SetActive(true);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = GameObject.Instantiate(mPreItem);
                NGUIUtility.SetParent(go, mBaseMatGrid);
                KnapsackItemController ctr = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                ctr.Refresh(list[i], false, false);

                /*设置item的名字
                 * 稀有度 3-1
                 */
                if (KnapsackManager.GetInstance().IsEquipmentKnapsack(list[i].GetItemType()))
                {
                    ctr.RefreshEquipmentStar(0, "xx|");
                }
                else
                {
                    if (WarehouseManager.GetInstance().GetItemPriceConfig(list[i].GetItemType()) != null)
                    {
                        // Names a non-equipment item 6 minus its quality, so quality 4 gives "2";
                        // an item with no price config is named "3".
                        go.name = (6
                            - WarehouseManager.GetInstance().GetItemPriceConfig(list[i].GetItemType()).GetQuality()).ToString();
                    }
                    else
                    {
                        go.name = 3.ToString();
                    }
                }
            }
            // An empty reward list shows the empty-list tip, which is created once and reused, and
            // hides the base sprite. Otherwise the tip is hidden and the base sprite shown.
            if (list.Count <= 0)
            {
                if (mNoneTipC != null)
                {
                    mNoneTipC.ShowTip();
                }
                else
                {
                    mNoneTipC = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),
                    mBehavior.GetCtrl("baseDragCollider"), true);

                }
                mBaseSprite.SetActive(false);
            }
            else
            {
                if (mNoneTipC != null)
                {
                    mNoneTipC.HintTip();
                }
                mBaseSprite.SetActive(true);
            }
            mPreItem.SetActive(false);
            // Repositions the grid now and again one frame later through GridReposition.
            mBaseMatGrid.GetComponent<UIGrid>().Reposition();
            mBehavior.StartCoroutine(GridReposition());
        }

        IEnumerator GridReposition()
        {
            yield return 0;
            mBaseMatGrid.GetComponent<UIGrid>().Reposition();
        }
    }


}
