/*
 * Shows a combat-power change tip above the UI, animates it and then destroys itself. Create loads
 * the panel and Init records the old and new values. Init then sizes the target background width,
 * collapses the background and starts a chain. The icon scale tween is followed by the background
 * width tween, then the label counting from old to new, a 0.8 s hold, the width tween reversed,
 * the icon squeezed to zero width, and finally destruction. Each step starts from the previous
 * tween's finish callback or coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{
    public class BattleValTipController
    {
        private const string BATTLE_VAL_TIP_PATH = "BattleValTipPanel";
        private const int FRAME_COUNT = 50;

        public const float OPEN_DUR = 0.5f;

        public UILabel valLab;
        public UILabel valSampleLab;
        public UILabel battle_val_PR;
        public UISprite bgSprite;
        public UISprite battleIcon;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Used as the running counter during PlayValAnim, so it no longer holds the starting value
        /// after the animation.
        /// </summary>
        private int mOldVal;
        private int mNewVal;
        private int mDiffVal;
        private int mBgWidth;
        private int mTargetWidth;
        private TweenWidth mWidthTween;
        private TweenScale mScaleTween;


        public BattleValTipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
            InitStart();
        }

        private void InitModel()
        {
            // valLab first points at the battle_val_PR label to set its localized text. It is then
            // reassigned to the value label that the animation counts on.
            valLab = mBehavior.GetLabel("battle_val_PR");
            valLab.text = LanguageManager.GetInstance().GetText("battle_val_PR");
            valLab = mBehavior.GetLabel("val_lab");
            valSampleLab = mBehavior.GetLabel("val_lab_sample");
            bgSprite = mBehavior.GetSprite("batlleVal_bg");
            mWidthTween = bgSprite.GetComponent<TweenWidth>();
            battleIcon = mBehavior.GetSprite("battle_Icon");
            mScaleTween = battleIcon.GetComponent<TweenScale>();

            // The designed background width, kept as padding around the number.
            mBgWidth = bgSprite.width;
        }


        protected void InitStart()
        {
            Vector3 v = mBehavior.transform.localEulerAngles;
            v.x = 0;
            mBehavior.transform.localEulerAngles = v;
            Vector3 localPosition = mBehavior.transform.localPosition;
            // The local position is read before CreateTopLayer and written back afterwards with z
            // set to -7000, so x and y keep their earlier local values.
            UIManager.GetInstance().CreateTopLayer(mBehavior.transform);
            localPosition.z = -7000;
            mBehavior.transform.localPosition = localPosition;
        }

        public static GameObject Create(int oldVal, int newVal)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(BATTLE_VAL_TIP_PATH);
            BattleValTipController controller = BaseBehavior.GetControllerObj<BattleValTipController>(obj);
            controller.Init(oldVal, newVal);

            return obj;
        }

        private void Init(int oldVal, int newVal)
        {
            mOldVal = oldVal;
            mNewVal = newVal;
            mDiffVal = mNewVal - mOldVal;

            valLab.text = mOldVal + "";
            // The sample label holds whichever value is larger, so the background fits the widest
            // number shown during the count.
            valSampleLab.text = mOldVal > mNewVal ? mOldVal + "" : mNewVal + "";

            // For example, a 60-pixel sample text on a 100-pixel background gives a target width
            // of 160.
            mTargetWidth = valSampleLab.width + mBgWidth;

            bgSprite.width = 0;
            mBehavior.StartCoroutine(StarAnim());
        }

        private IEnumerator StarAnim()
        {
            // The scale tween starts one frame after Init.
            yield return 0;
            mScaleTween.SetOnFinished(PlayAnim);
            mScaleTween.PlayForward();
        }
        
        private void PlayAnim()
        {
            mWidthTween.from = 0;
            mWidthTween.to = mTargetWidth;
            mWidthTween.SetOnFinished(PlayerVal);
            mWidthTween.PlayForward();
        }

        private void PlayerVal()
        {
            mBehavior.StartCoroutine(PlayValAnim());
        }

        private IEnumerator PlayValAnim()
        {
            bool isAdd = mNewVal > mOldVal;
            // For old 1000 and new 1230, the diff is 230, so the label moves 4 per step. The frame
            // count is 50/230 = 0, raised to 1. For old 100 and new 110, the label moves 1 per
            // step and waits 50/10 = 5 frames.
            int unitVal = Mathf.Abs(mDiffVal) / FRAME_COUNT;
            if(unitVal <= 0)
            {
                unitVal = 1;
            }

            // A zero difference gives 1 frame, and the loop below does not run.
            int unitFrame = mDiffVal != 0 ? FRAME_COUNT / Mathf.Abs(mDiffVal) : 1;
            if(unitFrame <= 0)
            {
                unitFrame = 1;
            }

            // Steps of unitVal can overshoot. In the 1000 to 1230 case, 58 steps of 4 reach 1232.
            for(int i = 0; i < Mathf.Abs(mDiffVal); i += unitVal)
            {
                if (isAdd)
                {
                    mOldVal += unitVal;
                }
                else
                {
                    mOldVal -= unitVal;
                }
                valLab.text = mOldVal + "";

                yield return mBehavior.StartCoroutine(WaitFrameCount(unitFrame));
            }

            // Writes the exact final value after any overshoot.
            valLab.text = mNewVal + "";
            yield return new WaitForSeconds(0.8f);

            //播放出去动画
            PlayClose();
        }

        private IEnumerator WaitFrameCount(int count = 1)
        {
            for(int i = 0; i < count; ++i)
            {
                // Each yield waits one frame, so count frames in total.
                yield return 1;
            }
        }

        private void PlayClose()
        {
            mWidthTween.SetOnFinished(PlayExit);
            // Reversing the width tween shrinks the background back to 0.
            mWidthTween.PlayReverse();
        }

        private void PlayExit()
        {
            bgSprite.gameObject.SetActive(false);
            Vector3 scale = battleIcon.transform.localScale;
            // Reuses the scale tween to squeeze the icon from its current scale to zero width over
            // 0.2 s.
            mScaleTween.from = scale;
            mScaleTween.to = new Vector3(0, scale.y, scale.z);
            mScaleTween.duration = 0.2f;
            mScaleTween.SetOnFinished(OnDestroy);
            // Resets the tween so it replays from the new starting scale instead of its finished
            // state.
            mScaleTween.ResetToBeginning();
            mScaleTween.PlayForward();
        }

        private void OnDestroy()
        {
            if(mBehavior != null)
            {
                UnityEngine.Object.Destroy(mBehavior.gameObject);
            }
        }
    }
}
