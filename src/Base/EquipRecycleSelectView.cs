/*
 * Lists the items that can be picked for recycling or rebirth in a scrolling endless list, one row
 * per item. Each time a row is filled, its selected state is set again from the owning
 * controller's selection. Create binds either an EquipmentRecycleController or an
 * ArtifactRebirthController and builds the list straight away, and the tab state on
 * EidolonRebirthController decides which kind of item is listed. Clicks on rows go directly to the
 * owning controller's OnClickItem, and every close button asks the bound controller to redraw
 * before the panel ends.
 */
namespace Base
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public class EquipRecycleSelectView
    {
        const string GUI_PATH = "EquipRecycleSelectPanel";
        LSharpBehavior mBehavior;
        List<EidolonConfig> eidolonArray_;
        GameObject mPreItem;
        GameObject mParentGrid;
        GameObject mCancelBtn;
        GameObject mConfirmBtn;
        GameObject mCloseBtn;
        private Dictionary<string, EquipRecycleSelectItemController> mList = new Dictionary<string, EquipRecycleSelectItemController>();
        public EquipRecycleSelectView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mCancelBtn = mBehavior.GetCtrl("cancel_btn");
            mConfirmBtn = mBehavior.GetCtrl("confirmed_btn");
            mCloseBtn = mBehavior.GetCtrl("eidolon_book_close_btn");
            mPreItem = mBehavior.GetCtrl("equip_item");
            mParentGrid = mBehavior.GetCtrl("equip_grid");
            // The endless list reuses row objects cloned from mPreItem and calls the matching init
            // callback with each row and its index into the current data list.
            mTempMultiEndless = new UIMultiEndlessList(mBehavior, 3, "all");
            mTempMultiEndless.subItemGrid.cellWidth = 480f;
            ListenerEvent();
        }
        EquipmentRecycleController mParCtr;
        ArtifactRebirthController mArtifactReCtr;
        /// <summary>
        /// Sets only mParCtr, which the equipment, medal and fashion lists read from.
        /// </summary>
        public static EquipRecycleSelectView Create(EquipmentRecycleController ctr)
        {
            GameObject temple = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EquipRecycleSelectView equipRecycleSelectView = temple.GetControllerObj<EquipRecycleSelectView>();
            equipRecycleSelectView.mParCtr = ctr;
            equipRecycleSelectView.RefreshList();
            return equipRecycleSelectView;
        }

        /// <summary>
        /// Sets only mArtifactReCtr, which the artifact list reads.
        /// </summary>
        public static EquipRecycleSelectView Create(ArtifactRebirthController ctr)
        {
            GameObject temple = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EquipRecycleSelectView equipRecycleSelectView = temple.GetControllerObj<EquipRecycleSelectView>();
            equipRecycleSelectView.mArtifactReCtr = ctr;
            equipRecycleSelectView.RefreshList();
            return equipRecycleSelectView;
        }

        /// <summary>
        /// Confirm, cancel and close all run OnClose, so each of them only asks the controller to
        /// redraw and then closes the panel.
        /// </summary>
        private void ListenerEvent()
        {
            UIEventListener.Get(mCancelBtn).onClick = OnClose;
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mConfirmBtn).onClick = OnClose;
        }

        /// <summary>
        /// Tab states 1 and 2 both list equipment, 3 lists medals, 4 fashions and 5 artifacts. Any
        /// other value leaves the list uninitialised before the grid is repositioned.
        /// </summary>
        void RefreshList()
        {
            switch (EidolonRebirthController.mTabState)
            {
                case 1:
                case 2:
                    Equip();
                    break;
                case 3:
                    Medal();
                    break;
                case 4:
                    Fashion();
                    break;
                case 5:
                    Artifact();
                    break;
            }
            mParentGrid.GetComponent<UIGrid>().Reposition();
        }

        UIMultiEndlessList mTempMultiEndless;
        List<ArtifactInfo> artifactInfos;
        void Artifact()
        {
            // The list is kept in a field so that OnArtifactInit can index it by realIndex.
            artifactInfos = mArtifactReCtr.mAllCanRebirthInfos;
            mTempMultiEndless.Init(OnArtifactInit, artifactInfos.Count, mPreItem);
        }

        /// <summary>
        /// Rows are reused, so the selected state is set on every fill, to true or false; setting
        /// it only when selected would let a reused row keep an old highlight.
        /// </summary>
        void OnArtifactInit(GameObject itemObj, int realIndex)
        {
            EquipRecycleSelectItemController controller = itemObj.GetControllerObj<EquipRecycleSelectItemController>();
            controller.SetListenerEvent(mArtifactReCtr.OnClickItem);
            controller.RefreshA(artifactInfos[realIndex]);
            if (mArtifactReCtr.mSelectEquips.Contains(artifactInfos[realIndex]))
            {
                controller.SetSelect(true);
            }
            else
            {
                controller.SetSelect(false);
            }
        }

        List<int> fashionList;
        void Fashion()
        {
            fashionList = mParCtr.GetFashionList();
            // fashionList is kept in a field so that OnFahsionInit can index it by realIndex.
            mTempMultiEndless.Init(OnFahsionInit, fashionList.Count, mPreItem);
        }

        void OnFahsionInit(GameObject go, int realIndex)
        {
            EquipRecycleSelectItemController controller = go.GetControllerObj<EquipRecycleSelectItemController>();
            controller.SetListenerEvent(mParCtr.OnClickItem);
            controller.RefreshF(fashionList[realIndex]);
            if (mParCtr.GetSelsctFashionList().Contains(fashionList[realIndex]))
            {
                controller.SetSelect(true);
            }
            else
            {
                controller.SetSelect(false);
            }
        }

        private MedalInfo[] madelList;
        void Medal()
        {
            madelList = mParCtr.GetMedalList();
            mTempMultiEndless.Init(OnMadelInit, madelList.Length, mPreItem);
        }

        void OnMadelInit(GameObject go, int realIndex)
        {
            EquipRecycleSelectItemController controller = go.GetControllerObj<EquipRecycleSelectItemController>();
            controller.SetListenerEvent(mParCtr.OnClickItem);
            controller.RefreshE(null, madelList[realIndex]);
            if (mParCtr.GetSelsctMedalList().Contains(madelList[realIndex]))
            {
                controller.SetSelect(true);
            }
            else
            {
                controller.SetSelect(false);
            }
        }

        HeroEquipmentInfo[] eList;
        void Equip()
        {
            // eList is kept in a field so that OnEquipInit can index it; tab states 1 and 2 both
            // read it from GetList.
            eList = mParCtr.GetList();
            mTempMultiEndless.Init(OnEquipInit, eList.Length, mPreItem);
        }

        void OnEquipInit(GameObject go, int realIndex)
        {
            EquipRecycleSelectItemController controller = go.GetControllerObj<EquipRecycleSelectItemController>();
            controller.SetListenerEvent(mParCtr.OnClickItem);
            controller.RefreshE(eList[realIndex]);
            if (mParCtr.GetSelsctList().Contains(eList[realIndex]))
            {
                controller.SetSelect(true);
            }
            else
            {
                controller.SetSelect(false);
            }
        }

        /// <summary>
        /// Whichever controller was bound redraws first; then the UIComponent on the panel ends it.
        /// </summary>
        void OnClose(GameObject go)
        {
            if (mParCtr != null)
            {
                mParCtr.RefreshView();
            }
            if (mArtifactReCtr != null)
            {
                mArtifactReCtr.RefreshView();
            }
            mBehavior.gameObject.GetComponent<UIComponent>().End();
        }
    }

}
