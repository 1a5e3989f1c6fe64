/*
 * Controls a material slot on the upgrade screen: it loads its prefab, parents it, binds the icon,
 * star and level widgets plus an add-sign object, and lets callers read the held equipment id and
 * switch the add sign on or off.
 */
namespace Base
{
    public class EquipTrainMatItemController : BaseEquipTrainItem
    {
        private const string EQUIP_TRAIN_MAT_PATH = "Equip_Mat_Item_Obj";

        public UnityEngine.GameObject lightAddSign;
        #region Init

        public EquipTrainMatItemController(LSharpBehavior behavior) :
            base(behavior) { }


        protected override void InitModel()
        {
            iconMountChildWidget = behavior_.GetSprite("Equip_Mat_Icon");
            starLabel = behavior_.GetLabel("Equip_Mat_Star");
            intensifyLv = behavior_.GetLabel("Equip_Mat_Intensify_Lab");
            lightAddSign = behavior_.GetCtrl("Mat_Add_Sign");
        }

        static public EquipTrainMatItemController Create(UnityEngine.GameObject parent)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_TRAIN_MAT_PATH);
            NGUIUtility.SetParent(obj, parent);
            var ctrl = BaseBehavior.GetControllerObj<EquipTrainMatItemController>(obj);
            return ctrl;
        }
        #endregion

        public string GetEquipId()
        {
            // mInfoId is the field set by the base item class; this class never writes it.
            return this.mInfoId;
        }

        public void LightUpAddSign()
        {
            this.lightAddSign.SetActive(true);
        }

        public void DieOutAddSign()
        {
            this.lightAddSign.SetActive(false);
        }
    }
}
