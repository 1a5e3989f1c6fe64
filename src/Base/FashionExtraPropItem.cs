/*
 * Shows one extra property row cloned from a template. The row shows the property's localized name
 * and its value, formatted through BattleExtraProp.JudgeRate with a 1000 scale. It is coloured
 * green when the property is unlocked; otherwise it shows the level needed to unlock it.
 */
using UnityEngine;

namespace Base
{
    public class FashionExtraPropItem
    {
        private LSharpBehavior mBehavior;
        private UILabel mName;
        private UILabel mVal;
        private UILabel mLockVal;

        private FashionExtraProp mProp = new FashionExtraProp();

        public FashionExtraPropItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            mName = mBehavior.GetLabel("fashion_extra_prop_name");
            mVal = mBehavior.GetLabel("fashion_extra_prop_val");
            mLockVal = mBehavior.GetLabel("fashion_extra_prop_lock");
        }

        /// <summary>
        /// Clones the template under the parent and activates it, because the templates in the
        /// views are kept inactive.
        /// </summary>
        public static FashionExtraPropItem Create(GameObject obj, GameObject parent)
        {
            var go = NGUITools.AddChild(parent, obj);
            go.SetActive(true);
            var item = BaseBehavior.GetControllerObj<FashionExtraPropItem>(go);
            return item;
        }

        public void Refresh(FashionExtraProp prop)
        {
            mProp = prop;
            RefreshView();
        }

        private void RefreshView()
        {
            // The name text key is built by prefixing the property key with "battle_prop_".
            mName.text = LanguageManager.GetInstance().GetText("battle_prop_" + mProp.GetPropKey());
            mVal.text = "+" + BattleExtraProp.JudgeRate(mProp.GetPropVal(), mProp.GetPropKey(), 1000f);
            if(mProp.GetIsUnlock())
            {
                mLockVal.gameObject.SetActive(false);
                mName.color = Color.green;
                mVal.color = Color.green;
            }
            else
            {
                // The locked text is a localized format string filled with the unlock level.
                mLockVal.text = string.Format(LanguageManager.GetInstance().GetText("fashion_extra_prop_unlock"), mProp.GetUnlockLv());
            }
        }
    }
}
