/*
 * Loads the businessman character under the given node and shows a model and a localized title
 * that both depend on the merchant level. Init stores the level and sets the talk text. It then
 * starts a coroutine that sets the title, waits one frame and builds the model. Later level
 * changes go through RefreshBusinessman, which rebuilds both right away. ReadyFocus and FocusOut
 * hide and restore the speech bubble and the click collider around a camera focus.
 */
using System.Collections;
using UnityEngine;

namespace Base
{
    public class Consortium3dBusinessman  
    {
        public static string BUSINESSNAME_PATH = "Businessman";
        public static string BUSINESSMAN_PATH = "BusinessmanLv";

        public GameObject talk;
        public GameObject manSite;
        public UILabel businessTitle;
        public UILabel talkWord;
        Consortium3DController mParentController;
        LSharpBehavior mBehavior;
        CapsuleCollider mCollider;
        int mLv;

        public Consortium3dBusinessman(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }


        private void InitModel()
        {
            talk = mBehavior.GetCtrl("BusinessTalkbg");
            manSite = mBehavior.GetCtrl("ManSite");
            businessTitle = mBehavior.GetLabel("BusinessmanTitleLabel");
            talkWord = mBehavior.GetLabel("BusinessTalklab");
            mCollider = mBehavior.GetComponent<CapsuleCollider>();   
        }

        private void ListenerEvent()
        { 

        }

        public static Consortium3dBusinessman Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(BUSINESSNAME_PATH);
            NGUIUtility.SetParent(go, parent);
            return go.GetControllerObj<Consortium3dBusinessman>();
        }

        public void Init(int lv)
        { 
            mLv = lv;
            talkWord.text = LanguageManager.GetInstance().GetText("cst_business_talk");
            mBehavior.StartCoroutine(InitBusinessman());
        }

        public IEnumerator InitBusinessman()
        {
            RefreshText();
            yield return 0;
            Refreshman();

        }

        public void RefreshBusinessman(int lv)
        {
            // A repeated level is skipped, so the model is not torn down and rebuilt for nothing.
            if (lv == mLv)
            {
                return;
            }
            mLv = lv;
            RefreshText();
            Refreshman();
        }

        private void Refreshman()
        {
            // Removes the previous model, then loads the asset named by the prefix plus the level
            // and places it at the site's origin with no rotation. For example, level 3 loads
            // BusinessmanLv3.
            BJUtility.PurgeChildren(manSite, false, false);
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(BUSINESSMAN_PATH + mLv);
            go.transform.parent = manSite.transform;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = Vector3.zero;
        }

        private void RefreshText()
        {
            // The title is the localized text for the Name key in the merchant config of the
            // current level.
            businessTitle.text = LanguageManager.GetInstance().GetText(ConsortiumManager.GetInstance().GetMerchantConfig(mLv).Name);
        }

        public void ReadyFocus()
        {
            talk.SetActive(false);
            mCollider.enabled = false;
        }

        public void FocusOut()
        {
            talk.SetActive(true);
            mCollider.enabled = true;
        }

    }
}
