/*
 * Shows the battle logs for one chapter. Create instantiates the panel, parents it and adjusts its
 * depth, then Init reads the chapter's cached logs from GuildManager and sends the cached "tc" as
 * lastTime. On reply, building a LandOccupyInfo with NetLoad set saves the server data back
 * through GuildManager. The cache is then reloaded and re-read, and each log becomes a clone of
 * the template row with its own item controller.
 */
namespace Base
{
    using System.Collections.Generic;
    using UnityEngine;
    public class GuildLandOccupyLogController
    {
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel no_logs_lab;
        private const string GUI_PATH = "GuildLandOccupyLogPanel";
        private GuildLandOccupyTeamController mControl;
        private List<GuildLandOccupyLogItemController> recordInfoList;
        private GameObject GuildLandOccupyRecordItem;
        private GameObject RecordGrid;
        public GameObject tipObj;
        private LandOccupyInfo info;
        private int mChapterId;
        public int mCount;
        public GameObject itemChild;

        public GuildLandOccupyLogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
        }

        public static GuildLandOccupyLogController Create(GameObject parent, int chapterId)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(go, parent);
            GuildLandOccupyLogController controller = BaseBehavior.GetControllerObj<GuildLandOccupyLogController>(go);
            //调整ngui深度
            NGUIUtility.AdjustPanelDepth(go, (parent.GetComponentInParent<UIPanel>().depth + 1) - controller.mBehavior.GetComponentInChildren<UIPanel>().depth, true);
            controller.Init(chapterId);

            return controller;
        }

        private void Init(int chapterId)
        {
            mChapterId = chapterId;
            no_logs_lab = mBehavior.GetLabel("no_logs_lab");
            InitModel();
            SendGetLog();
        }

        private void SendGetLog()
        {
            // Stays 0 when nothing is cached for this chapter.
            long lastTime = 0;
            GuildManager.GetInstance().LoadOccupyLogs();

            info = GuildManager.GetInstance().GetOccupyLogs(mChapterId);
            if (info != null)
            {
                lastTime = info.mLastTime;
            }
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_LOG, Complete, Fail);
            cmd.AddField("chapterId", mChapterId);
            cmd.AddField("lastTime", lastTime);
            SocketManager.GetInstance().Send(cmd);
        }

        private void Complete(JsonValue json)
        {

            // This local is used only for the side effect of saving to GuildManager. It shadows
            // the field, which is refreshed from the reloaded store just below.
            LandOccupyInfo info = new LandOccupyInfo(json, mChapterId,true);
            GuildManager.GetInstance().LoadOccupyLogs();

            this.info = GuildManager.GetInstance().GetOccupyLogs(mChapterId);
            BJDebug.Log("               :" + this.info);
            if (this.info != null)
            {
                // Rows, and the empty-state label, are only handled when the reloaded cache
                // returns an entry for this chapter.
                ShowItem();
            }
        }

        private void Fail(JsonValue json)
        {
        }

        private void InitModel()
        {
            // The same control backs both itemChild and the template field used for cloning.
            itemChild = mBehavior.GetCtrl("GuildLandOccupyRecordItem");
            GuildLandOccupyRecordItem = mBehavior.GetCtrl("GuildLandOccupyRecordItem");
            RecordGrid = mBehavior.GetCtrl("RecordGrid");
        }

        public void ShowItem()
        {
            // A null info or an empty log list both give a count of 0.
            if (info == null || info.logs.Count == 0)
            {
                mCount = 0;
            }
            else
            {
                mCount = info.logs.Count;
            }
            // The empty-state label is hidden first and re-shown only when the count is 0.
            no_logs_lab.gameObject.SetActive(false);
            if (mCount == 0)
            {
                no_logs_lab.gameObject.SetActive(true);
                no_logs_lab.text = LanguageManager.GetInstance().GetText("occupy_no_logs");
            }
            for (int i = 0; i < mCount; i++)
            {
                // Each row is a clone of the template. The clone is activated after parenting, so
                // the template itself may stay hidden.
                GameObject obj = GameObject.Instantiate(GuildLandOccupyRecordItem);
                NGUIUtility.SetParent(obj, RecordGrid);
                obj.SetActive(true);
                OnInitItem(obj, i);
            }
            // The grid is enabled only after all rows are parented under it.
            RecordGrid.GetComponent<UIGrid>().enabled = true;
        }
        public void OnInitItem(GameObject go, int realIndex)
        {
            OccupyLog record = info.logs[realIndex];
            GuildLandOccupyLogItemController controller = BaseBehavior.GetControllerObj<GuildLandOccupyLogItemController>(go);
            // The row index is passed through and becomes the row object's name.
            controller.Init(this, record, info.mLastTime, realIndex);
            if (recordInfoList == null)
            {
                recordInfoList = new List<GuildLandOccupyLogItemController>();
            }
            recordInfoList.Add(controller);
        }
    }
}
