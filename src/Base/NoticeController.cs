/*
 * Shows a scrolling notice panel with localised title and button text. Create builds the panel
 * from the NoticePanel asset, parents it, gets its controller and fills in the content. The more
 * icon moves the scroll content by 10 units and hides once a drag leaves the scroll bar at exactly
 * 1. The confirm button destroys the whole panel object.
 */
using UnityEngine;
using Holoville.HOTween;
namespace Base
{
    public class NoticeController
    {
        const string NOTICE_PANEL = "NoticePanel";

        private UILabel contentLabel;
        private BJLanguageTextPair noticeTitle;
        private GameObject confirmBtn;
        private BJLanguageTextPair confirmText;
        private GameObject scroll;
        private GameObject moreIcon;
        private UIScrollView view;
        LSharpBehavior mBehavior;

        public NoticeController(LSharpBehavior behaviour)
        {
            this.mBehavior = behaviour;
            contentLabel = mBehavior.GetLabel("notice_content_label");
            noticeTitle = mBehavior.GetTextPair("notice_top_title_label");
            confirmBtn = mBehavior.GetCtrl("notice_confirm_btn");
            confirmText = mBehavior.GetTextPair("notice_confirm_label");
            scroll = mBehavior.GetCtrl("notice_content_scollView");
            moreIcon = mBehavior.GetCtrl("notice_more_icon");
            UIEventListener.Get(moreIcon).onClick = OnMoreContent;
            UIEventListener.Get(confirmBtn).onClick = ExitPanel;
            view = scroll.GetComponent<UIScrollView>();
            view.onDragFinished = OnDragFinish;
        }

        public static NoticeController Create(string content)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(NOTICE_PANEL);
            FindObjBJUtility.SetObjParent(obj, FindObjBJUtility.panelParent);
            NoticeController ctrl = BaseBehavior.GetControllerObj<NoticeController>(obj);
            ctrl.Init(content);
            return ctrl;
        }

        /// <summary>
        /// The scroll view is reset after the text is set, so each notice starts from the reset
        /// position.
        /// </summary>
        private void Init(string content)
        {
            noticeTitle.Refresh();
            confirmText.Refresh();
            contentLabel.text = content;
            view.ResetPosition();
        }

        private void ExitPanel(GameObject go)
        {
            if (mBehavior.gameObject != null)
            {
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        /// <summary>
        /// Tweens the helper's MoveTo to the content's current y plus 10 over 0.5 seconds. This
        /// happens only while the scroll bar value is below 1, and at 1 a click does nothing.
        /// </summary>
        private void OnMoreContent(GameObject go)
        {
            float movePos = 10;

            if (view.verticalScrollBar.value < 1)
            {
                var scroll_move = scroll.GetComponent<UIScrollViewMoveHelper>();
                HOTween.To(scroll_move, 0.5f, new TweenParms().Prop("MoveTo", scroll.transform.localPosition.y + movePos)).Play();
            }
        }

        /// <summary>
        /// The icon stays visible only while the scroll bar value is anything other than 1.
        /// </summary>
        protected void OnDragFinish()
        {
            moreIcon.SetActive(view.verticalScrollBar.value != 1);
        }
    }
}
