/*
 * Panel showing the name, description and bonus list of the suit selected in SuitHandbookManager.
 * Create instantiates it from the SuitIntroducePanel asset. Init waits for the root's NextFrame
 * event before it binds widgets and reads the selection.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
    public class SuitIntroduceInfoController
    {
        private const string GUI_PATH = "SuitIntroducePanel";
        private LSharpBehavior behavior_;
        private UIComponent root_;
        private UITable propTable_;
        private BJLanguageTextPair suitNameLabel_;
        private BJLanguageTextPair suitIntroduceLabel_;
        private GameObject preSinglePropItem_;
        private GameObject preSingleAdditionItem_;

        public SuitIntroduceInfoController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            // The listener key is the instance id of this panel's object.
            root_.AddEventListener("NextFrame", NextFrame, behavior_.gameObject.GetInstanceID().ToString());
        }

        public static SuitIntroduceInfoController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<SuitIntroduceInfoController>(go);
        }

        private void NextFrame(GameObject go)
        {
            Init();
        }

        /// <summary>
        /// Precondition: SuitHandbookManager must hold a selected icon, since its suitConfig is
        /// read here without a null check. Both item templates are hidden so that only the copies
        /// made from them are visible.
        /// </summary>
        private void Init()
        {
            propTable_ = behavior_.GetCtrl("suitintroduce_suitadditiondesc_table").GetComponent<UITable>();
            suitNameLabel_ = behavior_.GetTextPair("suitintroduce_suitname_label");
            suitIntroduceLabel_ = behavior_.GetTextPair("suitintroduce_introducecontent_label");
            preSinglePropItem_ = behavior_.GetCtrl("suitintroduce_suitadditionitem_go");
            preSingleAdditionItem_ = behavior_.GetCtrl("suitintroduce_singledesc_label");
            preSingleAdditionItem_.SetActive(false);
            preSinglePropItem_.SetActive(false);
            suitNameLabel_.key = SuitHandbookManager.GetInstance().curCheckIconItem.suitConfig.GetName();
            suitNameLabel_.Refresh();
            suitIntroduceLabel_.key = SuitHandbookManager.GetInstance().curCheckIconItem.suitConfig.GetDesc();
            suitIntroduceLabel_.Refresh();

            RefreshPropList();
        }

        /// <summary>
        /// Scans every suit info config and adds one item per entry whose suit id matches the
        /// selected suit. Nothing already in the table is removed before this.
        /// </summary>
        private void RefreshPropList()
        {
            Dictionary<int, HeroSuitInfoConfig> suitInfoConfigs = HeroManager.GetInstance().GetHeroSuitInfoMap();
            int curSuitId = SuitHandbookManager.GetInstance().curCheckIconItem.suitConfig.GetId();
            foreach (HeroSuitInfoConfig suitInfoConfig in suitInfoConfigs.Values)
            {
                if (suitInfoConfig.GetSuitId() == curSuitId)
                {
                    SuitAdditionItemController.Create(propTable_.gameObject, preSinglePropItem_, preSingleAdditionItem_, suitInfoConfig);
                }
            }

            propTable_.Reposition();
        }
    }
}
