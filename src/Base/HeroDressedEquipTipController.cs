/*
 * Shows the tip for an equipment piece that is already worn and lets the player take it off.
 * Create adds a copy of a property prefab under the parent and moves it into the controller's
 * propSite. Init then loads the item through HeroEquipTipBLL, renders the base tip with the
 * dressed suit pieces lit, and shows the take-off button and background. When HeroManager reports
 * the equipment store as full, a take-off click is refused with a short tip; otherwise the BLL
 * removes the item and the owning tip panel is closed.
 */
using UnityEngine;
namespace Base
{
	public class HeroDressedEquipTipController
	{
        public UIButton getOffBtn;
        public GameObject bgObj;
        public GameObject propSite;
        public GameObject closeBtn;
        private HeroEquipmentBaseTipController mEquipBaseTip;
        private HeroEquipmentTipPanelController mTipPabel;
        private HeroEquipTipBLL mEquipTipBLL;
        
        private string mEquipId;

        private LSharpBehavior mBehavior;

        public HeroDressedEquipTipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            // Init must run before the take-off button is clicked, because the handler reads
            // mEquipTipBLL and mTipPabel, which Init sets.
            ListenerEvent();
        }

        private void InitModel()
        {
            getOffBtn = mBehavior.GetBtn("EquipmentTip_GetOff_Btn");
            bgObj = mBehavior.GetCtrl("EquipmentTip_PutedBg_Sprite");
            propSite = mBehavior.GetCtrl("EquipmentTip_PutedProp_Site");
            closeBtn = mBehavior.GetCtrl("EquipmentTip_PutedClose_Sprite");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(getOffBtn.gameObject).onClick = OnGetOffEquip;
        }

		public static HeroDressedEquipTipController Create(GameObject propObj, GameObject parent)
		{
			// The controller is taken from the parent, not from the added copy. The copy is then
			// reparented under that controller's propSite.
			GameObject obj = NGUITools.AddChild(parent, propObj);
			obj.SetActive(true);
			HeroDressedEquipTipController dressController = BaseBehavior.GetControllerObj<HeroDressedEquipTipController> (parent);
			NGUIUtility.SetParent(obj, dressController.propSite);
			return dressController;
		}

        /// <summary>
        /// tipPanel is kept so that a successful take-off can close it.
        /// </summary>
        public void Init(string equipId, HeroEquipmentTipPanelController tipPanel)
        {
            mTipPabel = tipPanel;
            mEquipId = equipId;
            InitBLL();
            InitBaseTip();
            ActiveObj();
        }

        public void ShowCompareView()
        {
            // In compare view only the close button is hidden.
            closeBtn.SetActive(false);
        }
        
        private void InitBLL()
        {
            mEquipTipBLL = new HeroEquipTipBLL();
            mEquipTipBLL.RefreshData(mEquipId);
        }

        private void InitBaseTip()
        {
            mEquipBaseTip = new HeroEquipmentBaseTipController(mBehavior, mEquipTipBLL);
            mEquipBaseTip.RefreshEquipText();
            mEquipBaseTip.ShowAlardyDressedEquips();
        }

        private void ActiveObj()
        {
            getOffBtn.gameObject.SetActive(true);
            bgObj.gameObject.SetActive(true);
        }

        private void OnGetOffEquip(GameObject go)
        {
            // A blocked take-off shows the weak tip and leaves the panel open.
            if (IsCannotGetOff())
            {
                return;
            }
            // The take-off is handed to the put-off action, and the panel closes right after it.
            mEquipTipBLL.OnGetOffEquipment();
            mTipPabel.OnClose();
        }

        private bool IsCannotGetOff()
        {
            if (mEquipTipBLL.IsCannotGetOff())
            {
				BasicWidgetFactory.GetInstance ().CreateWeakTip (LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.hero_equipment_limitNum.ToString()), true);
                return true;
            }
            return false;
        }
    }
}
