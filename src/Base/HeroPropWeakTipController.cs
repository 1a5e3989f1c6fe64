/*
 * Floating tip for hero property changes, built on WeakTipController. Create instantiates the
 * panel, and Init writes the text into both the increase and decrease labels and starts the
 * inherited animation from alpha 0. The isIncrease flag picks which label is visible.
 */
namespace Base
{
    using System.IO;
	using UnityEngine;

    public class HeroPropWeakTipController : WeakTipController
    {
        public const string HERO_PROP_WEAKTIP_PATH = "HeroPropWeakTipPanel";

        public GameObject increaseLab;

        public GameObject minusLab;

        public HeroPropWeakTipController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            this.InitModel();
        }

        public static GameObject Create(string content)
        {
            // Shortcut with no parent, using the increase style.
            return HeroPropWeakTipController.Create(content, null, true);
        }

        public static GameObject Create(string content, Transform parent, bool isIncrease = true)
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("HeroPropWeakTipPanel");
            HeroPropWeakTipController controllerObj = BaseBehavior.GetControllerObj<HeroPropWeakTipController>(asset);
            controllerObj.Init(content);
            // Without a parent, the tip keeps the position it spawned at.
            if (parent != null)
            {
                controllerObj.SetBirthPos(parent);
            }
            controllerObj.increaseLab.SetActive(isIncrease);
            controllerObj.minusLab.SetActive(!isIncrease);
            return asset;
        }

        private void InitModel()
        {
            // Timings are read from the behavior's float values into inherited fields.
            this.mUpTime = this.behavior_.GetFloat("upTime");
            this.mFadeTime = this.behavior_.GetFloat("fadeTime");
            this.increaseLab = this.behavior_.GetCtrl("IncreaseProp_Lab");
            this.minusLab = this.behavior_.GetCtrl("MinusProp_Lab");
        }

        public void SetBirthPos(Transform parent)
        {
            NGUIUtility.ResetObjPos(this.behavior_.gameObject, parent.gameObject);
        }

        public void Init(string content)
        {
            UIManager.GetInstance().CreateTopLayer(this.behavior_.transform);
            // Both labels get the same text, so switching the visible label later needs no further
            // update.
            this.increaseLab.GetComponent<UILabel>().text = content;
            this.minusLab.GetComponent<UILabel>().text = content;
            this.isShowImmediately_ = true;
            this.panel_ = this.behavior_.gameObject.GetComponent<UIPanel>();
            // The panel starts fully transparent, and the animation coroutine starts right away on
            // the behavior.
            this.panel_.alpha = 0f;
            this.behavior_.StartCoroutine(this.PlayAnimation());
        }
    }
}
