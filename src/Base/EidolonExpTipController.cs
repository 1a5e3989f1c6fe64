/*
 * Shows a popup for experience gained by an eidolon: its title, the exp amount and its icon. It
 * builds on WeakTipController, filling the inherited behavior_ and panel_. The panel starts fully
 * transparent and becomes visible only when PlayAnimation runs, either queued through TipManager
 * or started at once as a coroutine.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 物品提示1S弹出获得然后闪一下渐变消失
    /// </summary>
    public class EidolonExpTipController : WeakTipController
    {
        private const string EXP_TIP_PATH = "EidolonExpTipPanel";

        public UILabel nameLab;

        public UILabel valLab;

        public UnityEngine.GameObject itemObj;

        private KnapsackIconView mIconView;

        public EidolonExpTipController(LSharpBehavior behavior)
            : base(behavior)
        {
            InitModel();
        }

        private void InitModel()
        {
            nameLab = behavior_.GetLabel("knapsack_item_name_lab");
            valLab = behavior_.GetLabel("knapsack_item_num_lab");
            itemObj = behavior_.GetCtrl("Item_Obj");
            mIconView = itemObj.GetComponent<KnapsackIconView>();

            // Alpha 0 keeps the freshly loaded prefab invisible until the animation plays.
            panel_ = behavior_.gameObject.GetComponent<UIPanel>();
            panel_.alpha = 0f;
        }

        /// <summary>
        /// Returns the GameObject rather than the controller, so callers cannot reach the
        /// controller through this call.
        /// </summary>
        public static UnityEngine.GameObject Create(int expVal, int eidolonId, bool isShowImmediately = false)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EXP_TIP_PATH);
            EidolonExpTipController controller = BaseBehavior.GetControllerObj<EidolonExpTipController>(obj);
            controller.Init(expVal, eidolonId, isShowImmediately);

            return obj;
        }

        /// <summary>
        /// The title comes from the eidolon's config, and the icon is refreshed for the same
        /// eidolon id before the animation is scheduled.
        /// </summary>
        public void Init(int expVal,int eidolonId,bool isShowImmediately = false)
        {
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
            nameLab.text = config.GetEidolonTitle();
            valLab.text = expVal.ToString();
            mIconView.Refresh(eidolonId, false);

            // Unless isShowImmediately is set, the tip is queued in TipManager instead of playing at once.
            if (!isShowImmediately)
            {
                TipManager.GetInstance().OnTip(behavior_.gameObject, PlayAnimation);
            }
            else
            {
                behavior_.StartCoroutine(PlayAnimation());
            }
        }
    }


} //namespace Base
