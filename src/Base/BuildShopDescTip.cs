/*
 * Pops up a title-and-description tip for a unit config. Create loads the tip prefab under the
 * shared panel parent, moves it to the given object's world position and returns its controller.
 * Init then fills both labels from localized config texts.
 */
using UnityEngine;

namespace Base
{
    public class BuildShopDescTip
    {
        public UILabel descLab;
        public UILabel titleLab;

        UnitConfig mConfig;
        LSharpBehavior mBehavior;

        public BuildShopDescTip(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            titleLab = mBehavior.GetLabel("build_detail_desc_title");
            descLab = mBehavior.GetLabel("build_detail_desc_label");
        }

        public static BuildShopDescTip Create(GameObject parent)
        {
            GameObject obj= AssetBundleLoad.Instance.CreateGameObject("BuildShopDescDetail");
            // Parented first and positioned after, so the world position is set on the object in
            // its final hierarchy.
            NGUIUtility.SetParent(obj, FindObjBJUtility.panelParent.gameObject);
            obj.transform.position = parent.transform.position;
            return BaseBehavior.GetControllerObj<BuildShopDescTip>(obj);
        }

        public void Init(UnitConfig config)
        {
            mConfig = config;
            ShowInfo();
        }

        public void ShowInfo()
        {
            titleLab.text = LanguageManager.GetInstance().GetText(mConfig.GetName());
            descLab.text = LanguageManager.GetInstance().GetText(mConfig.GetDesc());
        }

    }
}
