/*
 * Shows world announcements one at a time from a queue, through a single shared instance. Create
 * loads and parents the panel only once; every later Create just queues its text. GetInstance
 * creates the panel with an empty text when none exists yet. A coroutine started in InitUI checks
 * the queue every frame and plays one message to completion before taking the next. OnDestroy
 * clears the static instance, so the next call builds a new panel.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

namespace Base
{
    public class NoticeWeakPanel 
    {
        private const string WEAK_TIP_NAME = "NoticeWeakPanel";
        private const int moveSpeed = 150;
        private const float delayTime = 3;
        public LSharpBehavior mBehavior;
        static NoticeWeakPanel instance;

        private UILabel mNoticeTip;
        private GameObject mNoticeBg;
        private GameObject mBg;
        /// <summary>
        /// Messages waiting to be shown. An empty string is queued too, and it then shows no
        /// background.
        /// </summary>
        private Queue<string> contentQueue = new Queue<string>(); 
        private string mContent;
        //字体移动时间
        private float mPlayTime;
        private int mPlayCount;
        Timer t;
        /// <summary>
        /// True while a message is on screen; PlayContent sets it and ResetLabel clears it.
        /// </summary>
        private bool isAnim;

        public NoticeWeakPanel(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNoticeTip = mBehavior.GetLabel("notice_tip");
            mNoticeBg = mBehavior.GetCtrl("notice_bg");
            mNoticeBg.SetActive(false);
        }

        //给世界公告对象一个静态引用
        public static NoticeWeakPanel GetInstance()
        {
            if (instance == null)
            {
                Create(string.Empty);
            }
            return instance;
        }
        /// <summary>
        /// 初始化公告
        /// </summary>
        /// <param name="content"></param>
        public static NoticeWeakPanel Create(string content)
        {
            if (instance != null)
            {
                instance.Init(content);
                return instance;
            }
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(WEAK_TIP_NAME);
			if (ChatMain.GetParent() != null) {
				NGUIUtility.SetParent (go, ChatMain.GetParent ());
			} 
            NoticeWeakPanel c = go.GetControllerObj<NoticeWeakPanel>();
            c.InitUI();
            c.Init(content);
            instance = c;
            return instance;

        }

        private void InitUI()
        {
            mBg = mBehavior.GetCtrl("bg");
            mBg.GetComponent<BoxCollider>().enabled = false;
            mBehavior.StartCoroutine(MsgListener());
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="content"></param>
        private void Init(string content)
        {
            contentQueue.Enqueue(content);
        }

        public void OnDestroy()
        {
            instance = null;
        }

        private void ResetLabel(float time)
        {
            mNoticeTip.text = string.Empty;

            mNoticeBg.SetActive(false);
            isAnim = false;
            if (t != null)
            {
                t.StopTimer();
            }
        }

        public void OnActive(bool active)
        {
            // Works through the static instance, so Create must have run first. Only the
            // background object is toggled.
            instance.mBg.SetActive(active);
        }

        private void OnLoadChat(GameObject go)
        {
            OnActive(false);
            EventNotificationCenter.GetInstance().Broadcast<SystemDelegate.VoidDelegate, ChatType, bool>("LoadChat", null, ChatType.World, false);
        }
        private void OnComplete()
        {
            GameObject.Destroy(this.mBehavior.gameObject);
        }


        private IEnumerator MsgListener()
        {
            while (true)
            {
                yield return 1; //间隔1帧
                if (!isAnim)
                {
                    if (contentQueue.Count > 0)
                    {
                        string content = contentQueue.Dequeue();
                        // Yielding the nested coroutine makes the loop wait until this message has
                        // finished before it looks at the queue again.
                        yield return PlayContent(content);
                    }
                }
            }
        }

        private IEnumerator PlayContent(string content)
        {
            isAnim = true;
            mNoticeTip.text = content.Trim();
            // A message that is empty after trimming leaves the background hidden.
            if (mNoticeTip.text != string.Empty && mNoticeTip.text != null)
            {
                mNoticeBg.SetActive(true);
            }
            // Text narrower than 862 stays centred for three seconds. Wider text starts
            // left-pivoted at x 425 and scrolls left at moveSpeed units per second until its right
            // edge is 10 units left of that start.
            if (mNoticeTip.width < 862)
            {
                mNoticeTip.pivot = UIWidget.Pivot.Center;
                mNoticeTip.transform.localPosition = Vector3.zero;
                yield return new WaitForSeconds(3);
                ResetLabel(0);
            }
            else
            {
                mNoticeTip.pivot = UIWidget.Pivot.Left;
                mNoticeTip.transform.localPosition = new Vector3(425f, 0f, 0f);
                Vector3 target = new Vector3(425 - mNoticeTip.width - 10, 0, 0);
                // Width and speed are both integers, so the duration is truncated. Width 1200
                // gives 8 seconds and a target of 425 - 1200 - 10 = -785; width 1000 gives 6
                // seconds. The label then stays three more seconds before it is cleared.
                mPlayTime = mNoticeTip.width / moveSpeed;

                HOTween.To(mNoticeTip.transform, mPlayTime, new TweenParms().Prop("localPosition", target).Ease(EaseType.Linear)).Play();
                yield return new WaitForSeconds(mPlayTime + 3);
                ResetLabel(0);
            }
        }
    }
}
