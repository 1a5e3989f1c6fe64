/*
 * Spawns an effect prefab under a parent and sizes it to a sprite. Create instantiates and parents
 * it; Init links the render-queue modifier to the sprite and applies the scale.
 */
namespace Base
{
	using UnityEngine;

    public class ExpertEidolonEffectController
    {
        private const string EXPERT_EFFECT_PATH = "EidolonExpertEffect";

        private const float CONVERT_RATE = 100f;

        private LSharpBehavior mBehavior;

        private WidgetRenderQueueModifier mRenderQueue;

        public ExpertEidolonEffectController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.InitModel();
        }

        private void InitModel()
        {
            this.mRenderQueue = this.mBehavior.GetComponent<WidgetRenderQueueModifier>();
        }

        public static ExpertEidolonEffectController Create(GameObject parent)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("EidolonExpertEffect");
            NGUIUtility.SetParentToIdentity(gameObject, parent);
            ExpertEidolonEffectController controllerObj = BaseBehavior.GetControllerObj<ExpertEidolonEffectController>(gameObject);
            return controllerObj;
        }

        public void Init(UISprite widgetObj)
        {
            this.mRenderQueue.widget = widgetObj;
            this.RefreshScale(widgetObj);
        }

        /// <summary>
        /// Call this again if the sprite's size changes after Init.
        /// </summary>
        public void RefreshScale(UISprite widgetObj)
        {
            this.mBehavior.gameObject.transform.localScale = this.ConvertWidgetToScale(widgetObj.width, widgetObj.height);
        }

        /// <summary>
        /// Scale is the widget size divided by 100, with z taking the y value; for example, a
        /// 200x150 sprite gives (2, 1.5, 1.5).
        /// </summary>
        private Vector3 ConvertWidgetToScale(int width, int height)
        {
            float scaleX = width * 1f / CONVERT_RATE;
            float scaleY = height * 1f / CONVERT_RATE;
            return new Vector3(scaleX, scaleY, scaleY);
        }
    }
}
