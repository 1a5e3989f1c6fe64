/*
 * Tip for a piece in the bag, with put-on, auto-put-on, compare and sell buttons. Init refreshes a
 * HeroEquipTipBLL with the id, builds the shared base tip from it, and then sets up the buttons
 * and backgrounds. Each button handler asks the BLL whether the action is blocked; if so it shows
 * a weak tip and stops, otherwise it acts and usually closes the panel.
 */
using UnityEngine;

namespace Base
{
    public class HeroKnapsackEquipTipController
    {
        public UIButton putBtn;
        public UIButton compareBtn;
        public UIButton sellBtn;
        public UIButton autoPutOnBtn;

        public GameObject btnObjs;

        public GameObject bgObj;
        public GameObject canAutoPutOnBg;
        public GameObject cannotAutoPutOnBg;

        public UILabel canAutoPutOnLab;
        public UILabel cannotAutoPutOnLab;

        public GameObject propSite;

        HeroEquipmentBaseTipController mEquipBaseTip;
        HeroEquipmentTipPanelController mEquipTipPanel;

        HeroEquipTipBLL mEquipTipBLL;

        string mEquipId;

        LSharpBehavior mBehavior;

        public HeroKnapsackEquipTipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        void InitModel()
        {
            putBtn = mBehavior.GetBtn("EquipmentTip_PuteOn_Btn");
            compareBtn = mBehavior.GetBtn("EquipmentTip_Compare_Btn");
            sellBtn = mBehavior.GetBtn("EquipmentTip_Sell_Btn");
            btnObjs = mBehavior.GetCtrl("EquipmentTip_BottomBtn_Obj");
            bgObj = mBehavior.GetCtrl("EquipmentTip_Bg_Sprite");
            canAutoPutOnBg = mBehavior.GetCtrl("EquipmentTip_AutoPutOnBg_Sprite");
            cannotAutoPutOnBg = mBehavior.GetCtrl("EquipmentTip_CannotAutoPutOnBg_Sprite");
            cannotAutoPutOnLab = mBehavior.GetLabel("EquipmentTip_CannotAutoPutOn_Label");
            autoPutOnBtn = mBehavior.GetBtn("EquipmentTip_AutoPuteOn_Btn");

            propSite = mBehavior.GetCtrl("EquipmentTip_PropSite");
        }

        void ListenerEvent()
        {
            UIEventListener.Get(putBtn.gameObject).onClick = OnPutOnEquip;
            UIEventListener.Get(compareBtn.gameObject).onClick = OnCompareEquip;
            UIEventListener.Get(sellBtn.gameObject).onClick = OnSellConfirm;
            UIEventListener.Get(autoPutOnBtn.gameObject).onClick = OnAutoPutOnEquip;
        }

        public static HeroKnapsackEquipTipController Create(GameObject preObj, GameObject parent)
        {
            GameObject gameObj = NGUITools.AddChild(parent, preObj);
            gameObj.SetActive(true);
            // The controller comes from the parent site, not from the new instance, and the
            // instance is then moved under that controller's propSite.
            HeroKnapsackEquipTipController ctrl = BaseBehavior.GetControllerObj<HeroKnapsackEquipTipController>(parent);
            NGUIUtility.SetParent(gameObj, ctrl.propSite);
            return ctrl;
        }

        public void Init(string equipId, HeroEquipmentTipPanelController tipPanel)
        {
            mEquipTipPanel = tipPanel;
            mEquipId = equipId;
            // InitBLL must run first, because the base tip's constructor reads GetEquipInfo from
            // the refreshed BLL.
            InitBLL();
            InitBaseTip();
            ActiveObj();
            RefreshText();
        }

        void RefreshText()
        {
        }
        
        void InitBLL()
        {
            mEquipTipBLL = new HeroEquipTipBLL();
            mEquipTipBLL.RefreshData(mEquipId);
        }

