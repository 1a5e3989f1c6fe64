/*
 * Shows the grapple ranking panel with a local tab and a world tab. The constructor looks up the
 * widgets, wires the buttons and asks the server for the top players. The reply fills the player's
 * own rank and score from the grapple manager's stored info, keeps both rank lists and opens the
 * local tab. Switching tabs points curRankJson at the chosen list and rebuilds the rows from it.
 */
using UnityEngine;

namespace Base
{
    public class EidolonGrappleRankController
    {
        private const string GUI_PATH = "EidolonGrappleRankPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel mMyRankLabel;
        private UILabel mMyRankValueLabel;
        private UILabel mMyScoreLabel;
        private UILabel mMyScoreValueLabel;
        private GameObject mRankParent;
        private GameObject mRankItem;
        private GameObject mDragPnael;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        private UILabel mRankTitleLabel;
        private JsonValue rankJson;
        private JsonValue worldRankJson;
        private JsonValue curRankJson;
        private GameObject rankBtn;
        private GameObject worldRankBtn;
        private GameObject rankOffBtn;
        private GameObject worldRankOffBtn;
        private UILabel rankLab;
        private UILabel worldRankLab;

        public EidolonGrappleRankController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModol();

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            // start 0 and num 50 ask for the first 50 entries; the reply goes to GetRankSuccess.
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.GRAPPLE_LOAD_TOP_PLAYER, GetRankSuccess);
            cmd.AddField("start", 0);
            cmd.AddField("num", 50);
            SocketManager.GetInstance().Send(cmd);
        }

        public static EidolonGrappleRankController Create()
        {
            GameObject shadowIsLandRankControllerObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EidolonGrappleRankController script = BaseBehavior.GetControllerObj<EidolonGrappleRankController>(shadowIsLandRankControllerObj);
            return script;
        }

        /// <summary>
        /// Clicks are wired on the "off" objects; rankBtn and worldRankBtn are only shown or hidden
        /// by OnRank and OnWorldRank.
        /// </summary>
        private void InitModol()
        {
            mMyRankLabel = mBehavior.GetLabel("my_rank_label");
            mMyRankValueLabel = mBehavior.GetLabel("my_rank_value_label");
            mMyScoreLabel = mBehavior.GetLabel("my_score_label");
            mMyScoreValueLabel = mBehavior.GetLabel("my_score_value_label");
            mRankParent = mBehavior.GetCtrl("message_parent");
            mRankItem = mBehavior.GetCtrl("message_item");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("exit_bg");
            rankBtn = mBehavior.GetCtrl("rankBtn");
            worldRankBtn = mBehavior.GetCtrl("worldRankBtn");

            rankOffBtn = mBehavior.GetCtrl("rankOff");
            worldRankOffBtn = mBehavior.GetCtrl("worldRankOff");
            rankLab = mBehavior.GetLabel("rankLab");
            worldRankLab = mBehavior.GetLabel("worldRankLab");

            rankLab.text = LanguageManager.GetInstance().GetText("grapple_rank_lab");
            worldRankLab.text = LanguageManager.GetInstance().GetText("grapple_world_rank_lab");

            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
            UIEventListener.Get(rankOffBtn).onClick = OnRank;
            UIEventListener.Get(worldRankOffBtn).onClick = OnWorldRank;


            mDragPnael = mBehavior.GetCtrl("rank_message_panel");
            mRankTitleLabel = mBehavior.GetLabel("rank_title_label");
        }

        private void GetRankSuccess(JsonValue json)
        {
            Init(json);
            OnRank(null);
        }

        /// <summary>
        /// Expects the grapple manager to hold info already, because the player's own rank and
        /// score come from it rather than from the reply.
        /// </summary>
        private void Init(JsonValue json)
        {
            GrappleInfo gInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();

            mRankTitleLabel.text = LanguageManager.GetInstance().GetText("grapple_rank_title_label");
			mMyRankLabel.text = LanguageManager.GetInstance().GetText("grapple_my_rank_label");
			mMyScoreLabel.text = LanguageManager.GetInstance().GetText("grapple_my_score_label");

            mMyRankValueLabel.text = gInfo.GetRank().ToString();
            mMyScoreValueLabel.text = gInfo.GetScore().ToString();

            rankJson = json.Get("ranks");
            worldRankJson = json.Get("worldRanks");
        }

        /// <summary>
        /// Destroys the previous rows before creating one per entry, so switching tabs never stacks
        /// two lists. The grid is then repositioned and the scroll view reset.
        /// </summary>
        private void ShowRankMessage(bool isWorldRank = false)
        {
            JsonValue jValue = curRankJson;
            BJUtility.PurgeChildren(mRankParent.gameObject);
            for (int i = 0; i < jValue.GetLength(); i++)
            {
                ShadowIsLandRankItem rankItem = ShadowIsLandRankItem.Create(mRankParent, mRankItem, jValue.Get(i), isWorldRank);
            }
            mRankParent.GetComponent<UIGrid>().Reposition();
            mDragPnael.GetComponent<UIScrollView>().ResetPosition();
        }


        /// <summary>
        /// GetRankSuccess calls this with null to open the local tab after the reply arrives.
        /// </summary>
        private void OnRank(GameObject go)
        {
            rankBtn.SetActive(true);
            worldRankBtn.SetActive(false);
            curRankJson = rankJson;
            ShowRankMessage();
        }

        private void OnWorldRank(GameObject go)
        {
            rankBtn.SetActive(false);
            worldRankBtn.SetActive(true);
            curRankJson = worldRankJson;
            ShowRankMessage(true);
        }

        /// <summary>
        /// Both the exit button and the background close the panel through the root component.
        /// </summary>
        private void OnExit(GameObject go)
        {
            mRoot.End();
        }

    }
}
