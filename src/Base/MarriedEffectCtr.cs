/*
 * Plays a short overlay showing two names. Create instantiates the effect prefab under the panel
 * parent and calls Init. Init toggles the object off and on, resets both labels to full alpha and
 * zero scale, and scales each label up over 0.3 s. Each label then waits 2.5 s and fades out over
 * 0.3 s. After that, a coroutine waits one frame plus 2 s and destroys the whole object, roughly
 * 5.1 s after Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base {
    public class MarriedEffectCtr
    {
        private LSharpBehavior mBehavior; 
        private UILabel name1_;
        private UILabel name2_;

        public bool autoDestroy;

        public MarriedEffectCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            name1_ = mBehavior.GetLabel("name1");
            name2_ = mBehavior.GetLabel("name2");
            // Labels start at zero scale, so nothing shows before Init animates them.
            name1_.transform.localScale = Vector3.zero;
            name2_.transform.localScale = Vector3.zero;
        }

        public static MarriedEffectCtr Create(string name1, string name2)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("Marriage_effect");
            NGUIUtility.SetParent(go, FindObjBJUtility.panelParent.gameObject);
            MarriedEffectCtr ctr = BaseBehavior.GetControllerObj<MarriedEffectCtr>(go);
            ctr.Init(name1, name2);
            return ctr;
        }

        public void Init(string name1, string name2)
        {
            mBehavior.transform.gameObject.SetActive(false);
            mBehavior.transform.gameObject.SetActive(true);
            name1_.alpha = 1f;
            name2_.alpha = 1f;
            name1_.transform.localScale = Vector3.zero;
            name2_.transform.localScale = Vector3.zero;
            name1_.text = name1;
            name2_.text = name2;
            HOTween.To(name1_.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)
                .OnComplete(() => {
                mBehavior.StartCoroutine(TweenA(name1_));
            })).Play();

            HOTween.To(name2_.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)
                .OnComplete(() => {
                    mBehavior.StartCoroutine(TweenA(name2_));
                })).Play();
        }

        IEnumerator TweenA(UILabel la)
        {
            yield return new WaitForSeconds(2.5f);
            HOTween.To(la, 0.3f, new TweenParms().Prop("alpha", 0)
                .OnComplete(() => {
                    // Both labels' fades reach this callback, so Destroy can be started twice; the
                    // null checks here and in Destroy skip the work once the object is gone.
                    if (mBehavior != null && mBehavior.gameObject != null) {
                        mBehavior.StartCoroutine(Destroy());
                    }
                })).Play();
        }

        IEnumerator Destroy()
        {
            yield return 0;
            yield return new WaitForSeconds(2f);
            if (mBehavior != null && mBehavior.gameObject != null) {
                UnityEngine.Object.Destroy(mBehavior.gameObject);
            }
        }

        public GameObject gameObject {
            get {
                if (mBehavior != null)
                    return mBehavior.gameObject;
                return null;
            }
        }
    }
}