        void InitBaseTip()
        {
            mEquipBaseTip = new HeroEquipmentBaseTipController(mBehavior, mEquipTipBLL);
            mEquipBaseTip.RefreshEquipText();
            // The bag view shows the owned suit pieces with the "already dressed" label hidden.
            mEquipBaseTip.ShowAlardyHaveEquips();
        }

        void ActiveObj()
        {
            btnObjs.gameObject.SetActive(true);
            bgObj.gameObject.SetActive(true);
            // The backgrounds are swapped only when auto-put-on is blocked; otherwise they stay as
            // the prefab has them.
            if (mEquipTipBLL.IsCannotAutoPutOn())
            {
                canAutoPutOnBg.SetActive(false);
                cannotAutoPutOnBg.SetActive(true);
                cannotAutoPutOnLab.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The auto-put-on check comes first, so when both conditions hold only its message is
        /// shown; the level limit also blocks auto-put-on.
        /// </summary>
        bool IsCannotAutoPutOn()
        {
            if (mEquipTipBLL.IsCannotAutoPutOn())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(
                    LanguageHeroInfoKey.hero_equipmeng_Cannot_AutoPutOn.ToString()
                ), true);
                return true;
            }
            else if (mEquipTipBLL.IsCannotPutOn())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(
                    LanguageHeroInfoKey.hero_equipment_put_limitLv.ToString()
                ), true);
                return true;
            }
            return false;
        }

        void OnPutOnEquip(GameObject go)
        {
            if (IsCannotPutOn())
            {
                return;
            }
            mEquipTipBLL.OnPutOnEquipment();
            // The panel closes only after the BLL has handled the put-on.
            mEquipTipPanel.OnClose();
        }

        bool IsCannotPutOn()
        {
            if (mEquipTipBLL.IsCannotPutOn())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(
                                    LanguageHeroInfoKey.hero_equipment_put_limitLv.ToString()
                                ), true);
                return true;
            }

            return false;
        }

        void OnAutoPutOnEquip(GameObject go)
        {
            if (IsCannotAutoPutOn())
            {
                return;
            }
            mEquipTipBLL.OnAutoPutOnEquipment();
            mEquipTipPanel.OnClose();
        }

        void OnCompareEquip(GameObject go)
        {
            // Short-circuit order: with no worn piece of the same category, a message is shown;
            // when a comparison is already open, the call returns silently.
            if (IsNotHaveSameCategoryEquip() || mEquipTipPanel.IsShowCompare())
            {
                return;
            }
            mEquipTipPanel.OnCompareEquip(mEquipTipBLL.GetSameCategoryEquipId());
        }

        bool IsNotHaveSameCategoryEquip()
        {
            if (mEquipTipBLL.GetSameCategoryEquipId() == string.Empty) 
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(
                        LanguageHeroInfoKey.hero_no_equipment_compare.ToString()
                    ), true);
                return true;
            }
            return false;
        }

        void OnSellConfirm(GameObject go)
        {
            string title = LanguageManager.GetInstance().GetText("wis_tilte_name_label");
            // OnSellEquip runs when the dialog is confirmed; no handler is given for the other
            // choice.
            TalraTo.ConfirmDlg.CreateConfirm(OnSellEquip, null, title);
        }

        void OnSellEquip(GameObject go)
        {
            JsonValue json = HeroSellEquipBLL.ConvertEquipToJson(mEquipTipBLL.GetEquipInfo());

            // SellEquipRefresh is the action's callback, so the panel is closed there rather than
            // here.
            SellEquipAction sellAction = new SellEquipAction(json, SellEquipRefresh);
            sellAction.OnSellEquipment();
        }

        void SellEquipRefresh()
        {
            // Reports the sold piece's category to the hero info controller before closing the
            // panel.
            mEquipTipPanel.GetHeroInfoController().SellOneEquipment(mEquipTipBLL.GetEquipInfo().GetEquipmentCategroyInt());
            mEquipTipPanel.OnClose();
        }
    }
}
