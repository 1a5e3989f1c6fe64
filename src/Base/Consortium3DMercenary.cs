/*
 * Loads the mercenary character from the asset named by MERCENARYNAME_PATH, parents it under the
 * given node and wraps it. ReadyFocus hides the speech bubble and disables the capsule collider so
 * the character cannot be clicked during a camera focus. FocusOut restores both.
 */
using UnityEngine;

namespace Base
{
    public class Consortium3DMercenary
    {
        public static string MERCENARYNAME_PATH = "mercenary";
        public static string MERCENARYMAN_PATH = "mercenaryman";
        public GameObject talk;
        public GameObject manSite;
        LSharpBehavior mBehavior;
        CapsuleCollider mCollider;

        public Consortium3DMercenary(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            talk = mBehavior.GetCtrl("mercenaryTalkbg");
            manSite = mBehavior.GetCtrl("manSite");
            mCollider = mBehavior.GetComponent<CapsuleCollider>();
        }

        public static Consortium3DMercenary Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(MERCENARYNAME_PATH);
            NGUIUtility.SetParent(go, parent);
            return go.GetControllerObj<Consortium3DMercenary>();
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
