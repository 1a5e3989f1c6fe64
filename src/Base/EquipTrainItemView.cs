/*
 * Wraps one equipment cell in the training list: it finds its sprites, labels and marker objects
 * by name, and exposes toggles that the list view drives. Dimming lowers the icon-site widget's
 * alpha, while the dressed marker, the checked marker and the whole cell are switched by
 * activating or deactivating GameObjects.
 */
namespace Base
{
    public class EquipTrainItemView : BaseEquipTrainItem
    {
        /// <summary>
        /// Alpha applied by ShowMaskSign; HideMaskSign restores full opacity with 1.
        /// </summary>
        public const float MASK_ALPHA = 0.5f;

        public UnityEngine.GameObject putedSign;

        public UnityEngine.GameObject checkedSign;

        public UIWidget maskSign;
        public EquipTrainItemView(LSharpBehavior behavior) :
            base(behavior){}

        protected override void InitModel()
        {
            iconMountChildWidget = this.behavior_.GetSprite("EquipTrain_Icon_Sprite");
            starLabel = this.behavior_.GetLabel("EquipTrain_Star_Label");
            putedSign = this.behavior_.GetCtrl("EquipTrain_Puted_Sprite");
            // Both markers start hidden, so a fresh cell shows neither dressed nor checked until
            // the list calls ShowDressSign or ShowCheckedView.
            this.putedSign.SetActive(false);
            checkedSign = this.behavior_.GetCtrl("EquipTrain_Selected_Sprite");
            this.checkedSign.SetActive(false);
            intensifyLv = this.behavior_.GetLabel("EquipTrain_IntensifyLv");
            this.maskSign = behavior_.GetCtrl("EquipTrain_Icon_Site").GetComponent<UIWidget>();
        }

        static public EquipTrainItemView Create(UnityEngine.GameObject parent, UnityEngine.GameObject preObj)
        {
            // Clones the template under the parent; a clone keeps the template's active state,
            // hence the explicit SetActive(true).
            UnityEngine.GameObject obj = NGUITools.AddChild(parent, preObj);
            obj.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<EquipTrainItemView>(obj);  
            return ctrl;
        }

        public void ShowMaskSign()
        {
            this.maskSign.alpha = MASK_ALPHA;
        }

        public void HideMaskSign()
        {
            this.maskSign.alpha = 1;
        }

        public void ShowDressSign()
        {
            this.putedSign.SetActive(true);
        }

        public void ShowCheckedView()
        {
            this.checkedSign.SetActive(true);
        }

        public void CancelCheckView()
        {
            this.checkedSign.SetActive(false);
        }

        public void HideMe()
        {
            behavior_.gameObject.SetActive(false);
        }

        public void ShowMe()
        {
            behavior_.gameObject.SetActive(true);
        }
    }
}
