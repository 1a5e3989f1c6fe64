/*
 * Controls the target slot of the upgrade screen, built the same way as a material slot but with
 * three sign objects for its add indicator. LightUpAddSign and DieOutAddSign each leave exactly
 * one of the light and dim signs active.
 */
namespace Base
{
    public class EquipTrainTargetItemController : BaseEquipTrainItem
    {
        private const string TARGET_ITEM_PATH = "Equip_Target_Item_Obj";

        public UnityEngine.GameObject lightAddSign;

        public UnityEngine.GameObject bgSign;

        public UnityEngine.GameObject dieAddSign;

        #region Init
        public EquipTrainTargetItemController(LSharpBehavior behavior) :
            base(behavior){}

        protected override void InitModel()
        {
            iconMountChildWidget = behavior_.GetSprite("Equip_Target_Icon");
            starLabel = behavior_.GetLabel("Equip_Target_Star");
            intensifyLv = behavior_.GetLabel("Equip_Target_Intensify_Lab");
            lightAddSign = behavior_.GetCtrl("Add_Sign_Light");
            bgSign = behavior_.GetCtrl("Add_Sign_Bg_1");
            dieAddSign = behavior_.GetCtrl("Add_Sign_Die");
 
        }

        static public EquipTrainTargetItemController Create(UnityEngine.GameObject parent)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(TARGET_ITEM_PATH);
            NGUIUtility.SetParent(obj, parent);
            var ctrl = BaseBehavior.GetControllerObj<EquipTrainTargetItemController>(obj);
            return ctrl;
        }
        #endregion

        /// <summary>
        /// Both state methods hide bgSign and neither shows it again, so the background sign keeps
        /// its prefab state only until the first of them runs.
        /// </summary>
        public void LightUpAddSign()
        {
            this.lightAddSign.SetActive(true);
            this.dieAddSign.SetActive(false);
            this.bgSign.SetActive(false);
        }

        public void DieOutAddSign()
        {
            this.lightAddSign.SetActive(false);
            this.dieAddSign.SetActive(true);
            this.bgSign.SetActive(false);
        }
    }
}
