/*
 * Shows a short floating text tip that rises and fades out, then destroys itself. Create
 * instantiates the tip asset, fetches the controller attached to it, and calls Init, which sets
 * the text and colour and hides the panel with alpha 0. Init then either starts PlayAnimation at
 * once or hands it to TipManager to run later. PlayAnimation chains a rise and a fade into one
 * sequence whose completion calls End, which destroys the object. The running sequence is kept in
 * action_ so that OnDestroy can kill it if the object goes away first.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public class WeakTipController
    {
        private const string WEAK_TIP_NAME = "WeakTipPanel";
        protected LSharpBehavior behavior_ = null;
        protected UILabel labelSprite = null;
        protected UIPanel panel_;
        /// <summary>
        /// Defaults only: the behavior-taking constructor overwrites both durations with the
        /// behavior's "upTime" and "fadeTime" floats.
        /// </summary>
        protected float mUpTime = 2f;
        protected float mFadeTime = 0.3f;
        protected bool isShowImmediately_ = false;
        protected SystemDelegate.GoDelegate callback_ = null;
        /// <summary>
        /// Holds the running rise-and-fade sequence from PlayAnimation; End and OnDestroy both
        /// clear it.
        /// </summary>
        protected Holoville.HOTween.Sequence action_;

        #region 构建

        /// <summary>
        /// Leaves behavior_ and labelSprite null; Init and PlayAnimation dereference both, so a tip
        /// can only be shown from an instance built by the other constructor.
        /// </summary>
        public WeakTipController()
        {

        }

        public WeakTipController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            this.labelSprite = behavior_.GetLabel("weaktip_text_label");
            mUpTime = behavior_.GetFloat("upTime");
            mFadeTime = behavior_.GetFloat("fadeTime");
            // Runs after the label and timings are read, so the transform is placed and moved to
            // the top layer as soon as the controller exists.
            InitStart();
        }

        #endregion

        #region 创建方法
		public static GameObject Create(string content, bool isShowImmediately = true)
        {
            return Create(content, null, Color.white, isShowImmediately);
        }

        public static GameObject Create(string content, Color colorVal)
        {
            return Create(content, null, colorVal, true);
        }

        public static GameObject Create(string content, SystemDelegate.GoDelegate callback)
        {
            return Create(content, callback, Color.white, true);
        }

        public static GameObject Create(string content, SystemDelegate.GoDelegate callback, Color colorVal, bool isShowImmediately)
        {
            // The controller is fetched from the new object rather than constructed here, so the
            // behavior-taking constructor has already bound the label and run InitStart by the
            // time Init is called.
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(WEAK_TIP_NAME);
            WeakTipController controller = BaseBehavior.GetControllerObj<WeakTipController>(go);
            controller.Init(content, callback, colorVal, isShowImmediately);
            return go;
        }

        protected void InitStart()
        {
            Vector3 originRota = behavior_.transform.localEulerAngles;
            originRota.x = 0;
            behavior_.transform.localEulerAngles = originRota;

            UIManager.GetInstance().CreateTopLayer(behavior_.transform);
            Vector3 pos = behavior_.transform.localPosition;
            // z = -10000 is applied after CreateTopLayer, so it overrides whatever depth the
            // top-layer call leaves on the transform.
            pos.z = -10000;
            behavior_.transform.localPosition = pos;

        }

        /// <summary>
        /// 初始化提示
        /// </summary>
        public void Init(string content, SystemDelegate.GoDelegate callback, Color colorVal, bool isShowImmediately)
        {
            isShowImmediately_ = isShowImmediately;
            callback_ = callback;
            this.labelSprite.text = content;
			
            this.labelSprite.color = colorVal;
            panel_ = behavior_.gameObject.GetComponent<UIPanel>();
            // Keeps the tip invisible until PlayAnimation sets alpha to 1, including any time
            // spent waiting in TipManager.
            panel_.alpha = 0;
            if (!isShowImmediately_)
            {
                // Queued mode: the tip object and PlayAnimation are passed to TipManager instead
                // of starting a coroutine here, so this call does not decide when the tip appears.
                TipManager.GetInstance().OnTip(behavior_.gameObject, PlayAnimation);
            }
            else
            {
                behavior_.StartCoroutine(PlayAnimation());
            }
        }

        protected void StartTip()
        {

        }

        #endregion

        #region 动画
        /// <summary>
        /// 播放动画
        /// </summary>
        protected IEnumerator PlayAnimation()
        {
            yield return 2;//这一步是必须，否则后面的调整会影响到坐标的转换
            Vector3 startPos = behavior_.transform.localEulerAngles;
            startPos.x = 0;
            behavior_.transform.localEulerAngles = startPos;
            panel_.alpha = 1;
            // The start position is read after the wait, so the rise is relative to where the tip
            // sits at that moment; for example, a local y of 40 ends at 215.
            Vector3 originPos = behavior_.transform.localPosition;
            // End is the sequence's completion handler, so the object is destroyed only after both
            // tweens finish: with the defaults, 2 + 0.3 = 2.3 seconds after Play.
            Holoville.HOTween.Sequence playAction = new Holoville.HOTween.Sequence(new SequenceParms()
                .OnComplete(End));
            playAction.Append(
                HOTween.To(behavior_.transform,
                    mUpTime,
                    new TweenParms().Prop("localPosition", new Vector3(originPos.x, originPos.y + 175, originPos.z))));
            // Appended after the rise, so the fade to alpha 0 starts only once the upward move has
            // finished.
            playAction.Append(
                    HOTween.To(panel_,
                    mFadeTime,
                    new TweenParms().Prop("alpha", 0
                    )));

            playAction.Play();
            action_ = playAction;
            // The callback fires 0.5 seconds after the sequence starts, while the tip is still
            // rising, and receives the tip's GameObject.
            yield return new WaitForSeconds(0.5f);
            if (callback_ != null)
            {
                callback_(behavior_.gameObject);
            }
        }

        /// <summary>
        /// 结束动画
        /// </summary>
        public void End()
        {
            // Detaches the tip from its parent before destroying it.
            behavior_.transform.parent = null;
            UnityEngine.Object.Destroy(behavior_.gameObject);
            action_ = null;
        }

        /// <summary>
        /// If the object is destroyed before the sequence completes, this kills the sequence so its
        /// tweens stop along with the object. After End, action_ is already null and nothing is
        /// done.
        /// </summary>
        public void OnDestroy()
        {
            if (action_ != null)
            {
                action_.Kill();
                action_ = null;
            }
        }

        #endregion
    }
}
