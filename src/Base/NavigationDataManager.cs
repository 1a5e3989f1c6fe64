/*
 * Loads the guide navigation config tables and opens the page a guide step points to. The
 * constructor makes the newest instance the static one and subscribes to three events. Init, run
 * as a coroutine, registers with MonitorManager and loads the item guides, steps, reward entries
 * and next-function entries in turn. StartNav checks a step's ConditionConfig and, one frame
 * later, runs a handler registered for the step id or path, or else asks NavigationManager to open
 * the path as a page. Other code queries the tables to decide whether to show tip buttons and
 * which feature unlocks next.
 */
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class NavigationDataManager : IBaseManager
    {
        //引导数据表
        private const string NAVIGATION_CONFIG = "GameConfigGuideItem";


        //引导路径配置表
        private const string NAVIGATION_CONFIG_PATH = "GameConfigGuideItemPath";

        //引导新功能配置表
        private const string NAVIGATION_REWARD_PATH = "GameConfigGuideRewardPath";

        //引导下一个节点功能表
        private const string NEXT_FUNCTION_PATH = "GameConfigGuideFunction";

        private static NavigationDataManager instance_;
        private bool flag = false;
        /// <summary>
        /// Item navigation entries keyed by itemId. When itemIds repeat, the first loaded entry is
        /// kept.
        /// </summary>
        private Dictionary<int, NavigationData> s_lst = new Dictionary<int, NavigationData>();
        /// <summary>
        /// Guide steps keyed by step id, filled by NavigationStepInit and read by TipState,
        /// SetTipState and StartNav.
        /// </summary>
        private Dictionary<int, NavigationStepData> s_lstStep = new Dictionary<int, NavigationStepData>();

        /// <summary>
        /// Jump handlers keyed by a page path, or by a step id written as decimal text for ids
        /// between the story bounds.
        /// </summary>
        private Dictionary<string, System.Action<string>> mPathHandlers = new Dictionary<string, System.Action<string>>();
        /// <summary>
        /// The bounds are exclusive: step ids strictly between 100 and 10000 are dispatched by id
        /// in WaitFrameDoJump, so 100 and 10000 themselves go by path.
        /// </summary>
        public const int PATH_GET_STORY_MIN_ID = 100;
        public const int PATH_GET_STORY_MAX_ID = 10000;
        /// <summary>
        /// These four step ids make StartNav broadcast back_refresh_panel before the jump. All four
        /// lie inside the story bounds, so they are also dispatched by id.
        /// </summary>
        public const int PATH_GET_IS_SUMMON_ID = 10012;
        public const int PATH_GET_IS_DRADON_STORY_ID = 10002;
        public const int PATH_GET_IS_SHADOW_ISLAND_ID = 10018;
        public const int PATH_GET_IS_DARK_CAVE_ID = 10093;
        private Dictionary<int, NavigationRewardData> mNavRewardDataMap = new Dictionary<int, NavigationRewardData>();
        //新功能开启
        private Dictionary<int, NavigationStepData> newFuncDic = new Dictionary<int, NavigationStepData>();

        //下一个功能实现
        private Dictionary<int, NextFunctionData> nextFunctionData = new Dictionary<int, NextFunctionData>();


        public NavigationDataManager(LSharpBehavior behavior)
        {
            // The previous instance is unsubscribed from the three events before this one
            // subscribes, so only the newest manager answers them.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener<int>("NavigationDataEvent", EventGoNav);
            EventNotificationCenter.GetInstance().AddListener<int, bool, SystemDelegate.BoolDelegate>("NavigationDataStoryEnoughEvent", SetTipState);

            EventNotificationCenter.GetInstance().AddListener<List<KnapsackItem>, SystemDelegate.BoolDelegate>("Manager_Tip_Event", TipState);
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("NavigationDataEvent", EventGoNav);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool, SystemDelegate.BoolDelegate>("NavigationDataStoryEnoughEvent", SetTipState);


            EventNotificationCenter.GetInstance().RemoveListener<List<KnapsackItem>, SystemDelegate.BoolDelegate>("Manager_Tip_Event", TipState);
        }

        /// <summary>
        /// Tells the callback whether any cost item is short and has a usable guide. For each cost
        /// item with a nav entry, it compares the owned count with the required offset and checks
        /// that item's guide steps. The first step whose condition passes while owned is below cost
        /// reports true. Otherwise false is reported once after all items. For example, cost 5,
        /// owned 3 and one fulfilled step give true. Items without a nav entry are skipped.
        /// </summary>
        private void TipState(List<KnapsackItem> costList, SystemDelegate.BoolDelegate callback)
        {
            int costNum = 0;
            int ownNum = 0;

            for (int i = 0; i < costList.Count; i++)
            {
                NavigationData data = NavigationDataManager.instance.GetNavDataConfig(costList[i].GetItemType());
                if (data == null)
                {
                    continue;
                }
                costNum = costList[i].GetOffset();
                ownNum = KnapsackManager.GetInstance().GetItemNum(costList[i].GetItemType());

                Dictionary<int, NavigationStepData> lstDataStep = NavigationDataManager.instance.GetNavPathLst();
                foreach (int id in data.guideIds)
                {
                    // Each guide id is read from the step table by indexer, so it must exist
                    // there.
                    if (GuideCondition.IsFulfil(lstDataStep[id].conditionConfig) && ownNum < costNum)
                    {
                        callback(true);
                        return;
                    }
                }
            }
            callback(false);
        }

        public static NavigationDataManager instance
        {
            get
            {
                return instance_;
            }
        }

        private void EventGoNav(int navId)
        {
            // A zero or unknown navId gives null, which StartNav ignores.
            NavigationStepData data = GetNavPathConfig(navId);
            StartNav(data);
        }

        //是否显示提示按钮
        private void SetTipState(int navId, bool isTip, SystemDelegate.BoolDelegate callback)
        {
            bool state = false;
            NavigationStepData data = instance.GetNavPathConfig(navId);
            // A missing step reports true, so callers treat an unconfigured navId as available.
            // Otherwise the step's condition decides, with isTip passed through.
            if (data == null)
            {
                callback(true);
                return;
            }
            int ItemId = data.conditionConfig.storyId;

            state = GuideCondition.IsFulfil(data.conditionConfig, isTip);
            callback(state);
        }

        /// <summary>
        /// Each table load is followed by a yield, spreading the four loads over separate coroutine
        /// steps. The enumerator must run to the end for all tables to be filled.
        /// </summary>
        public IEnumerator Init()
        {
            //加入 清理 列表
            MonitorManager.GetInstance().Add(this);

            NavigationInit();
            yield return 1;

            NavigationStepInit();
            yield return 1;

            NavigationRewardInit();
            yield return 1;
            NextFunctionInit();
            yield return 1;
        }

        public void Clear()
        {
            //删除监控列表 中自身
            MonitorManager.GetInstance().Remove(this);

            // Only the item, step and reward tables are emptied here.
            s_lst.Clear();
            s_lstStep.Clear();
            mNavRewardDataMap.Clear();
        }

        public void NavigationRewardInit()
        {
            JsonValue jsonValue = BJUtility.LoadJsonConfig(NAVIGATION_REWARD_PATH).Get("root");
            for (int i = 0; i < jsonValue.GetLength(); i++)
            {
                NavigationRewardData data = new NavigationRewardData(jsonValue.Get(i));
                // Assigning by key means a later row with the same id replaces an earlier one.
                mNavRewardDataMap[data.GetId()] = data;
            }
        }

        public Dictionary<int, NavigationRewardData> GetRewardDatas()
        {
            return mNavRewardDataMap;
        }

        public NavigationRewardData GetRewardData(int id)
        {
            if (mNavRewardDataMap.ContainsKey(id))
            {
                return mNavRewardDataMap[id];
            }
            return null;
        }

        public void NavigationInit()
        {
            //得到 NavigationData
            RootEntity<List<NavigationData>> bias = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<NavigationData>>>(NAVIGATION_CONFIG);
            List<NavigationData> list = bias.root;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    NavigationData data = list[i];
                    data.Init();
                    // The first entry per itemId is kept, and later duplicates are dropped without
                    // a log.
                    if (!s_lst.ContainsKey(data.itemId))
                    {
                        s_lst.Add(data.itemId, data);
                    }
                }
            }
        }

        public void NavigationStepInit()
        {
            //得到 NavigationStepData
            RootEntity<List<NavigationStepData>> bias = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<NavigationStepData>>>(NAVIGATION_CONFIG_PATH);
            List<NavigationStepData> list = bias.root;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    NavigationStepData data = list[i];
                    //新功能开启表
                    if (data.isOpen)
                    {
                        // Only steps flagged isOpen go into the new-feature table, keyed by level.
                        // If two share a level, the first is kept.
                        if (!newFuncDic.ContainsKey(data.level))
                        {
                            newFuncDic.Add(data.level, data);
                        }
                    }
                    // For duplicate step ids, the first entry is kept and a warning is logged.
                    if (!s_lstStep.ContainsKey(data.id))
                    {
                        s_lstStep.Add(data.id, data);
                    }
                    else
                    {
                        BJDebug.LogWarning("配置异常，重复添加Nav id:" + data.id);
                    }
                }
            }
        }

        public void NextFunctionInit()
        {
            JsonValue jsonValue = BJUtility.LoadJsonConfig(NEXT_FUNCTION_PATH).Get("root");
            for (int i = 0; i < jsonValue.GetLength(); i++)
            {
                NextFunctionData data = new NextFunctionData();
                data.id_ = jsonValue.Get(i).Get("id").GetInt();
                data.icon_ = jsonValue.Get(i).Get("icon").GetInt();
                data.level_ = jsonValue.Get(i).Get("level").GetInt();
                data.nameKey_ = jsonValue.Get(i).Get("desc").GetString();
                // Keyed by level, so only the first row for each level is kept.
                if (!nextFunctionData.ContainsKey(data.level_))
                {
                    nextFunctionData.Add(data.level_, data);
                }
            }
        }
        /// <summary>
        /// 获取下一个要实现的功能
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public NextFunctionData GetNextFunctionData(int level)
        {
            // Returns the entry for the smallest configured level strictly above the given level.
            // When the table is empty or the level is at or above the highest key, it returns an
            // entry with id_ -1. For example, with keys 5, 10 and 20, level 10 gives the level-20
            // entry and level 20 gives id_ -1.
            List<int> keys = new List<int>(nextFunctionData.Keys);
            keys.Sort();
            if (keys.Count == 0)
            {
                return new NextFunctionData
                {
                    id_ = -1
                };
            }

            int lev = 0;
            if (level < keys[keys.Count - 1])
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    if (level < keys[i])
                    {
                        lev = keys[i];
                        break;
                    }
                }
            }
            // lev 0 also means not found, so an entry configured at level 0 is never returned.
            if (lev != 0)
            {
                return nextFunctionData[lev];
            }
            return new NextFunctionData() { id_ = -1 };
        }

        //有新功能开启
        public NavigationStepData GetNewFuncData(int level)
        {
            // Matches the level exactly and returns null when no new feature opens at that level.
            if (newFuncDic.ContainsKey(level))
            {
                return newFuncDic[level];
            }
            return null;
        }

        public static void StartStaticNav(int id)
        {
            // Goes through the static instance, so a manager must have been constructed.
            instance_.StartNav(instance_.GetNavPathConfig(id));
        }

        /// <summary>
        /// 根据ID得到配置参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public NavigationStepData GetNavPathConfig(int id)
        {
            // Id 0 means no step and returns null without a log. Any other missing id is logged
            // and also yields null.
            if (id == 0) { return null; }

            try
            {
                NavigationStepData data = s_lstStep[id];
                return data;
            }
            catch
            {
                BJDebug.LogCR("【id:】" + id);
            }

            return null;
        }

        public NavigationData GetNavDataConfig(int itemId)
        {
            if (itemId == 0)
            {
                return null;
            }

            try
            {
                NavigationData data = s_lst[itemId];
                return data;
            }
            catch
            {
                BJDebug.LogCR("【id:】" + itemId);
            }

            return null;
        }


        /// <summary>
        /// 得到列表
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, NavigationData> GetNavLst()
        {
            return s_lst;
        }

        public Dictionary<int, NavigationStepData> GetNavPathLst()
        {
            // Returns the live dictionary, which TipState indexes directly.
            return s_lstStep;
        }

        public void StartNav(NavigationStepData data)
        {
            if (data == null)
            {
                return;
            }

            string path = data.path;
            // The condition is checked with the tip flag set. Nothing happens when it fails.
            bool state = GuideCondition.IsFulfil(data.conditionConfig, true);
            if (state)
            {
                if(data.id == PATH_GET_IS_SUMMON_ID || data.id == PATH_GET_IS_DRADON_STORY_ID || 
                    data.id == PATH_GET_IS_SHADOW_ISLAND_ID || data.id == PATH_GET_IS_DARK_CAVE_ID) {
                    EventNotificationCenter.GetInstance().Broadcast ("back_refresh_panel");
                }
                // The jump runs as a task, so it happens one frame after the broadcast above.
                TaskManager.CreateTask(WaitFrameDoJump(data)).Start();
            }
           
        }

        private IEnumerator WaitFrameDoJump(NavigationStepData data)
        {
            yield return 0;
            string path = data.path;
            // Step ids strictly between 100 and 10000 look up a handler by the id text, so such a
            // step needs a registered handler. For example, step 10012 calls the handler
            // registered as "10012". Other ids use a handler registered for the path, or fall back
            // to opening the path as a page.
            if (data.id > PATH_GET_STORY_MIN_ID && data.id < PATH_GET_STORY_MAX_ID)
            {
                mPathHandlers[data.id.ToString()](data.id.ToString());
            }
            else if (!mPathHandlers.ContainsKey(path))
            {
                NavigationManager.Instance.OpenPage(path);
            }
            else
            {
                mPathHandlers[path](path);
            }
        }

        public void RegisterPathHandler(string path, System.Action<string> handler)
        {
            if (handler == null) { return; }
            // Only one handler is allowed per key. A second registration is logged and ignored, so
            // the old handler must be removed first.
            if (mPathHandlers.ContainsKey(path))
            {
                BJDebug.LogWarning("path:" + path + " already be handler");
                return;
            }

            mPathHandlers.Add(path, handler);
        }

        public void RemovePathHandler(string path)
        {
            if (mPathHandlers.ContainsKey(path))
                mPathHandlers.Remove(path);
        }
    }

    public class NavigationRewardData
    {
        /// <summary>
        /// Reads a reward row from its JSON object. bagItemInfo holds JSON text that is parsed
        /// again into a JsonValue.
        /// </summary>
        public NavigationRewardData(JsonValue json)
        {
            mId = json.Get("id").GetInt();
            mPathId = json.Get("pathId").GetInt();
            mTitle1 = json.Get("title1").GetString();
            mTitle2 = json.Get("title2").GetString();
            mDesc1 = json.Get("desc1").GetString();
            mDesc2 = json.Get("desc2").GetString();
            mBgInfo = JsonUtility.ToObjectFromJS(json.Get("bagItemInfo").GetString());
            mStoryId = json.Get("storyId").GetInt();
            mActivityEventId = json.Get("activityEventId").GetInt();
        }

        public int GetStoryId()
        {
            return mStoryId;
        }

        public int GetActivityEventId()
        {
            return mActivityEventId;
        }

        public int GetId()
        {
            return mId;
        }

        public int GetPathId()
        {
            return mPathId;
        }

        public string GetTitle1()
        {
            return mTitle1;
        }

        public string GetTitle2()
        {
            return mTitle2;
        }

        public string GetDesc1()
        {
            return mDesc1;
        }

        public string GetDesc2()
        {
            return mDesc2;
        }

        public JsonValue GetBgInfo()
        {
            return mBgInfo;
        }

        private int mId;
        private int mPathId;
        private string mTitle1;
        private string mTitle2;
        private string mDesc1;
        private string mDesc2;
        private JsonValue mBgInfo;
        private int mStoryId;
        private int mActivityEventId;
    }
}
