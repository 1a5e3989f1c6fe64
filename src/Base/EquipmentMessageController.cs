/*
 * Sets up the equipment message panel. Create instantiates the prefab under the shared panel
 * parent and binds the controller, and the constructor looks up four property sites by name.
 */
using UnityEngine;
namespace Base
{
    public class EquipmentMessageController
    {
        public const string EQUIP_MESSAGE_CONTROLLER = "EquipmentMessagePanel";
        private GameObject mPropObj;
        private GameObject mBaseProp;
        private GameObject mIntensifyObj;
        private GameObject mEnchantPropSite;
        private LSharpBehavior mBehavior;

        public int mEidolonId;

        private string mEquipId;

        public EquipmentMessageController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        /// <summary>
        /// A nonzero eidolonId is stored; 0 leaves the field at its default of 0.
        /// </summary>
        public static EquipmentMessageController Create(int eidolonId = 0)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_MESSAGE_CONTROLLER);
            NGUIUtility.SetParent(obj, FindObjBJUtility.panelParent.gameObject);
            EquipmentMessageController mCtrller = BaseBehavior.GetControllerObj<EquipmentMessageController>(obj);

            if (eidolonId != 0)
            {
                mCtrller.mEidolonId = eidolonId;
            }

            return mCtrller;
        }

        /// <summary>
        /// These names must match the prefab's child names, or the sites cannot be found.
        /// </summary>
        private void InitModel()
        {
            mPropObj = mBehavior.GetCtrl("EquipmentTip_Prop_Obj");
            mBaseProp = mBehavior.GetCtrl("Equip_BaseProp_Site");
            mIntensifyObj = mBehavior.GetCtrl("Equip_Intensify_site");
            mEnchantPropSite = mBehavior.GetCtrl("Equip_Enchant_site");
        }

        public void Init(string equipId)
        {

        }
    }
}
