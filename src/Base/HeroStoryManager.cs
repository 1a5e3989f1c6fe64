/*
 * Keeps hero story data: the chapter and detail config tables, the per-chapter HeroStoryInfo list
 * from the server, the cleared chapter indexes, and the item the UI has chosen. The newest
 * constructed manager becomes the static instance and listens to "fetch_player_info" to record
 * cleared chapters. Init loads both config tables over two frames and adds a second listener that
 * drops the cached info list on each player fetch. SendGetHeroStoryInfoCommand fetches the whole
 * list, and SendGetSingleStoryInfoCommand fetches one chapter's detail only when it is not cached.
 * Clear resets this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class HeroStoryManager : IBaseManager
    {
        private LSharpBehavior mBehavior;
        private static HeroStoryManager instance_;

        public const string HERO_STROY_DIFFICULITY_PR = "heroStory_difficulity_";
        private const string HERO_STORY_CONFIG = "GameConfigHeroStory";
        private const string HERO_STORY_DETAIL_CONFIG = "GameConfigHeroStoryDetail";

        public const int get_info_delay_times = 5;
        /// <summary>
        /// Maps a menu id to its cleared indexes. The inner map stores each index as both key and
        /// value, so only its keys are read.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> mClearStoryMap =
            new Dictionary<int, Dictionary<int, int>>();
        //英雄剧情配置。
        private Dictionary<int, HeroStoryConfig> heroStoryMap_;
        private Dictionary<int, HeroStoryDetailConfig> heroStoryDetailMap_;
        private HeroStoryItemController mCurChoseStoryItem;
        private int mCurChoseMenuId;
        private List<HeroStoryInfo> mHeroStoryInfos;
        public Action actGetHeroStoryInfoSuccess;
        public Action actGetSingleStoryInfoSuccess;
        private bool mIsJustUpdateData;
        private HeroStoryInfo mRequestStoryInfo;
        /// <summary>
        /// 当前选择的章节index
        /// </summary>
        public int curChooseIndex = 0;
        public HeroStoryManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // A new manager removes the previous instance's UpdateData listener before taking its
            // place, so the old instance stops receiving player fetches.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;

            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", UpdateData);
        }

        /// <summary>
        /// 当前选中的章节
        /// </summary>
        public HeroStoryItemController curChoseStoryItem
        {
            get
            {
                return mCurChoseStoryItem;
            }
            set
            {
                mCurChoseStoryItem = value;
            }
        }
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", UpdateData);
        }

        public static HeroStoryManager GetInstance()
        {
            return instance_;
        }

        /// <summary>
        /// Reads "heroStoryClearanceJa" as an array of mId/idx pairs and adds each pair. A null
        /// json, or a missing or null array, changes nothing. Entries are only ever added here,
        /// never removed.
        /// </summary>
        public void UpdateData(JsonValue json)
        {
            if (json != null)
            {
                JsonValue clearanceJson = json.Get("heroStoryClearanceJa");
                if (clearanceJson == null || clearanceJson.IsNull())
                {
                    return;
                }
                for (int i = 0; i < clearanceJson.GetLength(); i++)
                {
                    int menuId = clearanceJson.Get(i).Get("mId").GetInt();
                    int indexId = clearanceJson.Get(i).Get("idx").GetInt();
                    AddClearStory(menuId, indexId);
                }
            }
        }
        /// <summary>
        /// 添加已通关章节
        /// </summary>
        public void AddClearStory(int menuId, int indexId)
        {
            // The inner map is created the first time a menu id appears. Adding the same pair
            // again only overwrites the same key.
            if (!mClearStoryMap.ContainsKey(menuId))
            {
                mClearStoryMap[menuId] = new Dictionary<int, int>();
                mClearStoryMap[menuId][indexId] = indexId;
            }
            else
            {
                mClearStoryMap[menuId][indexId] = indexId;
            }
        }
        /// <summary>
        /// 是否章节已通关
        /// </summary>
        public bool IsStoryClear(int menuId, int indexId)
        {
            // Every index of a menu id that was never recorded reports as not cleared.
            if (!mClearStoryMap.ContainsKey(menuId))
            {
                return false;
            }
            Dictionary<int, int> clearIndex = mClearStoryMap[menuId];
            return clearIndex.ContainsKey(indexId);
        }
        public void Clear()
        {
            // Removes only the NetLoadInfo listener that Init added. The UpdateData listener from
            // the constructor remains until a newer manager replaces this one.
            MonitorManager.GetInstance().Remove(this);
            mCurChoseStoryItem = null;
            curChooseIndex = 0;
            actGetHeroStoryInfoSuccess = null;
            actGetSingleStoryInfoSuccess = null;
            mIsJustUpdateData = false;
            mRequestStoryInfo = null;
            if (mHeroStoryInfos != null)
            {
                mHeroStoryInfos.Clear();
                mHeroStoryInfos = null;
            }
            if (heroStoryMap_ != null)
            {
                heroStoryMap_.Clear();
                heroStoryMap_ = null;
            }
            if (heroStoryDetailMap_ != null)
            {
                heroStoryDetailMap_.Clear();
                heroStoryDetailMap_ = null;
            }
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
        }

        /// <summary>
        /// Runs as a coroutine: it loads the chapter table, yields one frame, then loads the detail
        /// table. A later entry with the same id overwrites an earlier one. The lookups below call
        /// ContainsKey on these maps, so they throw before Init or after Clear, when both maps are
        /// null.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);

            heroStoryMap_ = new Dictionary<int, HeroStoryConfig>();
            heroStoryDetailMap_ = new Dictionary<int, HeroStoryDetailConfig>();
            JsonValue heroStoryJson;
            heroStoryJson = BJUtility.LoadJsonConfig(HERO_STORY_CONFIG).Get("root");
            for (int i = 0; i < heroStoryJson.GetLength(); i++)
            {
                HeroStoryConfig config = new HeroStoryConfig(heroStoryJson.Get(i));
                heroStoryMap_[config.GetId()] = config;
            }
            yield return 1;
            JsonValue heroStoryDetailJson;
            heroStoryDetailJson = BJUtility.LoadJsonConfig(HERO_STORY_DETAIL_CONFIG).Get("root");
            for (int i = 0; i < heroStoryDetailJson.GetLength(); i++)
            {
                HeroStoryDetailConfig detail = new HeroStoryDetailConfig(heroStoryDetailJson.Get(i));
                heroStoryDetailMap_[detail.GetId()] = detail;
            }

            // This listener is added only after both tables have loaded.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            yield return 1;
        }

        private void NetLoadInfo(JsonValue profileJson)
        {
            // Setting the list to null makes isAlreadyGetInfo false until the list is fetched
            // again.
            mHeroStoryInfos = null;
        }

        public HeroStoryDetailConfig GetHeroStoryDetailById(int id)
        {
            HeroStoryDetailConfig detail = null;
            if (heroStoryDetailMap_.ContainsKey(id))
            {
                detail = heroStoryDetailMap_[id];
            }
            return detail;
        }

        public HeroStoryConfig GetHeroStoryConfigById(int id)
        {
            HeroStoryConfig config = null;
            if (heroStoryMap_.ContainsKey(id))
            {
                config = heroStoryMap_[id];
            }
            return config;
        }

        public List<HeroStoryInfo> heroStoryInfos
        {
            get
            {
                return mHeroStoryInfos;
            }
        }

        /// <summary>
        /// Lowers the cached count of every info with this menu id by one, with no lower bound.
        /// When no list is cached it does nothing.
        /// </summary>
        public void DecHeroStoryCount(int menuId)
        {
            if (mHeroStoryInfos == null)
            {
                return;
            }
            for (int i = 0; i < mHeroStoryInfos.Count; i++)
            {
                if (mHeroStoryInfos[i].menuId == menuId)
                {
                    mHeroStoryInfos[i].availableCount = mHeroStoryInfos[i].availableCount - 1;
                }
            }
        }

        public int curChoseMenuId
        {
            get
            {
                return mCurChoseMenuId;
            }
            set
            {
                mCurChoseMenuId = value;
            }
        }

        public bool isAlreadyGetInfo
        {
            get
            {
                return mHeroStoryInfos != null;
            }
        }

        /// <summary>
        /// A menuId of 0 means the current item. The cache check looks at the chapter of the
        /// requested menuId, and a current item must always be set.
        /// </summary>
        public void SendGetSingleStoryInfoCommand(int menuId = 0, bool isJustUpdateData = false, bool isMustUpdateData = false)
        {
            HeroStoryInfo storyInfo = curChoseStoryItem.heroStoryInfo;
            if (menuId == 0)
            {
                menuId = storyInfo.menuId;
            }
            else if (menuId != storyInfo.menuId)
            {
                storyInfo = FindHeroStoryInfo(menuId);
            }
            // The flag is stored for the reply handler. When isJustUpdateData is true, neither a
            // cache hit nor a reply fires actGetSingleStoryInfoSuccess.
            mIsJustUpdateData = isJustUpdateData;
            // A cache hit needs a known info that already has its single detail and no forced
            // update. For example, menuId 0 with the current item's isGetSingleStoryInfo true only
            // fires the callback. A menu id not found in the list gives null and always sends.
            if (storyInfo != null && !JudgeGetNewStoryInfo(storyInfo) && !isMustUpdateData)
            {
                if (!isJustUpdateData && actGetSingleStoryInfoSuccess != null)
                {
                    actGetSingleStoryInfoSuccess();
                }
            }
            else
            {
                // The target info is kept for the reply. When it is null, the reply is not stored
                // anywhere, but the success callback still fires.
                mRequestStoryInfo = storyInfo;
                SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_HEROSTORYINFO, GetSingleStoryInfo, GetSingleStoryInfoFail);
                command.AddField("id", menuId);
                SocketManager.GetInstance().Send(command);
            }
        }

        private HeroStoryInfo FindHeroStoryInfo(int menuId)
        {
            if (mHeroStoryInfos != null)
            {
                for (int i = 0; i < mHeroStoryInfos.Count; i++)
                {
                    if (mHeroStoryInfos[i].menuId == menuId)
                    {
                        return mHeroStoryInfos[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True while this info has not yet received its single-chapter detail.
        /// </summary>
        private Boolean JudgeGetNewStoryInfo(HeroStoryInfo heroStoryInfo)
        {
            if (heroStoryInfo.isGetSingleStoryInfo == false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The reply is stored on the chapter that was requested when the command was sent.
        /// </summary>
        private void GetSingleStoryInfo(JsonValue jsonValue)
        {
            if (mRequestStoryInfo != null)
            {
                mRequestStoryInfo.SetData(jsonValue);
            }
            if (!mIsJustUpdateData && actGetSingleStoryInfoSuccess != null)
            {
                actGetSingleStoryInfoSuccess();
            }
        }

        /// <summary>
        /// Both failure handlers show the same weak tip and leave all cached data unchanged.
        /// </summary>
        private void GetSingleStoryInfoFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(HeroStoryLanguage.GetInstance().herostory_tip_get_info_fail);
        }

        public void SendGetHeroStoryInfoCommand()
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_HEROSTORY_GET_INFO, GetHeroStoryInfo, GetHeroStoryInfoFail);
            SocketManager.GetInstance().Send(command);
        }

        private void GetHeroStoryInfo(JsonValue jsonValue)
        {
            JsonValue storyMenuInfo = jsonValue.Get("storyMenuInfo");
            int heroStoryNum = storyMenuInfo.GetLength();
            // Each successful list reply replaces the whole list, which drops any single-chapter
            // details cached on the old entries.
            mHeroStoryInfos = new List<HeroStoryInfo>();
            for (int i = 0; i < heroStoryNum; i++)
            {
                mHeroStoryInfos.Add(new HeroStoryInfo(storyMenuInfo.Get(i)));
            }

            if (actGetHeroStoryInfoSuccess != null)
            {
                actGetHeroStoryInfoSuccess();
            }
        }

        private void GetHeroStoryInfoFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(HeroStoryLanguage.GetInstance().herostory_tip_get_info_fail);
        }
    }
}
