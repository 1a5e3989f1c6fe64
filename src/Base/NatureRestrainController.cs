/*
 * Shows a help tip about nature restraint while its collider is held. Create instantiates the
 * prefab under a parent with an identity transform, activates it and fetches this controller. The
 * constructor caches the collider, the tip tween and the labels, hides the tip, then fills the
 * texts and hooks the press. Pressing fades the tip in and releasing fades it out.
 */
using System;
using UnityEngine;

namespace Base
{
    public class NatureRestrainController
    {
        private const string GUI_PATH = "NatureRestrain";

        private LSharpBehavior mBehavior;

        private BoxCollider mNatureRestrain;
        private TweenAlpha mNatureRestrainTip;
        private UILabel mNatureRestrainTitle;
        private UILabel mNatureRestrainTipContent;

        public NatureRestrainController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNatureRestrain = mBehavior.gameObject.GetComponent<BoxCollider>();
            mNatureRestrainTip = mBehavior.GetCtrl("embattle_naturerestrain_widget").GetComponent<TweenAlpha>();
            // The tip stays hidden until the first press.
            mNatureRestrainTip.gameObject.SetActive(false);
            mNatureRestrainTitle = mBehavior.GetLabel("embattle_naturerestraintitle_label");
            mNatureRestrainTipContent = mBehavior.GetLabel("embattle_naturerestraincontent_label"); ;
            Init();
        }

        public static NatureRestrainController Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParentToIdentity(go, parent);
            go.SetActive(true);
            NatureRestrainController controller = BaseBehavior.GetControllerObj<NatureRestrainController>(go);
            return controller;
        }

        private void Init()
        {
            RefreshLanguageText();
            UIEventListener.Get(mNatureRestrain.gameObject).onPress = OnNatureRestrainPress;
        }

        public void RefreshLanguageText()
        {
            mNatureRestrainTitle.text = GuildCommonFunc.GetLanguageString(EmbattleLanguageString.GetInstance().embattle_title_naturerestrain);
            // Turns the literal backslash-n pairs in the localized text into real line breaks.
            mNatureRestrainTipContent.text = GuildCommonFunc.GetLanguageString(EmbattleLanguageString.GetInstance().embattle_tittle_naturerestraincontent).Replace(@"\n", "\n");
        }

        private void OnNatureRestrainPress(GameObject go, bool isPress)
        {
            if (isPress)
            {
                // The object is activated only on the first press; after that, visibility comes
                // from the alpha tween alone.
                if (!mNatureRestrainTip.gameObject.activeSelf)
                {
                    mNatureRestrainTip.gameObject.SetActive(true);
                }

                mNatureRestrainTip.PlayForward();
            }
            else
            {
                // Plays the fade back from its current alpha, so a quick release reverses a fade
                // that is only partly done.
                mNatureRestrainTip.PlayReverse();
            }
        }
    }
}
