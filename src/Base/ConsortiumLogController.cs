/*
 * Shows the consortium log panel. Create builds the prefab, binds its controls and calls Init.
 * Init hides the panel, registers OnGetLogInfo as the manager's log callback and sends the log
 * request. When the reply arrives, OnGetLogInfo copies each entry of "logs" into a list, shows the
 * panel and toggles the empty-state object. It then hands the count to the endless list, which
 * calls OnInitItem to fill a row from the list by its index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ConsortiumLogController
    {
        public const string PREFAB_NAME = "ConsortiumLogPanel";

        public GameObject logItem;
        public GameObject noRecordObj;
        public BJLanguageTextPair titleLabel;
        public BJLanguageTextPair noRecordLabel;
        public UIEndlessList endlessList;

        private List<JsonValue> mLogsInfoList = new List<JsonValue>();
        private LSharpBehavior mBehavior;

        public ConsortiumLogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            endlessList = mBehavior.GetCtrl("cl_log_infoView").GetComponent<UIEndlessList>();
            logItem = mBehavior.GetCtrl("cl_log_item");
            noRecordObj = mBehavior.GetCtrl("no_record_obj");
            titleLabel = mBehavior.GetTextPair("log_tab_label");
            noRecordLabel = mBehavior.GetTextPair("no_record_label");
        }

        public static ConsortiumLogController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PREFAB_NAME);
            ConsortiumLogController c = BaseBehavior.GetControllerObj<ConsortiumLogController>(go);
            c.Init();

            return c;
        }

        public void Init()
        {
            // The panel stays hidden until the log reply arrives, so it is not shown while the
            // request is still in flight.
            this.mBehavior.gameObject.SetActive(false);

            titleLabel.Refresh();
            noRecordLabel.Refresh();

            // Assignment replaces any earlier handler, so only the most recently initialised panel
            // receives log replies.
            ConsortiumManager.GetInstance().onNotifyGetLogInfo = OnGetLogInfo;
            ConsortiumManager.GetInstance().SendLoadLogInfo();
        }

        public void OnGetLogInfo(JsonValue json)
        {
            // Clearing first means a repeated reply rebuilds the list instead of appending to it.
            mLogsInfoList.Clear();
            this.mBehavior.gameObject.SetActive(true);
            JsonValue info = json.Get("logs");

            for (int i = 0; i < info.GetLength(); i ++)
            {
                mLogsInfoList.Add(info.Get(i));
            }

            if (mLogsInfoList.Count > 0)
            {
                noRecordObj.SetActive(false);
            }
            else
            {
                noRecordObj.SetActive(true);
            }

            // With zero logs the list gets a count of zero and only the no-record object is
            // visible.
            endlessList.Init(OnInitItem, mLogsInfoList.Count, logItem.gameObject);
        }

        private void OnInitItem(GameObject go, int realIndex)
        {
            ConsortiumLogItemController c = BaseBehavior.GetControllerObj<ConsortiumLogItemController>(go);
            // realIndex indexes mLogsInfoList directly, so it must stay below the count passed to
            // Init above.
            c.Init(mLogsInfoList[realIndex]);
        }
    }
}
