/*
 * Shows a short floating tip made of an icon, a "+num" amount and a text. Create instantiates the
 * prefab and calls Init, which names the icon sprite after the ID and fills the labels. Init then
 * either starts the inherited PlayAnimation coroutine at once or hands it to TipManager.OnTip. The
 * panel starts at alpha 0.
 */
using UnityEngine;

namespace Base
{
    public class WeakIconTipController : WeakTipController
    {
        private const string WEAK_TIP_NAME = "WeakIconTipPanel";

        private UISprite iconSprite;
        private UILabel numLabel;
        private UILabel textLabel;

        private LSharpBehavior mBehavior;

        public WeakIconTipController(LSharpBehavior behavior)
            :base(behavior)
        {
            mBehavior = behavior;
            iconSprite = mBehavior.GetSprite("weaktip_icon_sprite");
            numLabel = mBehavior.GetLabel("weaktip_num_label");
            textLabel = mBehavior.GetLabel("weaktip_text_label");
            panel_ = behavior_.gameObject.GetComponent<UIPanel>();
            // The panel is hidden until the animation runs.
            panel_.alpha = 0.0f;
        }

        //create
        public static GameObject Create(int iconId, int num, string content, bool isShowImmediately = true)
        {
            GameObject tipObj = AssetBundleLoad.Instance.CreateGameObject(WEAK_TIP_NAME);
            WeakIconTipController tipController = BaseBehavior.GetControllerObj<WeakIconTipController>(tipObj);

            tipController.Init(iconId, num, content, isShowImmediately);

            return tipObj;
        }

        public void Init(int iconId, int num, string content, bool isShowImmediately)
        {
            // The sprite name is the icon ID as a decimal string.
            iconSprite.spriteName = iconId.ToString();
            numLabel.text = "+" + num.ToString();
            textLabel.text = content;

            // When the content equals buy_coin_crit_label formatted with 1, the text label is
            // hidden and only the icon and amount show.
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
