/*
 * Root controller of the equipment tip panel. Create loads the prefab under the panel parent; the
 * constructor then finds the widgets, lists both sites for ResumeParent, and subscribes to
 * "NextFrame" so the guide can be told the panel is ready. Init and InitDetailTip open the tip,
 * and because IsDressed returns false, OpenEquipmentTip builds a knapsack tip under knapsackSite.
 * A dressed tip appears only through OnCompareEquip. Closing ends the root UIComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class HeroEquipmentTipPanelController
    {
        UIComponent mRoot;
        
        public GameObject propObj;
        public GameObject putedSite;
        public GameObject knapsackSite;
        public GameObject tweenObj;
        public GameObject bagBtns;
        public GameObject dressBtns;
        public GameObject sureCloseBtn;
        public GameObject closeBtn;

        /// <summary>
        /// Guards only OnClick, so only the first click closes the panel; OnClose and ExitPanel do
        /// not check it.
        /// </summary>
        bool isClose_ = false;

        HeroInfoController mInfoController;

        string mEquipId;
        HeroDressedEquipTipController mDressedTipController;
        HeroKnapsackEquipTipController mKnapsacktipController;
        LSharpBehavior mBehavior;

        List<GameObject> openObjs = new List<GameObject>();
        public HeroEquipmentTipPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            InitAnim();
            ListenerEvent();
        }

        void ListenerEvent()
        {
            // The listener is registered under this behavior's instance id as a string.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.GetInstanceID().ToString());
        }

        void NextFrame(GameObject go)
        {
            // Completes the guide readiness that Init registered with
            // GuidePause.AddReadyComponent.
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            propObj = mBehavior.GetCtrl("EquipmentTip_Prop_Obj");
            putedSite = mBehavior.GetCtrl("EquipmentTip_PutedOffest_Obj");
            knapsackSite = mBehavior.GetCtrl("EquipmentTip_Offest_Obj");
            closeBtn = mBehavior.GetCtrl("EquipmentTip_Close_Sprite");
            bagBtns = mBehavior.GetCtrl("EquipmentTip_BottomBtn_Obj");
            dressBtns = mBehavior.GetCtrl("EquipmentTip_GetOff_Btn");
            sureCloseBtn = mBehavior.GetCtrl("EquipmentTip_Close_Btn");
        }

        public static HeroEquipmentTipPanelController Create()
        {
            GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject("EquipmentTipPanel");
            NGUIUtility.SetParent(gameObj, FindObjBJUtility.panelParent.gameObject);
            HeroEquipmentTipPanelController ctrl = BaseBehavior.GetControllerObj<HeroEquipmentTipPanelController>(gameObj);
            return ctrl;
        }
        
        /// <summary>
        /// Read-only mode: the bag and dress buttons are hidden and only the close button is shown.
        /// mInfoController is not set here, so GetHeroInfoController returns null in this mode.
        /// </summary>
        public void InitDetailTip(string equipId)
        {
            mEquipId = equipId;
            OpenEquipmentTip();
            bagBtns.SetActive(false);
            dressBtns.SetActive(false);
            sureCloseBtn.SetActive(true);
            // Assigning onClick replaces any handler already on the button.
            UIEventListener.Get(sureCloseBtn).onClick = ExitPanel;
        }
        public void Init(string equipId, HeroInfoController infoController)
        {
            GuidePause.AddReadyComponent(mBehavior.gameObject);
            mEquipId = equipId;
            mInfoController = infoController;
            OpenEquipmentTip();
        }

        bool IsDressed()
        {
            return false;
        }

        void InitAnim()
        {
            // Both sites are handed to BJUtility.ResumeParent when the compare view is restored.
            openObjs.Add(knapsackSite);
            openObjs.Add(putedSite);
        }
        void OpenEquipmentTip()
        {
            if (IsDressed())
            {
                mDressedTipController = HeroDressedEquipTipController.Create(propObj, putedSite);
                mDressedTipController.Init(mEquipId, this);
                mDressedTipController.bgObj.SetActive(false);
            }
            else
            {
                mKnapsacktipController = HeroKnapsackEquipTipController.Create(propObj, knapsackSite);
                mKnapsacktipController.Init(mEquipId, this);
            }
        }
        public void OnCompareEquip(string compareEquipId)
        {
            // Creating the dressed tip is what makes IsShowCompare return true, and the knapsack
            // tip checks that to refuse a second comparison.
            mDressedTipController = HeroDressedEquipTipController.Create(propObj, putedSite);
            mDressedTipController.Init(compareEquipId, this);
            mDressedTipController.ShowCompareView();
            BJUtility.OpenTween(putedSite, knapsackSite, mBehavior.gameObject, -100);
        }

        public void ResumeParent()
        {
            BJUtility.ResumeParent(openObjs, mBehavior.gameObject);
        }

        public void HideCompare()
        {
            ResumeParent();
        }

        public bool IsShowCompare()
        {
            if(mDressedTipController != null)
            {
                return true;
            }
            return false;
        }

        public HeroInfoController GetHeroInfoController()
        {
            return mInfoController;
        }
        public void OnClick()
        {
            Debug.Log("[ClickTip]");
            if (isClose_)
            {
                return;
            }
            isClose_ = true;
            OnClose();
        }
        public void OnClose()
        {
            mRoot.End();
        }

        public void ExitPanel(GameObject go)
        {
            OnClose();
        }
    }
}
