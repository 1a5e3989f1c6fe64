/*
 * Shows a short floating tip with a "+num" amount and a text, with the description set from the
 * dragon_train_value key. Create instantiates the prefab and calls Init, which fills the labels
 * and either starts the inherited PlayAnimation coroutine at once or hands it to TipManager.OnTip.
 * The panel starts at alpha 0.
 */
using UnityEngine;

namespace Base
{
    public class WeakDragonTrainTipController : WeakTipController
    {
        private const string WEAK_TIP_NAME = "WeakDragonTrainTipPanel";

        private UILabel mDsLabel;
        private UILabel numLabel;
        private UILabel textLabel;

        private LSharpBehavior mBehavior;

        public WeakDragonTrainTipController(LSharpBehavior behavior)
            :base(behavior)
        {
            mBehavior = behavior;
            mDsLabel = mBehavior.GetLabel("weaktip_ds_label");
            mDsLabel.text = LanguageManager.GetInstance().GetText("dragon_train_value");
            numLabel = mBehavior.GetLabel("weaktip_num_label");
            textLabel = mBehavior.GetLabel("weaktip_text_label");
            panel_ = behavior_.gameObject.GetComponent<UIPanel>();
            // The panel is hidden until the animation runs.
            panel_.alpha = 0.0f;
        }

        //create
        public static GameObject Create(int num, string content, bool isShowImmediately = true)
        {
            GameObject tipObj = AssetBundleLoad.Instance.CreateGameObject(WEAK_TIP_NAME);
            WeakDragonTrainTipController tipController = BaseBehavior.GetControllerObj<WeakDragonTrainTipController>(tipObj);

            tipController.Init(num, content, isShowImmediately);

            return tipObj;
        }

        public void Init(int num, string content, bool isShowImmediately)
        {
            numLabel.text = "+" + num.ToString();
            textLabel.text = content;

            // When the content equals buy_coin_crit_label formatted with 1, the text label is
            // hidden and only the amount shows.
            if (content == string.Format(LanguageManager.GetInstance().GetText("buy_coin_crit_label"), 1))
            {
                textLabel.gameObject.SetActive(false);
            }
            if (!isShowImmediately)
            {
                // A delayed tip passes PlayAnimation to TipManager.OnTip instead of starting the
                // coroutine here.
                TipManager.GetInstance().OnTip(behavior_.gameObject, PlayAnimation);
            }
            else
            {
                behavior_.StartCoroutine(PlayAnimation());
            }
        }

    }
}
