/*
 * Holds one main-task record loaded from JSON by Load. The title and content fields store language
 * keys, and each read looks them up through LanguageManager.
 */
using UnityEngine;

namespace Base
{
    public class MainTaskInfo
    {
        
        public int id;
        public int taskId;
        public int targetValue;
        public RewardInfo rewardInfo;

        private string mTitle;
        public string title
        {
            get 
            {
                // Task id 9 uses its localized title as it is. Every other task formats the title
                // with targetValue, so its text may use {0} for that value.
                if (taskId == 9)
                    return LanguageManager.GetInstance().GetText(mTitle);

                return string.Format(LanguageManager.GetInstance().GetText(mTitle), targetValue); 
            }
            private set { mTitle = value; }
        }

        private string mContent;
        public string content
        {
            get { return LanguageManager.GetInstance().GetText(mContent); }
            private set { mContent = value; }
        }

        public int preId;
        public int guideId;
        public int stepIconId;
        public bool isStep;
        public bool isNeedMove;
        public int getRewardNpc;
        public bool isCount;

        public MainTaskInfo()
        {

        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="jsonData"></param>
        public void Load(JsonValue jsonData)
        {
            id = jsonData.Get("id").GetInt();
            taskId = jsonData.Get("taskId").GetInt();
            targetValue = jsonData.Get("targetValue").GetInt();
            rewardInfo = new RewardInfo();
           
            // rewardInfo arrives as a JSON string inside the record, and it is parsed into an
            // object before InitRewardInfo reads it.
            rewardInfo.InitRewardInfo(JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString()));
           
            title = jsonData.Get("title").GetString();
            content = jsonData.Get("content").GetString();
            preId = jsonData.Get("preId").GetInt();
            guideId = jsonData.Get("guideId").GetInt();
            stepIconId = jsonData.Get("icon").GetInt();
            // These flags are stored as integers. isFree and isGo are true only when equal to 1,
            // while isCount is true for any positive value.
            isStep = (jsonData.Get("isFree").GetInt() == 1 ? true : false);
            isNeedMove = (jsonData.Get("isGo").GetInt() == 1 ? true : false);
            getRewardNpc = jsonData.Get("getRewardNpc").GetInt();
            isCount = jsonData.Get("isCount").GetInt() > 0 ? true : false;
        }
    }
}
