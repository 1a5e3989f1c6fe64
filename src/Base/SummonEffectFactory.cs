/*
 * Builds the summon-reveal effect objects from asset bundles and attaches them under a UI parent.
 * CreateEidolonEffect plays the summon sound, then classifies the id: an id in 70000–70999 with an
 * eidolon config becomes a super eidolon when its quality is at least SUPER_EIDOLON_STAR,
 * otherwise a normal eidolon, and anything else counts as a normal item. Eidolons get their
 * matching effect, and the caller receives its "EidolonSite" child. Normal items get no effect,
 * and the parent is handed back as it is. Every creator except the transform effect binds a
 * WidgetRenderQueueModifier to the parent's UIWidget with a panel depth offset of 3.
 */
using UnityEngine;
namespace Base
{
    public class SummonEffectFactory
    {
        /// <summary>
        /// Quality threshold for the super effect, compared with &gt;=: quality 3 gives
        /// superEidolon and quality 2 gives normalEidolon.
        /// </summary>
        public const int SUPER_EIDOLON_STAR = 3;
        public const string EFFECT_AUDIO_PATH = "zhaohuan";
        //summontype
        enum SummonType
        {
            normalItem = 0,
            normalEidolon = 1,
            superEidolon = 2
        }
        /// <summary>
        /// 单例
        /// </summary>
        private static SummonEffectFactory instance_;

        /// <summary>
        /// The constructor is public, so GetInstance only shares the instance it creates itself;
        /// other code can still build separate ones.
        /// </summary>
        public SummonEffectFactory() { }

        public static SummonEffectFactory GetInstance()
        {
            if(instance_ == null)
            {
                instance_ = new SummonEffectFactory();
            }
            return instance_;
        }

        private bool IsEidolon(int id)
        {
            // Both ends are inclusive, so 70000 and 70999 are both eidolon ids.
            return id >= 70000 && id <= 70999;
        }

        private SummonType JudgeSummType(int id)
        {
            if (!IsEidolon(id))
            {
                return SummonType.normalItem;
            }
            EidolonConfig eidolon = EidolonManager.GetInstance().GetEidolonConfig(id);
            // An id inside the eidolon range without a config falls back to normalItem, so no
            // effect is created and the parent is returned.
            if (eidolon == null)
            {
                return SummonType.normalItem;
            }
            return eidolon.GetQuality() >= SUPER_EIDOLON_STAR ? SummonType.superEidolon : SummonType.normalEidolon;
        }

        //创建特效
        public GameObject CreateEidolonEffect(int id, GameObject parent)
        {
            var type = JudgeSummType(id);
            //eidolon召唤音效
            var clip = AssetBundleLoad.Instance.LoadObject<AudioClip>(EFFECT_AUDIO_PATH, ".ogg");
            if (clip != null)
            {
                var main = AudioManager.GetInstance().PlaySound(clip);
            }
            switch (type)
            {
                case SummonType.normalEidolon:
                    return CreateNormalEidolonEffect(parent);
                case SummonType.superEidolon:
                    return CreateSuperEidolonEffect(parent);
                // For normal items the parent itself is returned, so callers get an object to
                // place content under in every case; CreateNormalItemEffect is not called from
                // here.
                default:
                    return parent;
            }
        }

        public GameObject CreateNormalEidolonEffect(GameObject parent)
        {
            var com = AssetBundleLoad.Instance.CreateGameObject("Normal_Eidolon_Effect");
            var renderModifier = com.AddComponent<WidgetRenderQueueModifier>();
            renderModifier.widget = parent.GetComponent<UIWidget>();
            renderModifier.offsetPanelDepth = 3;
            NGUIUtility.SetParentToIdentity(com, parent);
            // The new effect object is not returned, only its child named "EidolonSite".
            return FindObjBJUtility.FindChild(com, "EidolonSite");
        }

        public GameObject CreateSuperEidolonEffect(GameObject parent)
        {
            var com = AssetBundleLoad.Instance.CreateGameObject("Super_Eidolon_Effect");
            var renderModifier = com.AddComponent<WidgetRenderQueueModifier>();
            renderModifier.widget = parent.GetComponent<UIWidget>();
            renderModifier.offsetPanelDepth = 3;
            NGUIUtility.SetParentToIdentity(com, parent);
            return FindObjBJUtility.FindChild(com, "EidolonSite");
        }

        public void CreateNormalItemEffect(GameObject parent)
        {
            var com = AssetBundleLoad.Instance.CreateGameObject("Normal_Item_Effect");
            var renderModifier = com.AddComponent<WidgetRenderQueueModifier>();
            renderModifier.widget = parent.GetComponent<UIWidget>();
            renderModifier.offsetPanelDepth = 3;
            NGUIUtility.SetParentToIdentity(com, parent);
        }

        public float CreateTransformItemEffect(GameObject parent)
        {
            var com = AssetBundleLoad.Instance.CreateGameObject("EidolonItem_Trans_Effect");
            NGUIUtility.SetParentToIdentity(com, parent);

            // The duration is a fixed 0.4 and is not read from the effect object.
            float duration = 0.4f;
            return duration;
        }

        public void CreateMultiItemEffect(GameObject parent)
        {
            var com = AssetBundleLoad.Instance.CreateGameObject("Multi_Item_Effect");
            var renderModifier = com.AddComponent<WidgetRenderQueueModifier>();
            renderModifier.widget = parent.GetComponent<UIWidget>();
            renderModifier.offsetPanelDepth = 3;
            NGUIUtility.SetParentToIdentity(com, parent);
        }
    }
}
