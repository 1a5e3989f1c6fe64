/*
 * Drives the equipment detail popup. Create instantiates its prefab under the shared panel parent.
 * The constructor binds the widget fields inherited from HeroEquipmentBaseProp and routes both the
 * confirm and the close button to OnClose. Init stores the id and calls GetEquipmentValue to fill
 * the view.
 */
using UnityEngine;

namespace Base
{
    public class EquipmentTipController : HeroEquipmentBaseProp
    {
        public GameObject closeBtn;
        public GameObject sureBtn;
        private UIComponent mRoot;
        public EquipmentTipController(LSharpBehavior behavior) : base(behavior)
        {
            InitModel();
        }

        /// <summary>
        /// Assigns the base class's widget fields before Init calls GetEquipmentValue, so the
        /// constructor must finish first.
        /// </summary>
        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            equipmentIcon = mBehavior.GetSprite("Equip_Icon_Sprite");
            equimentName = mBehavior.GetLabel("Equip_Name_Label");
            equipmentStarParent = mBehavior.GetLabel("Equip_Star_Label");
            equipmentIntensifyLv = mBehavior.GetLabel("Equip_IntensifyNum_Label");
            basePropItem = mBehavior.GetCtrl("Equip_BasePropItem_Obj");
            basePropTable = mBehavior.GetCtrl("Equip_BasePropList_Tabel");
            intensifyPropItem = mBehavior.GetCtrl("Equip_IntensifyProp_Obj");
            intensifyTable = mBehavior.GetCtrl("Equip_IntensifyList_Table");
            closeBtn = mBehavior.GetCtrl("Equip_Close_Sprite");
            equipmentDesc = mBehavior.GetLabel("Equip_Desc_Obj");
            sureBtn = mBehavior.GetCtrl("EquipmentTip_Sure_Btn");
            UIEventListener.Get(sureBtn).onClick = OnClose;
            UIEventListener.Get(closeBtn).onClick = OnClose;
		}

		public static EquipmentTipController Create(string equipId)
		{
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject("PreEquipDetailPanel");
			NGUIUtility.SetParent(gameObj, FindObjBJUtility.panelParent.gameObject);
			EquipmentTipController tipController = BaseBehavior.GetControllerObj<EquipmentTipController>(gameObj);
			// Init runs only after the controller exists, so mEquipId is set just before
			// GetEquipmentValue is called.
			tipController.Init(equipId);
			return tipController;
		}

		private void Init (string equipId)
		{
			this.mEquipId = equipId;
			GetEquipmentValue();
		}

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void OnClose(GameObject go)
        {
            // Both buttons end the root UIComponent; the clicked object itself is ignored.
            mRoot.End();
        }
    }
}
