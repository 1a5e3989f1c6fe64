/*
 * Creates the explanation panel and shows a given text in its description label. Create returns
 * the controller, and Init sets the text.
 */
namespace Base
{
	using UnityEngine;

    public class ExplainPanelController
    {
        private const string EXPLAIN_PATH = "ExplainPanel";

        public UILabel mContainLab;

        protected LSharpBehavior mBehavior;

        public ExplainPanelController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.InitModel();
        }

        private void InitModel()
        {
            this.mContainLab = this.mBehavior.GetLabel("explain_desc_label");
        }

        public static ExplainPanelController Create()
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("ExplainPanel");
            ExplainPanelController controllerObj = BaseBehavior.GetControllerObj<ExplainPanelController>(asset);
            return controllerObj;
        }

        /// <summary>
        /// The text is shown as given, with no language lookup.
        /// </summary>
        public void Init(string containVal)
        {
            this.mContainLab.text = containVal;
        }
    }
}
