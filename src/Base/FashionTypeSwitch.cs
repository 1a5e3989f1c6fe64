/*
 * A single fashion type tab shows its type's localized name on two labels. On click it shows its
 * check mark and reports its type to the callback set in Refresh. Create places a template copy
 * under a parent and returns its controller. Refresh must then supply the type and callback;
 * before that, a click only shows the mark. The tab never hides its own mark; HideCheckSign does
 * that.
 */
using UnityEngine;

namespace Base
{
    public class FashionTypeSwitch
    {
        private UILabel mTypeName;
        private UILabel mTypeNameSign;
        private GameObject mCheckSign;
        private LSharpBehavior mBehavior;
        private int mType;
        private SystemDelegate.IntDelegate mClickDel;

        public FashionTypeSwitch(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            mTypeName = mBehavior.GetLabel("fashion_type_btn_lab");
            mTypeNameSign = mBehavior.GetLabel("fashion_type_btn_lab_sign");
            mCheckSign = mBehavior.GetCtrl("fashion_check_sign");
        }

        private void ListenerEvent()
        {
            // The handler sits on the tab's root object, so a click anywhere on it counts.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnSwitch;
        }

        public static FashionTypeSwitch Create(GameObject obj, GameObject parent)
        {
            GameObject switchObj = NGUITools.AddChild(parent, obj);
            switchObj.SetActive(true);
            FashionTypeSwitch tc = BaseBehavior.GetControllerObj<FashionTypeSwitch>(switchObj);
            return tc;
        }

        public void Refresh(int type, SystemDelegate.IntDelegate clickDel)
        {
            mType = type;
            mClickDel = clickDel;
            mTypeName.text = LanguageManager.GetInstance().GetText("fashion_type_name_" + mType);
            mTypeNameSign.text = LanguageManager.GetInstance().GetText("fashion_type_name_" + mType);
            // Each tab's object name includes its type, e.g. type 2 becomes fashion_type_item_2.
            mBehavior.gameObject.name = "fashion_type_item_" + mType;
        }

        private void OnSwitch(GameObject go)
        {
            mCheckSign.SetActive(true);
            if (mClickDel != null)
            {
                mClickDel(mType);
            }
        }

        public void HideCheckSign()
        {
            mCheckSign.SetActive(false);
        }
    }

}
