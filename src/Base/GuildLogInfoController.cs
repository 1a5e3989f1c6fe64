/*
 * Fetches the guild log from the server and shows it newest-first in an endless list, with a date
 * label above the first entry of each day. SendGetMyGuildLogCommand reads the last update time
 * from a local file and sends it with the configured maximum count. GetMyGuildLog rebuilds the
 * entry list through GuildManager, marks the date rows, and then fills the list or animates a "no
 * log" sprite when there are no entries. Init must run before the response arrives because it
 * binds the endless list that the finish step uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GuildLogInfoController
    {
        private const string GUI_PATH = "GuildLogPanel";
        private LSharpBehavior behavior_;
        private UIEndlessList endlessList;
        private GameObject preBuildItem;
        private List<GuildLogInfo> myGuildLogInfo_ = new List<GuildLogInfo>();
        private BJLanguageTextPair guildTitleLabel;
        private BJLanguageTextPair guildBottomLabel;
        /// <summary>
        /// Holds the time sent as lastLogTime; after each request it is overwritten with that
        /// request's time, which GetMyGuildLog then passes to GuildManager.
        /// </summary>
        private int lastGetGuildLogUnixTime_ = 0;//上次获取guildLog的时间，如果数据已存本地，则在上次的时间往后取得数据
        public GuildLogInfoController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            preBuildItem = behavior_.GetCtrl("GuildLogItem");
            // The template row is hidden; the endless list clones it for each visible entry.
            preBuildItem.SetActive(false);
            mNoLogObj = behavior_.GetCtrl("no_Log_sprite_bg");
            mNoApplyLab = behavior_.GetLabel("no_apply_lab");
            mNoApplyLab.text = LanguageManager.GetInstance().GetText("no_apply_lab");

        }

        public static GuildLogInfoController Create()
        {
            GameObject parent = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var component = BaseBehavior.GetControllerObj<GuildLogInfoController>(parent);
            return (component);
        }


        public void Init()
        {
            endlessList = behavior_.GetCtrl("guild_log_endlesslist").GetComponent<UIEndlessList>();
            guildTitleLabel = behavior_.GetTextPair("guild_log_title_label");
            guildTitleLabel.Refresh();
            SendGetMyGuildLogCommand();
        }

        private void OnGetMyGuildLogFinish()
        {
            if (myGuildLogInfo_.Count == 0)
            {
                // The sprite starts flattened to zero height so the coroutine can grow it back.
                mNoLogObj.transform.localScale = new Vector3(1, 0, 1);
                behavior_.StartCoroutine(NoLogList());
            }
            int count = myGuildLogInfo_.Count;
            endlessList.Init(OnInitItem, count, preBuildItem);
        }
        private GameObject mNoLogObj;
        private IEnumerator NoLogList()
        {
            mNoLogObj.SetActive(true);
            // Waits half a second, then tweens the height scale back to 1 over 0.3 seconds while
            // keeping x and z.
            yield return new UnityEngine.WaitForSeconds(0.5f);
            Vector3 scale = mNoLogObj.transform.localScale;
            Holoville.HOTween.HOTween.To(mNoLogObj.transform, 0.3f , new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(scale.x, 1, scale.z))).Play();
        }

        private void OnInitItem(GameObject go, int realIndex)
        { 
            //log信息，首个log显示日期
            GuildLogInfo info = myGuildLogInfo_[myGuildLogInfo_.Count - 1 - realIndex];
            GuildLogItemController itemController = BaseBehavior.GetControllerObj<GuildLogItemController>(go);
            itemController.SetObjActive(false);
            // The top row always shows its date, and other rows follow the flag set in
            // GetMyGuildLog.
            if (realIndex == 0)
            {
                itemController.SetObjActive(true);
            }
            else
            {
                itemController.SetObjActive(info.isShowDate);
            }
            itemController.Refresh(info);

        }

        private int mDateTime;
        private UILabel mNoApplyLab;

        public void SendGetMyGuildLogCommand()
        {
            JsonValue jsonValue = BJUtility.ReadJsonFromFile(GuildManager.GetInstance().GetGuildLogLocalDataPath());
            if (jsonValue != null && !jsonValue.IsNull())
            {
                // Without a readable local file, lastLogTime stays at the field's current value,
                // which is 0 on the first request.
                lastGetGuildLogUnixTime_ = jsonValue.Get("updateLogTime").GetInt();
            }

            GuildNetCommand netCommand = new GuildNetCommand(behavior_, NetProtocol.ON_GET_GUILD_LOG,  GetMyGuildLog, GetLogFail);
            NetCommand command = netCommand.GetCommand();
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            // The current time is read before sending and stored after the fields are added, so
            // this request still carries the previous time.
            int requestTime = (int)GameManager.GetInstance().GetCurrentTime();
            command.AddField("lastLogTime", lastGetGuildLogUnixTime_);
            command.AddField("count", GuildManager.GetInstance().GetGuildConfig().guildLogContentMaxCount);
            lastGetGuildLogUnixTime_ = requestTime;
            netCommand.SendCommand();
        }
        private void GetMyGuildLog(JsonValue json)
        {
            myGuildLogInfo_.Clear();
            myGuildLogInfo_ = GuildManager.GetInstance().GetGuildLog(json, lastGetGuildLogUnixTime_);
            int currentDateTime = 0;
            // Only the two-digit day of month is compared. For days 5, 5, 6 the change at index 2
            // flags index 1, and in reversed display this gives dates on index 2 (top row) and
            // index 1, which is the first shown row of day 5.
            for (int i = 0; i < myGuildLogInfo_.Count; i++)
            {
                myGuildLogInfo_[i].SetIsShowDate(false);
                if (i == 0)//获取log，首个log前显示日期
                {
                    currentDateTime = int.Parse(string.Format("{0:dd}", GuildLogItemController.ConvertIntDateTime(myGuildLogInfo_[i].createAt)));
                }
                if (currentDateTime != int.Parse(string.Format("{0:dd}", GuildLogItemController.ConvertIntDateTime(myGuildLogInfo_[i].createAt))))//若出现天数不相等，则此条log显示时间
                {
                    myGuildLogInfo_[i - 1].SetIsShowDate(true);
                    currentDateTime = int.Parse(string.Format("{0:dd}", GuildLogItemController.ConvertIntDateTime(myGuildLogInfo_[i].createAt)));
                }
              
            }
            OnGetMyGuildLogFinish();
        }

        private void GetLogFail(JsonValue json)
        {
        }
    }
}
