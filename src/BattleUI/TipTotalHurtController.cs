/*
 * Runs the total-damage popup. Create copies the template under the parent, and Init parses the
 * content as an integer and starts the sequence if the object is active. StarAnim waits a frame
 * and plays the scale tween forward. When the tween finishes, PlayValAnim counts the label up from
 * 0, holds for OPEN_DUR, and plays the tween in reverse. PlayExit then destroys the label and the
 * popup. InitModel starts the same sequence on a copy of the label placed under Panel, with the
 * sign and background shown.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace BattleUI
{
	public class TipTotalHurtController
	{
		public delegate void TipDelegate();
		public UILabel lab_;
		private GameObject mBattleSign;
        private GameObject mParent;
		private GameObject bgSprite;
		private LSharpBehavior mBehaviour;
        private TweenScale tScale;

        private const int FRAME_COUNT = 10;             // 动画帧数
        public const float OPEN_DUR = 0.3f;

        private int mOldVal;
        private int mNewVal;
        private int mDiffVal;


        public TipTotalHurtController(LSharpBehavior behaviour)
		{
            this.mBehaviour = behaviour;
            this.lab_ = this.mBehaviour.GetLabel("val_lab");
			this.mBattleSign = this.mBehaviour.GetCtrl("battle_Sign");
			this.mParent = this.mBehaviour.GetCtrl("Panel");
			this.bgSprite = this.mBehaviour.GetCtrl("batlleVal_bg");
            BJUtility.ChangeLayer(this.mBehaviour.gameObject, "MapUI", true);
            this.tScale = this.mBehaviour.gameObject.GetComponent<TweenScale>();
        }
		
		
		public void OnDestroy()
		{

		}
		
		public static TipTotalHurtController Create(GameObject parent, GameObject tipObj, string content)
		{
			GameObject tipGo = NGUITools.AddChild(parent, tipObj);
			tipGo.SetActive(true);
            TipTotalHurtController comp = BaseBehavior.GetControllerObj<TipTotalHurtController>(tipGo);
			comp.Init(parent, content);


            return comp;
		}

        public void InitModel( int totalHurt_)
        {
            GameObject totalObj = NGUITools.AddChild(mParent, lab_.gameObject);
            totalObj.SetActive(true);
            // From here lab_ refers to the copy, so PlayValAnim and PlayExit act on it.
            this.lab_ = totalObj.GetComponent<UILabel>();
            mBattleSign.SetActive(true);
            bgSprite.SetActive(true);
            mOldVal = 0;
            mNewVal = totalHurt_;
            mDiffVal = mNewVal - mOldVal;
            this.lab_.text = "0";
            mBehaviour.StartCoroutine(this.StarAnim());
        }

        private void Init(GameObject parent, string content)
		{
            this.mOldVal = 0;
            // Int32.Parse throws if content is not an integer string.
            this.mNewVal = Int32.Parse(content);
            this.mDiffVal = this.mNewVal - this.mOldVal;
			GameObject tip = mBehaviour.GetCtrl("Panel");
			this.mParent = parent;
			this.lab_.text = "0";
			// Unity cannot start a coroutine on an inactive object, so the animation is not
			// started here in that case.
			if (this.mBehaviour.gameObject.activeInHierarchy) {
				mBehaviour.StartCoroutine(this.StarAnim());
			}
		}

		private IEnumerator StarAnim()
        {
            yield return 0;
            this.tScale.SetOnFinished(PlayAnim);
            this.tScale.PlayForward();
        }

        private void PlayAnim()
        {
            mBehaviour.StartCoroutine(this.PlayValAnim());
        }

        private IEnumerator PlayValAnim()
        {
            // 动画播放时间一定，变化值越大，需要变化的速度越快
            // 所以，只需要知道总的变化大小（mDiffVal）和帧数（FRAME_COUNT）
            // 就可以计算出大致的步进大小和每步需要的时间
            bool isAdd = mNewVal > mOldVal;
            // Example: a total of 5 gives unitVal 0, raised to 1, and unitFrame 10/5 = 2, so the
            // label shows 1 to 5 and waits 2 frames per step. A total of 1000 gives unitVal 100
            // and unitFrame 0, raised to 1, so it takes 10 steps of one frame each.
            int unitVal = Mathf.Abs(mDiffVal) / FRAME_COUNT;         // 计算出步进数
            if(unitVal <= 0)
                unitVal = 1;

            // A zero difference skips the loop below and goes straight to the final value.
            int unitFrame = mDiffVal == 0 ? FRAME_COUNT : FRAME_COUNT / Mathf.Abs(mDiffVal);        // 计算出帧数
            if(unitFrame <= 0)
                unitFrame = 1;

            for(int i = 0; i < Mathf.Abs(mDiffVal); i += unitVal)
            {
                if(isAdd)
                    mOldVal += unitVal;
                else
                    mOldVal -= unitVal;
             
                lab_.text = mOldVal.ToString();
                yield return mBehaviour.StartCoroutine(WaitFrameCount(unitFrame));
            }
            
            // 显示最终值
            lab_.text = mNewVal.ToString();

            // 播放结束状态
            yield return new WaitForSeconds(OPEN_DUR);

            // 播放关闭动画
            PlayClose();
            
        }

        private void PlayClose()
        {
            this.tScale.SetOnFinished(PlayExit);
            this.tScale.PlayReverse();
        }

        /// <summary>
        /// Each yield waits one frame, so count sets the pause between steps.
        /// </summary>
        private IEnumerator WaitFrameCount(int count = 1)
        {
            for(int i = 0; i < count; i ++)
                yield return 1;
        }

        private void PlayExit()
        {
            // The label is destroyed explicitly because, in the InitModel path, it is a copy
            // placed under mParent.
            UnityEngine.Object.Destroy(this.lab_.gameObject);
            UnityEngine.Object.Destroy(this.mBehaviour.gameObject);
        }
    }  
}
