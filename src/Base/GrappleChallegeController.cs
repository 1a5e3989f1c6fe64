/*
 * Runs the grapple opponent-selection panel. The constructor binds the controls and creates three
 * challenge slots from a template under a grid. It then asks the server for opponents, and each
 * entry of the reply's "enemys" array goes to the slot with the same index. The refresh button
 * sends the request again and starts a three-tick countdown. During the countdown the disabled
 * button is shown with the remaining time, and the active button returns when the count reaches
 * zero.
 */
using UnityEngine;

namespace Base
{
    public class GrappleChallegeController
    {
        private const string GUI_PATH = "grappleChallegePanel";
        private LSharpBehavior mBehaviour;

        private UIComponent mRoot;
        private GameObject exitBtn;
        private GameObject mFreshenBtn;
        private GameObject mUnFreshen;
        private UILabel mWaitTimeLabel;
        private UILabel mEidolonGrappleTitle;
        private UILabel mChallegeRefreshBtnLabel;
        private UILabel mChallegeUnRefreshBtnLabel;
        private GameObject mParent;
        private GameObject mprefab;
        private Timer mTimer;
        private int mWaitTime;
        /// <summary>
        /// Format for the countdown label: minutes and seconds of a DateTime built from the
        /// remaining count.
        /// </summary>
        private const string DATEFORMATE = "mm:ss";
        private GrappleChallegeItemController[] mChallegeItem;
        /// <summary>
        /// Number of opponent slots that InitModel creates; the reply's enemy array is indexed
        /// against these slots.
        /// </summary>
        private const int OPPONENTSNUM = 3;

        /// <summary>
        /// InitModel runs before the request is sent, so the slots already exist when
        /// GetOpponentsSuccess fills them.
        /// </summary>
        public GrappleChallegeController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            InitModel();
            mRoot = mBehaviour.GetComponent<UIComponent>();
            SendGetOpponentsRequest();
        }
        
        public static GrappleChallegeController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GrappleChallegeController grappleController = BaseBehavior.GetControllerObj<GrappleChallegeController>(go);

            return grappleController;
        }

        private void InitModel()
        {
            exitBtn = mBehaviour.GetCtrl("grapple_close");
            mFreshenBtn = mBehaviour.GetCtrl("challege_refresh_btn");
            UIEventListener.Get(exitBtn).onClick = OnExit;
            UIEventListener.Get(mFreshenBtn).onClick = OnChallege;
            mUnFreshen = mBehaviour.GetCtrl("challege_Unrefresh_btn");
            mWaitTimeLabel = mBehaviour.GetLabel("challege_wait_time");
            mEidolonGrappleTitle = mBehaviour.GetLabel("eidolon_grapple_title");
            mEidolonGrappleTitle.text = LanguageManager.GetInstance().GetText("eidolon_grapple_title");
            mChallegeRefreshBtnLabel = mBehaviour.GetLabel("challege_refresh_btn_label");
            mChallegeRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("store_upper_middle_refresh_label");
            mChallegeUnRefreshBtnLabel = mBehaviour.GetLabel("challege_Unrefresh_btn_label");
            mChallegeUnRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("store_upper_middle_refresh_label");
            mUnFreshen.SetActive(false);
            mWaitTimeLabel.gameObject.SetActive(false);
            mParent = mBehaviour.GetCtrl("challege_item_parent");
            mprefab = mBehaviour.GetCtrl("challege_item_obj");
            // The array is only allocated when missing. The loop below still fills every slot with
            // a fresh item.
            if (mChallegeItem == null)
            {
                mChallegeItem = new GrappleChallegeItemController[OPPONENTSNUM];
            }
            for (int i=0; i< OPPONENTSNUM; i++)
            {
                mChallegeItem[i] = GrappleChallegeItemController.Create(mParent, mprefab);
            }
            // The template is hidden after the clones are made, so only the clones show in the
            // grid.
            mprefab.SetActive(false);
            // Repositions the grid after all slots are added, so it lays them out in order.
            mParent.GetComponent<UIGrid>().Reposition();
        }
        /// <summary>
        /// 发送获取对手信息请求
        /// </summary>
        private void SendGetOpponentsRequest()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GRAPPLE_ENEMYS_INFO, GetOpponentsSuccess);
            SocketManager.GetInstance().Send(cmd);
        }
        /// <summary>
        /// 获取对手信息成功反馈
        /// </summary>
        private void GetOpponentsSuccess(JsonValue json)
        {
            UpdateprefabItem(json);
        }
        /// <summary>
        /// 更新刷新的对战信息
        /// </summary>
        private void UpdateprefabItem(JsonValue json)
        {
            JsonValue result = json.Get("enemys");
            // Enemy i is written to slot i; the reply is expected to hold at most OPPONENTSNUM
            // enemies.
            for (int i=0;i<result.GetLength();i++)
            {
                JsonValue temp = result.Get(i);
                mChallegeItem[i].UpdateItemInfo(temp);
            }
        }
        void OnExit(GameObject go)
        {
            mRoot.End();
        }
        void OnChallege(GameObject go)
        {
            SendGetOpponentsRequest();
            // Sends the request and starts a countdown of 3, which keeps the refresh button
            // disabled until the countdown ends.
            SetChallegeTime(3);
        }
        /// <summary>
        /// 设置倒计时
        /// </summary>
        private void SetChallegeTime(int time)
        {
            // The buttons are only swapped for a positive time. With zero or less, the buttons
            // stay as they are, but the timer still starts.
            if (time>0)
            {
                mFreshenBtn.SetActive(false);
                mUnFreshen.SetActive(true);
                mWaitTimeLabel.gameObject.SetActive(true);
            }
            mWaitTime = time;
            // A new Timer is created on the behaviour's object on every call, and RefreshTimeShow
            // is its tick handler.
            mTimer = Timer.Create(mBehaviour.gameObject, new Timer.TimeTickDel(RefreshTimeShow));
            mTimer.StopTimer();
            mTimer.StartTimer();
        }
        /// <summary>
        /// 刷新显示倒计时
        /// </summary>
        private void RefreshTimeShow(float time)
        {
            // Each tick lowers the count by one. Starting from 3, the label shows "00:02", then
            // "00:01", and on the third tick the buttons are restored, the timer stops and the
            // label shows "00:00".
            mWaitTime--;
            // DateTime(0) plus the remaining count in seconds, formatted "mm:ss"; for example, 75
            // gives "01:15".
            System.DateTime dt = new System.DateTime(0);
            if (mWaitTime <= 0)
            {
                mFreshenBtn.SetActive(true);
                mUnFreshen.SetActive(false);
                mWaitTimeLabel.gameObject.SetActive(false);
                mTimer.StopTimer();
                // Clamped to zero so the label never shows a negative time.
                mWaitTime = 0;
            }
            dt = dt.AddSeconds(mWaitTime);
            mWaitTimeLabel.text = string.Format(dt.ToString(DATEFORMATE), new object[0]);
        }
    }
}
