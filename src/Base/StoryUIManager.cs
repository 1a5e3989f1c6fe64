/*
 * Loads the story chapter and story configs into per-chapter lists and merges in the player's
 * unlocked-story and chapter-star data from server events. It then tells the UI which stories and
 * chapters are open, which story comes next, and whether a star reward box can be claimed. Init
 * must run first: it registers event listeners, builds the chapter array, and only then builds the
 * ordinary and difficulty story lists, which are sized by the chapter count, linking each story to
 * the next one of its type. The fetch_player_info event fills the unlock dictionaries, the
 * last-unlocked ids and the star map, and the end_battle_sunccess event adds or upgrades a single
 * story record. Several lookups get the chapter by dividing a story id by the configured story
 * interval and then index the lists with chapterId - 1; Clear undoes the registrations and drops
 * the loaded and server data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    /// <summary> 剧情管理器 </summary>
    public class StoryUIManager : IBaseManager
    {
        /// <summary>
        /// Story type codes as returned by StoryUIConfig.GetStoryType; any type other than 1 is
        /// filed with the difficulty stories by StoryInit.
        /// </summary>
        public const int NORMAL_STORY_TYPE = 1;
        public const int DIFFICULTY_STORY_TYPE = 2;
        /// <summary>
        /// Aliases of the two type codes, so both naming styles compare equal.
        /// </summary>
        public const int STORY_TYPE_NORMAL = NORMAL_STORY_TYPE;
        public const int STORY_TYPE_CHALLENGE = DIFFICULTY_STORY_TYPE;
        /// <summary>
        /// When mIsSmallOrBig holds this value, GetConfig(storyId, false) treats ids as carrying
        /// two extra trailing digits.
        /// </summary>
        public const int NORMAL_STORY_SMALL_TYPE = 3;
        /// <summary>
        /// Threshold that GetIsSmall compares canPlaySmall against; its meaning is not derived
        /// here.
        /// </summary>
        public const int MAX_SMALL_STORY_NUM = 130902;
        public const int MAX_STORY_NUM = 13;

        /// <summary>
        /// start
        /// </summary>
        public const int START_SMALL_STORY_NUM = 2;

        public const int OPEN_FIRST_STORY = 151;
        /// <summary>
        /// Config names passed to DorberioDataManager.LoadConfig; each is expected to deserialize
        /// into a RootEntity whose root is a list.
        /// </summary>
        protected const string STORY_CONFIG_PATH = "GameConfigStory";
        protected const string STORY_CONFIG_SMALL_PATH = "GameConfigStorySmall";
        protected const string STORY_CHAPTER_CONFIG_PATH = "GameConfigStoryChapter";

        /// <summary>
        /// JSON keys read from the fetch_player_info payload (UNLOCK_STORY_INFO, SMALL_STORY_ID)
        /// and from the end_battle_sunccess payload (UNLOCK_STORY).
        /// </summary>
        protected const string UNLOCK_STORY_INFO = "unlockStoryInfo";
        protected const string UNLOCK_STORY = "unlockStory";

        protected const string SMALL_STORY_ID = "smallStoryId";

        /// <summary>
        /// Chapter configs in config order; GetStoryChapterConfig treats index i as chapter i + 1,
        /// so the config must list chapters 1..N in order.
        /// </summary>
        protected StoryUIChapterConfig[] mAllStoryChapterData;
        /// <summary>
        /// One list per chapter, indexed by chapterId - 1 and kept in config order; a slot stays
        /// null when the chapter has no stories of that type.
        /// </summary>
        protected List<StoryUIConfig>[] mStoryOrdinaryData;
        protected List<StoryUIConfig>[] mStoryDifficultyData;



        /// <summary>
        /// Server records of unlocked stories, keyed first by chapter id and then by story id;
        /// SafeAddStoryInfo keeps one record per story id.
        /// </summary>
        protected Dictionary<int, Dictionary<int, StoryUIInfo>> mUnlockStoryOrdinaryInfo =
            new Dictionary<int, Dictionary<int, StoryUIInfo>>();

        protected Dictionary<int, Dictionary<int, StoryUIInfo>> mUnlockStoryDifficultyInfo =
            new Dictionary<int, Dictionary<int, StoryUIInfo>>();

        /// <summary>
        /// Star progress per chapter and type, keyed by GetChapterTypeKey; for example, chapter 3
        /// difficulty is stored under key 32.
        /// </summary>
        protected Dictionary<int, StoryStarsInfo> mStarsInfoMap = new Dictionary<int, StoryStarsInfo>();

        /// <summary>
        /// Highest unlocked story id of each type; -1 means nothing of that type is unlocked, and
        /// several methods branch on that value.
        /// </summary>
        protected int mLastNormalStoryId = -1;

        protected int mLastDiffcultyStoryId = -1;

        /// <summary>
        /// Number of distinct unlocked stories per type; when a count equals the matching config
        /// count, HasUnlockStory treats every story of that type as unlocked.
        /// </summary>
        protected int mUnlockOrdinaryStoryCount;
        protected int mUnlockDifficultStoryCount;

        /// <summary>
        /// Flat list of story ids from the server unlock list and from AddUnlockStoryId, checked by
        /// IsUnlockStory.
        /// </summary>
        protected List<int> unlockId = new List<int>();
        protected int mChapterCount;
        protected int mNormalStoryCount;
        protected int mNormalSmallStoryCount;
        protected int mDifficultyStoryCount;

        /// <summary>
        /// Most recently constructed manager; GetInstance returns it and CheckStarBox reads chapter
        /// configs through it.
        /// </summary>
        protected static StoryUIManager sInstance;

        public SystemDelegate.VoidDelegate closeCallBack;

        private bool isCanGetStarBox;
        private LSharpBehavior behavior_;
        private int mSmallStoryId;
        private List<int> Fetch;
        private bool isAutoclse;
        private KnapsackItem needItem;
        private List<int> mStoryChapterUnlock = new List<int>();

        /// <summary>
        /// Constructing a new manager calls Destroy on the previous instance and replaces it, so
        /// only the latest manager answers GetInstance.
        /// </summary>
        public StoryUIManager(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            if (sInstance != null)
            {
                sInstance.Destroy();
            }
            sInstance = this;
        }

        private void Destroy()
        {
        }

        public static StoryUIManager GetInstance()
        {
            return sInstance;
        }

        /// <summary>
        /// Coroutine setup: listeners go in first so server events arriving later are handled, and
        /// chapters load before stories because StoryInit sizes its arrays from mChapterCount.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info",
                GetUnlockStoryInfo);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("end_battle_sunccess",
                AddUnlockStoryInfo);

            //检查收奖箱
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", CheckStarBox);
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", CheckDifficultyStarBox);
            // If this yields no chapters, mChapterCount stays 0 and StoryInit creates empty
            // arrays; any story config would then fail on the chapter index.
            StoryChapterInit();
            yield return 1;
            StoryInit();
            yield return 1;
        }

        /// <summary>
        /// Resets the state that Init and the server data fill, including the star info map and
        /// the unlocked-id list.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            mLastNormalStoryId = -1;
            mLastDiffcultyStoryId = -1;
            mChapterCount = 0;
            mNormalStoryCount = 0;
            mNormalSmallStoryCount = 0;
            mDifficultyStoryCount = 0;
           

            mUnlockOrdinaryStoryCount = 0;
            mUnlockDifficultStoryCount = 0;

            mAllStoryChapterData = null;
            mStoryOrdinaryData = null;
            mStoryDifficultyData = null;

            mUnlockStoryOrdinaryInfo.Clear();
            mUnlockStoryDifficultyInfo.Clear();
            mStarsInfoMap.Clear();
            unlockId.Clear();

            // The removed handlers and event names must match those added in Init exactly, or the
            // old listeners would keep firing after Clear.
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info",
                GetUnlockStoryInfo);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("end_battle_sunccess",
                AddUnlockStoryInfo);

            //检查收奖箱
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", CheckStarBox);
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", CheckDifficultyStarBox);
        }

        public void SetAutoClosePanel(bool v)
        {
            isAutoclse = v;
        }

        public bool GetIsAutoClose()
        {
            return isAutoclse;
        }

        public void SetNeenKnapsackItem(KnapsackItem item)
        {
            needItem = item;
        }

        public KnapsackItem GetNeenKnapsackItem()
        {
            return needItem;
        }

        /// <summary>
        /// Copies the loaded chapter list into an array and calls Init on each chapter; a null root
        /// list leaves the count at 0 and the array null.
        /// </summary>
        public void StoryChapterInit()
        {
            RootEntity<List<StoryUIChapterConfig>> root =
                DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<StoryUIChapterConfig>>>(
                    STORY_CHAPTER_CONFIG_PATH);
            List<StoryUIChapterConfig> ChapterConfigList = root.root;
            if (ChapterConfigList != null)
            {
                mChapterCount = ChapterConfigList.Count;
                mAllStoryChapterData = ChapterConfigList.ToArray();
                for (int i = 0; i < mChapterCount; ++i)
                {
                    StoryUIChapterConfig chapter = mAllStoryChapterData[i];
                    chapter.Init();
                }
            }
        }

        /// <summary>
        /// Maps chapter id to array slot chapterId - 1; an id above the chapter count, or no loaded
        /// data, returns null.
        /// </summary>
        public StoryUIChapterConfig GetStoryChapterConfig(int chapterId)
        {
            if (mAllStoryChapterData == null || chapterId > mChapterCount)
            {
                return null;
            }

            return mAllStoryChapterData[chapterId - 1];
        }

        public int GetStoryChapterDataCount()
        {
            return mChapterCount;
        }


        /// <summary>
        /// Builds the per-chapter story lists for both types in a single pass over the story
        /// config, so each list keeps config order.
        /// </summary>
        public void StoryInit()
        {
            // Both arrays get one slot per chapter; a story whose chapter id is outside
            // 1..mChapterCount throws IndexOutOfRangeException here.
            mStoryOrdinaryData = new List<StoryUIConfig>[mChapterCount];
            mStoryDifficultyData = new List<StoryUIConfig>[mChapterCount];

            StoryUIConfig lastOrdinaryConfig = null;
            StoryUIConfig lastDifficultyConfig = null;


            RootEntity<List<StoryUIConfig>> root =
                DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<StoryUIConfig>>>(STORY_CONFIG_PATH);
            List<StoryUIConfig> storyrConfigList = root.root;
            if (storyrConfigList != null)
            {
                for (int i = 0; i < storyrConfigList.Count; ++i)
                {
                    StoryUIConfig storyData = storyrConfigList[i];
                    storyData.Init();

                    // Type 1 goes to the ordinary lists and any other type goes to the difficulty
                    // lists, each with its own running count.
                    if (storyData.GetStoryType() == NORMAL_STORY_TYPE)
                    {
                        List<StoryUIConfig> list = mStoryOrdinaryData[storyData.GetChapterId() - 1];
                        if (list == null)
                        {
                            list = new List<StoryUIConfig>();
                            mStoryOrdinaryData[storyData.GetChapterId() - 1] = list;
                        }

                        list.Add(storyData);
                        mNormalStoryCount += 1;
                        // Next-story links follow config order across chapter boundaries, kept
                        // separately per type; for example, the last ordinary story of chapter 1
                        // links to the first ordinary story of chapter 2 if that comes next in the
                        // config.
                        if (lastOrdinaryConfig != null)
                        {
                            lastOrdinaryConfig.SetNextStory(storyData);
                        }

                        lastOrdinaryConfig = storyData;
                    }
                    else
                    {
                        List<StoryUIConfig> list = mStoryDifficultyData[storyData.GetChapterId() - 1];
                        if (list == null)
                        {
                            list = new List<StoryUIConfig>();
                            mStoryDifficultyData[storyData.GetChapterId() - 1] = list;
                        }

                        list.Add(storyData);
                        mDifficultyStoryCount += 1;
                        if (lastDifficultyConfig != null)
                        {
                            lastDifficultyConfig.SetNextStory(storyData);
                        }

                        lastDifficultyConfig = storyData;
                    }

                    // Each story id string becomes a navigation path opening that story's panel
                    // through GotoStory.
                    NavigationDataManager.instance.RegisterPathHandler(storyData.GetStoryId().ToString(),
                        GotoStory);
                }
            }
        }

        /// <summary>
        /// Returns null for a chapter id outside 1..mChapterCount, and also for a valid chapter
        /// that has no stories of the requested type.
        /// </summary>
        public List<StoryUIConfig> GetSameChapterStorys(int chapterId, int type)
        {
            if (chapterId > mChapterCount || chapterId <= 0)
            {
                return null;
            }

            if (type == NORMAL_STORY_TYPE)
            {
                return mStoryOrdinaryData[chapterId - 1];
            }
            else
            {
                return mStoryDifficultyData[chapterId - 1];
            }
        }

        /// <summary>
        /// Mode flag set from outside; only the value NORMAL_STORY_SMALL_TYPE changes how GetConfig
        /// reads a story id.
        /// </summary>
        private int mIsSmallOrBig = 1;

        public void SetIsSmallOrBig(int isSmall)
        {
            mIsSmallOrBig = isSmall;
        }

        public int GetIsSmallOrBig()
        {
            return mIsSmallOrBig;
        }

        /// <summary>
        /// Resolves a story by id alone: it strips the two small-story digits when asked, derives
        /// the chapter, then searches ordinary and then difficulty stories.
        /// </summary>
        public StoryUIConfig GetConfig(int storyId, bool ignoreSmall = true)
        {
            if (mIsSmallOrBig == NORMAL_STORY_SMALL_TYPE && ignoreSmall == false)
            {
                // For example, 30512 becomes 305 through integer division.
                storyId /= 100;
            }

            // With an interval of 100, story 305 gives chapter 3; ids below the interval give
            // chapter 0, which GetSameChapterStorys rejects, so the result is null.
            int chapterId = storyId / GlobalConfig.GetInstance().GetStoryInterval();
            return GetConfig(chapterId, storyId);
        }


        /// <summary>
        /// Searches the ordinary list first and switches to the difficulty list of the same chapter
        /// only when no ordinary story matches; otherwise the ordinary search is simply repeated.
        /// </summary>
        public StoryUIConfig GetConfig(int chapterId, int storyId)
        {
            List<StoryUIConfig> sameChapterStorys = GetSameChapterStorys(chapterId, NORMAL_STORY_TYPE);
            StoryUIConfig result = GetConfig(sameChapterStorys, storyId);
            if (result == null)
            {
                sameChapterStorys = GetSameChapterStorys(chapterId, DIFFICULTY_STORY_TYPE);
            }

            return GetConfig(sameChapterStorys, storyId);
        }

        public StoryUIConfig GetConfig(int chapterId, int storyId, int type)
        {
            List<StoryUIConfig> sameChapterStorys = null;
            if (type == NORMAL_STORY_TYPE)
            {
                sameChapterStorys = GetSameChapterStorys(chapterId, NORMAL_STORY_TYPE);
            }
            else
            {
                sameChapterStorys = GetSameChapterStorys(chapterId, DIFFICULTY_STORY_TYPE);
            }

            return GetConfig(sameChapterStorys, storyId);
        }

        /// <summary>
        /// Linear search by story id; a null or empty list returns null.
        /// </summary>
        protected StoryUIConfig GetConfig(List<StoryUIConfig> sameChapterStorys, int storyId)
        {
            if (sameChapterStorys != null && sameChapterStorys.Count > 0)
            {
                foreach (StoryUIConfig storyData in sameChapterStorys)
                {
                    if (storyId == storyData.GetStoryId())
                    {
                        return storyData;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Set from the SMALL_STORY_ID field of the player info; GetIsSmall compares canPlaySmall
        /// against it.
        /// </summary>
        public void SetUnLockSmallStoryId(int type)
        {
            mSmallStoryId = type;
        }

        public int GetUnLockSmallStoryId()
        {
            return mSmallStoryId;
        }
        public int GetUnLockBigStoryId()
        {
            return canPlayBig;
        }
        public int GetOpenSmallStoryId()
        {
            return canPlaySmall;
        }

        private bool mIsSmallStoty = false;
        private bool mIsLastSmall = false;

        public void SetIsLastSmall(bool setLast)
        {
            mIsLastSmall = setLast;
        }
        public bool GetIsLastSmall()
        {
            return mIsLastSmall;
        }
        /// <summary>
        /// Decides whether a small story should play before the next ordinary story; every
        /// combination of values ends in one of the branches, so the flag is always reassigned.
        /// </summary>
        public bool GetIsSmall()
        {
            // With canPlayBig at 201 or below, no small story is reported.
            if (canPlayBig <= 201)
            {
                mIsSmallStoty = false;
            }
            else if (canPlaySmall / 100 == canPlayBig)
            {
                mIsSmallStoty = false;
            }
            else if (canPlaySmall / 100 > canPlayBig)
            {
                mIsSmallStoty = false;
            }
            else if (canPlaySmall < MAX_SMALL_STORY_NUM && canPlaySmall / 100 < canPlayBig && canPlayBig > 201)
            {
                mIsSmallStoty = true;
            }
            else if (canPlaySmall == mSmallStoryId &&canPlaySmall >= MAX_SMALL_STORY_NUM && canPlaySmall/100 < canPlayBig && canPlayBig > 201)
            {
                mIsSmallStoty = false;
            }
            else if (canPlaySmall != mSmallStoryId &&canPlaySmall >= MAX_SMALL_STORY_NUM && canPlaySmall/100 < canPlayBig && canPlayBig > 201)
            {
                mIsSmallStoty = true;
            }

            return mIsSmallStoty;
        }
        /// <summary>
        /// Next playable ids used by GetIsSmall and exposed by GetUnLockBigStoryId and
        /// GetOpenSmallStoryId.
        /// </summary>
        private int canPlaySmall = 0;
        private int canPlayBig = 0;
        /// <summary>
        /// Sets canPlayBig to the first ordinary story, in chapter and config order, whose id is
        /// above mLastNormalStoryId; if none is higher, it ends on the very last ordinary story.
        /// StoryInit must have run first.
        /// </summary>
        public void SetCanPlayData()
        {
            bool isset = false;
            bool isset2 = false;

            for (int i = 0; i < mStoryOrdinaryData.Length; i++)
            {
                if (mStoryOrdinaryData[i] != null)
                {
                    for (int j = 0; j < mStoryOrdinaryData[i].Count; j++)
                    {
                        // canPlayBig is overwritten for every story until the first one past the
                        // last unlocked id is seen; for example, with last id 304 and chapter 3
                        // holding 301..310, it stops at 305.
                        if (!isset2)
                        {
                            canPlayBig = mStoryOrdinaryData[i][j].GetStoryId();
                        }
                        if (mLastNormalStoryId < mStoryOrdinaryData[i][j].GetStoryId() && !isset2)
                        {
                            isset2 = true;
                        }
                    }
                }
                // Once a later story is found, the remaining chapters are skipped.
                if (isset2)
                {
                    break;
                }
            }
        }

        public int GetLastUnlockStoryId(int type)
        {
            return type == NORMAL_STORY_TYPE ? mLastNormalStoryId : mLastDiffcultyStoryId;
        }

        /// <summary>
        /// Returns the story the player may play next for the given type, or null when none can be
        /// determined.
        /// </summary>
        public StoryUIConfig GetLastOpenStoryConfig(int type)
        {
            int lastStoryId;
            List<StoryUIConfig>[] list = null;
            if (type == NORMAL_STORY_TYPE)
            {
                lastStoryId = mLastNormalStoryId;
                list = mStoryOrdinaryData;
            }
            else
            {
                lastStoryId = mLastDiffcultyStoryId;
                list = mStoryDifficultyData;
            }

            // With nothing unlocked, the first story of chapter 1 is open; for difficulty this
            // also requires all of chapter 1's ordinary stories to be complete.
            if (lastStoryId == -1)
            {
                if (type == DIFFICULTY_STORY_TYPE && !HasUnlockChapter(1, NORMAL_STORY_TYPE, true))
                {
                    return null;
                }

                return list[0][0];
            }

            // The chapter is derived from the last unlocked id, which must then fall inside the
            // loaded chapter range or the method returns null.
            int chapterId = lastStoryId / GlobalConfig.GetInstance().GetStoryInterval();
            if (chapterId >= 1 && chapterId <= mChapterCount)
            {
                List<StoryUIConfig> sameChapterStorys = list[chapterId - 1];
                // When the last unlocked story is the chapter's final one, the answer moves to the
                // first story of the next chapter; in the final chapter the last story itself is
                // returned.
                if (sameChapterStorys[sameChapterStorys.Count - 1].GetStoryId() == lastStoryId)
                {
                    if (chapterId == mChapterCount)
                    {
                        return sameChapterStorys[sameChapterStorys.Count - 1];
                    }

                    //如果是普通类型
                    if (type == NORMAL_STORY_TYPE)
                    {
                        return list[chapterId][0];
                    }


                    // A difficulty run advances to the next chapter only after every ordinary
                    // story of the current chapter is unlocked; otherwise it stays on the current
                    // chapter's final difficulty story.
                    if (!HasUnlockChapter(chapterId, NORMAL_STORY_TYPE, true))
                    {
                        return sameChapterStorys[sameChapterStorys.Count - 1];
                    }
                    else
                    {
                        return list[chapterId][0];
                    }
                }
                else
                {
                    // Inside a chapter, the first story with a higher id follows the last unlocked
                    // one; for example, after 304 the method returns 305.
                    for (int i = 0; i < sameChapterStorys.Count; ++i)
                    {
                        if (sameChapterStorys[i].GetStoryId() > lastStoryId)
                        {
                            return sameChapterStorys[i];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string when every story of the type is unlocked, or when no next story
        /// can be found; otherwise it returns the next open story's name.
        /// </summary>
        public string GetFirstLockStoryName(int type)
        {
            if (type == NORMAL_STORY_TYPE)
            {
                if (mNormalStoryCount == mUnlockOrdinaryStoryCount)
                {
                    return string.Empty;
                }
            }
            else
            {
                if (mDifficultyStoryCount == mUnlockDifficultStoryCount)
                {
                    return string.Empty;
                }
            }

            StoryUIConfig config = GetLastOpenStoryConfig(type);
            if (config != null)
            {
                return config.GetName();
            }

            return string.Empty;
        }

        public string GetLastStoryName(int chapterId, int type)
        {
            List<StoryUIConfig> sameChapterStorys = GetSameChapterStorys(chapterId, type);
            if (sameChapterStorys != null && sameChapterStorys.Count > 0)
            {
                return sameChapterStorys[sameChapterStorys.Count - 1].GetName();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the chapter the story screen should show; with nothing unlocked this is chapter
        /// 1.
        /// </summary>
        public int GetLastShowChapterId(bool isNormal = true)
        {
            int lastStoryId;
            List<StoryUIConfig>[] list;
            if (isNormal)
            {
                lastStoryId = mLastNormalStoryId;
                list = mStoryOrdinaryData;
            }
            else
            {
                lastStoryId = mLastDiffcultyStoryId;
                list = mStoryDifficultyData;
            }

            if (lastStoryId == -1)
            {
                return 1;
            }
            
            int chapterId = lastStoryId / GlobalConfig.GetInstance().GetStoryInterval();
            // Outside the final chapter, the result moves up by one when the last unlocked id is
            // that chapter's final story; for example, last 310 in chapter 3 ending at 310 gives
            // 4. The final chapter is never advanced.
            if (chapterId < mChapterCount)
            {
                int sameChapterStorysCount = list[chapterId - 1].Count;
                chapterId = list[chapterId - 1][sameChapterStorysCount - 1].GetStoryId() > lastStoryId
                    ? chapterId
                    : chapterId + 1;
            }

            return chapterId;
        }

        /// <summary>
        /// Follows the link set in StoryInit; returns null when the id is unknown or the story is
        /// the last of its type.
        /// </summary>
        public StoryUIConfig GetNextStory(int storyId)
        {
            StoryUIConfig currentConfig = GetConfig(storyId);
            if (currentConfig != null)
            {
                currentConfig = currentConfig.GetNextStory();
            }

            return currentConfig;
        }

        public StoryUIInfo GetStoryInfo(int chapterId, int storyId, int type)
        {
            Dictionary<int, StoryUIInfo> list = GetStoryInfoes(chapterId, type);
            if (list == null)
            {
                return null;
            }

            if (list.ContainsKey(storyId))
            {
                return list[storyId];
            }

            return null;
        }

        /// <summary>
        /// Derives the chapter and type from the id itself: chapter = id / 100, and a
        /// last-two-digit part above 50 means difficulty; for example, 352 maps to chapter 3
        /// difficulty and 305 to chapter 3 normal.
        /// </summary>
        public StoryUIInfo GetStoryInfo(int storyId)
        {
            int chapterId = storyId / 100;
            int type;
            if (storyId % 100 > 50)
            {
                type = DIFFICULTY_STORY_TYPE;
            }
            else
            {
                type = NORMAL_STORY_TYPE;
            }

            Dictionary<int, StoryUIInfo> list = GetStoryInfoes(chapterId, type);
            if (list == null)
            {
                return null;
            }

            if (list.ContainsKey(storyId))
            {
                return list[storyId];
            }

            return null;
        }

        /// <summary>
        /// Returns null when no story of that chapter and type has been unlocked yet.
        /// </summary>
        public Dictionary<int, StoryUIInfo> GetStoryInfoes(int chapterId, int type)
        {
            Dictionary<int, Dictionary<int, StoryUIInfo>> list = type == NORMAL_STORY_TYPE
                ? mUnlockStoryOrdinaryInfo
                : mUnlockStoryDifficultyInfo;
            if (list.ContainsKey(chapterId))
            {
                return list[chapterId];
            }

            return null;
        }

        public int GetStoryConfigCount(int type)
        {
            return type == NORMAL_STORY_TYPE ? mNormalStoryCount : mDifficultyStoryCount;
        }

        /// <summary>
        /// Handler for fetch_player_info: it merges the unlocked stories and the chapter star data,
        /// then recomputes canPlayBig from the new last-unlocked id.
        /// </summary>
        public void GetUnlockStoryInfo(JsonValue jsonData)
        {
            if (jsonData.Get(UNLOCK_STORY_INFO).IsNull() == false)
            {
                JsonValue list = jsonData.Get(UNLOCK_STORY_INFO);
                // The small story id is read only when the unlock list is present.
                SetUnLockSmallStoryId(jsonData.Get(SMALL_STORY_ID).GetInt());
                for (int i = 0; i < list.GetLength(); ++i)
                {
                    StoryUIInfo data = new StoryUIInfo();
                    data.Init(list.Get(i));
                    // replace is false, so a story seen again overwrites its fields through
                    // Refresh and is not counted twice.
                    AddStoryInfo(data, false);
                    unlockId.Add(data.GetStoryId());
                }
            }

            if (jsonData.Get("storyChapterInfoJa").IsNull() == false)
            {
                JsonValue list = jsonData.Get("storyChapterInfoJa");
                for (int i = 0; i < list.GetLength(); ++i)
                {
                    JsonValue storyInfoJson = list.Get(i);
                    int chapterId = storyInfoJson.Get("chapterId").GetInt();

                    // Each chapter entry carries two star blocks: index 0 is stored as type 1 and
                    // index 1 as type 2, each replacing any earlier entry under the same key.
                    JsonValue starTypeDataJsons = storyInfoJson.Get("data");
                    JsonValue starTypeGeneralJson = starTypeDataJsons.Get(0);
                    StoryStarsInfo starsInfo = new StoryStarsInfo(chapterId, starTypeGeneralJson, 1);
                    mStarsInfoMap[GetChapterTypeKey(chapterId, 1)] = starsInfo;

                    JsonValue starDifficultyJson = starTypeDataJsons.Get(1);
                    starsInfo = new StoryStarsInfo(chapterId, starDifficultyJson, 2);
                    mStarsInfoMap[GetChapterTypeKey(chapterId, 2)] = starsInfo;

                    RefreshFetchedStarBox(starDifficultyJson.Get("rsn"));
                }
            }

            // Runs even when the payload has neither block, so canPlayBig reflects whatever state
            // is already held.
            SetCanPlayData();
        }

        public void RefreshFetchedStarBox(JsonValue json)
        {
            for (int i = 0; i < json.GetLength(); i++)
            {
            }
        }



        /// <summary>
        /// Packs chapter and type into one key; chapter 3 with type 2 gives 32. Keys stay distinct
        /// only while type is a single digit.
        /// </summary>
        private int GetChapterTypeKey(int chapterId, int type)
        {
            return chapterId * 10 + type;
        }

        /// <summary>
        /// Checks only the flat unlockId list, not the per-chapter dictionaries.
        /// </summary>
        public bool IsUnlockStory(int storyId)
        {
            if (unlockId.Contains(storyId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void AddUnlockStoryId(int storyId)
        {
            unlockId.Add(storyId);
        }

        private bool isBaseTrue = true;

        /// <summary>
        /// Broadcasts true for each star entry whose box can be opened, or false once when none
        /// can; isNormalTipTrue records whether any can. Every chapter id in the star map must
        /// exist in the chapter config.
        /// </summary>
        public void CheckStarBox()
        {
            isBaseTrue = true;
            isNormalTipTrue = false;
            foreach (StoryStarsInfo st in mStarsInfoMap.Values)
            {

                // Reward tiers come from the chapter config for the entry's star type, and
                // StoryStarsInfo.IsOpenBox judges them against the entry's own stars.
                JsonValue rewardJson =
                    GetInstance().GetStoryChapterConfig(st.GetChapterId()).GetStarRewardJson(st.GetStarType());
                if (st.IsOpenBox(rewardJson))
                {
                    BaoadCanStarBox(true);
                    isBaseTrue = false;
                    isNormalTipTrue = true;
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("story_eidolon_notif",
                         1,
                         true);
                }
            }

            // The false broadcast is sent only when no entry matched, so a single claimable box
            // keeps the notice on.
            if (isBaseTrue)
            {
                BaoadCanStarBox(false);
            }
        }

        /// <summary>
        /// 是否显示难度宝箱
        /// </summary>
        public void CheckDifficultyStarBox()
        {
            foreach (StoryStarsInfo st in mStarsInfoMap.Values)
            {

                JsonValue rewardJson =
                    GetInstance().GetStoryChapterConfig(st.GetChapterId()).GetStarRewardJson(st.GetStarType());
                if (IsOpenDifficulityBox(rewardJson))
                {

                }
            }
        }

        /// <summary>
        /// A tier counts as open when the difficulty stars summed across all chapters reach its num
        /// value and no difficulty entry reports that tier as fetched; for example, 12 stars open a
        /// tier needing 10 if 10 is not yet fetched.
        /// </summary>
        public bool IsOpenDifficulityBox(JsonValue rewardJson)
        {
            for (int i = 0; i < rewardJson.GetLength(); i++)
            {
                int needStars = rewardJson.Get(i).Get("num").GetInt();
                if (GetStoryDifficulityStarsCountByManager() >= needStars
                    && !GetStoryDifficulityIsFetched(needStars))
                {
                    return true;
                }
            }
            return false;
        }

        public bool isNormalTipTrue = false;
        public void BaoadCanStarBox(bool val)
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui",
                       10001,
                       val);
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("story_eidolon_notif",
                  1,
                  val);
        }

        public StoryStarsInfo GetStoryStarsInfo(int chapterId, int storyType)
        {
            int key = GetChapterTypeKey(chapterId, storyType);
            if (mStarsInfoMap.ContainsKey(key))
            {
                return mStarsInfoMap[key];
            }

            return null;
        }

        /// <summary>
        /// Sums the star counts of every type 2 entry across all chapters; the arguments do not
        /// narrow the sum.
        /// </summary>
        public int GetStoryDifficulityStarsCount(int chapterId, int storyType)
        {
            int count = 0;
            foreach (StoryStarsInfo p in mStarsInfoMap.Values)
            {
                if (p.GetStarType() == 2)
                {
                    count += p.GetStarCount();
                }
            }


            return count;
        }

        public int GetStoryDifficulityStarsCountByManager()
        {
            int count = 0;
            foreach (StoryStarsInfo p in mStarsInfoMap.Values)
            {
                if (p.GetStarType() == 2)
                {
                    count += p.GetStarCount();
                }
            }


            return count;
        }

        /// <summary>
        /// Returns true as soon as any difficulty entry reports the tier with this star number as
        /// fetched.
        /// </summary>
        public bool GetStoryDifficulityIsFetched(int canGetStarNum)
        {
            bool isFetched = false;
            foreach (StoryStarsInfo p in mStarsInfoMap.Values)
            {
                if (p.GetStarType() == 2)
                {
                    isFetched = p.IsFetchedStarBoxByNum(canGetStarNum);
                    if (isFetched)
                    {
                        return isFetched;
                    }
                }
            }

            return isFetched;
        }

        /// <summary>
        /// Returns true if any chapter has an openable box of the given type; each chapter must
        /// have a star entry of that type, since a missing one returns null before IsOpenBox.
        /// </summary>
        public bool CheckStarBoxByType(int type)
        {
            for (int i = 0; i < mAllStoryChapterData.Length; ++i)
            {
                JsonValue rewardJson = mAllStoryChapterData[i].GetStarRewardJson(type);
                if (GetStoryStarsInfo(mAllStoryChapterData[i].GetChapterId(), type).IsOpenBox(rewardJson))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handler for end_battle_sunccess: a result carrying a story record is merged with replace
        /// set, so a repeated win can raise its stars.
        /// </summary>
        public void AddUnlockStoryInfo(JsonValue jsonData)
        {
            JsonValue storyInfo = jsonData.Get(UNLOCK_STORY);
            if (storyInfo != null && storyInfo.IsNull() == false)
            {
                StoryUIInfo data = new StoryUIInfo();
                data.Init(storyInfo);
                AddStoryInfo(data, true);
            }
        }

        /// <summary>
        /// The config lookup fixes the story's type; the last-unlocked id of that type is raised to
        /// this id when it is at least as high. An id with no config is only logged.
        /// </summary>
        public void AddStoryInfo(StoryUIInfo storyInfo, bool replace = false)
        {
            int chapterId = storyInfo.GetChapterId();
            StoryUIConfig storyData = GetConfig(chapterId, storyInfo.GetStoryId());
            if (storyData != null)
            {
                int storyType = storyData.GetStoryType();
                SafeAddStoryInfo(storyInfo, storyType, replace);
                if (storyType == NORMAL_STORY_TYPE)
                {
                    if (storyInfo.GetStoryId() >= mLastNormalStoryId)
                    {
                        mLastNormalStoryId = storyInfo.GetStoryId();
                    }
                }
                else
                {
                    if (storyInfo.GetStoryId() >= mLastDiffcultyStoryId)
                    {
                        mLastDiffcultyStoryId = storyInfo.GetStoryId();
                    }
                }
            }
            else
            {
                BJDebug.LogCG("add storyInfo error");
            }
        }




        /// <summary>
        /// Navigation handler: the path is the story id string registered in StoryInit, so
        /// int.Parse receives digits. The panel gets the config and the server record, which is
        /// null for a story not yet unlocked.
        /// </summary>
        private void GotoStory(string path)
        {
            int storyId = int.Parse(path);
            StoryUIInfo info = GetStoryInfo(storyId);
            StoryUIConfig config = GetConfig(storyId);
            if (config != null)
            {
                StoryUIInfoController panel = StoryUIInfoController.Crate(null);
                panel.SetActive(true);
                panel.Init(1, config, info);
            }
        }


        /// <summary>
        /// Returns 0 when the chapter has no config, so level checks against it always pass.
        /// </summary>
        public int GetChapterLimitLevel(int chapterId)
        {
            StoryUIChapterConfig conf = GetStoryChapterConfig(chapterId);
            if (conf == null)
            {
                return 0;
            }

            return conf.GetLevelLimit();
        }

        /// <summary>
        /// 防止添加添加重复的 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="type"></param>
        protected void SafeAddStoryInfo(StoryUIInfo info, int type, bool replace)
        {
            // countFlag stays true only when a new story id is stored, so the unlock count grows
            // once per distinct story.
            bool countFlag = true;
            int chapterId = info.GetChapterId();
            int storyId = info.GetStoryId();
            Dictionary<int, Dictionary<int, StoryUIInfo>> list = type == NORMAL_STORY_TYPE
                ? mUnlockStoryOrdinaryInfo
                : mUnlockStoryDifficultyInfo;
            StoryUIInfo result = null;
            if (!list.ContainsKey(chapterId))
            {
                list[chapterId] = new Dictionary<int, StoryUIInfo>();
            }

            // On a replay, an existing record gains an available count; its fields are refreshed
            // only when the new star number is higher, and the method then returns.
            if (replace)
            {
                if (list[chapterId].ContainsKey(storyId))
                {
                    result = list[chapterId][storyId];
                    result.AddAvailableCount();
                    countFlag = false;
                    if (result.GetStoryStarNum() < info.GetStoryStarNum())
                    {
                        result.Refresh(info);
                        return;
                    }
                }
                else
                {
                    // If no record exists yet, the replay is stored like a first unlock.
                    replace = false;
                }
            }
            // Reached on the non-replace path, or on a replay whose stars are not higher; in the
            // latter case replace is still true, so nothing here runs.
            if (!replace)
            {
                if (list[chapterId].ContainsKey(storyId))
                {
                    countFlag = false;
                    result = list[chapterId][storyId];
                    result.Refresh(info);
                }
                else
                {
                    list[chapterId][storyId] = info;
                }
            }


            if (type == NORMAL_STORY_TYPE)
            {
                if (countFlag)
                {
                    mUnlockOrdinaryStoryCount += 1;
                }
            }
            else
            {
                if (countFlag)
                {
                    mUnlockDifficultStoryCount += 1;
                }
            }
        }

        /// <summary>
        /// Tells whether a chapter of the given type is reached; with complete set, it tells
        /// whether all of that chapter's stories are unlocked. Chapter ids below 1 count as
        /// unlocked.
        /// </summary>
        public bool HasUnlockChapter(int chapterId, int type, bool complete = false)
        {
            if (chapterId < 1)
            {
                return true;
            }

            bool result = false;
            // The last unlocked id of the requested type decides the final comparison; with none
            // unlocked, the result is false.
            int unlockStoryId = type == NORMAL_STORY_TYPE ? mLastNormalStoryId : mLastDiffcultyStoryId;
            if (unlockStoryId == -1)
            {
                return false;
            }


            // The shown chapter always comes from ordinary progress; an earlier chapter counts as
            // unlocked for ordinary stories only, and a later chapter is locked for both types.
            int showCahpterId = GetLastShowChapterId();
            if (showCahpterId > chapterId)
            {
                if (type != DIFFICULTY_STORY_TYPE)
                {
                    return true;
                }
            }
            else if (showCahpterId < chapterId)
            {
                return false;
            }

            List<StoryUIConfig> sameChapterStorys = GetSameChapterStorys(chapterId, type);

            if (sameChapterStorys != null && sameChapterStorys.Count > 0)
            {
                // Compares the chapter's first story, or its last when complete is set, with the
                // last unlocked id; for example, chapter 3 with 301..310 and last 305 is reached
                // but not complete.
                int storyIndex = complete ? (sameChapterStorys.Count - 1) : 0;
                result = sameChapterStorys[storyIndex].GetStoryId() <= unlockStoryId;
                // A story at this index with id 110 makes the method return true regardless of
                // progress.
                if (sameChapterStorys[storyIndex].GetStoryId() == 110)
                {
                    return true;
                }
            }

            return result;
        }


        /// <summary>
        /// Same chapter gates as HasUnlockChapter, but the chapter comes from storyId / 100 and the
        /// final test is storyId &lt;= last unlocked id of the type.
        /// </summary>
        public bool GuideUnlockChapter(int storyId, int type, bool complete = false)
        {
            int chapterId = storyId / 100;

            if (chapterId < 1)
            {
                return true;
            }

            bool result = false;
            int unlockStoryId = type == NORMAL_STORY_TYPE ? mLastNormalStoryId : mLastDiffcultyStoryId;
            if (unlockStoryId == -1)
            {
                return false;
            }


            int showCahpterId = GetLastShowChapterId();
            if (showCahpterId > chapterId)
            {
                if (type != DIFFICULTY_STORY_TYPE)
                {
                    return true;
                }
            }
            else if (showCahpterId < chapterId)
            {
                return false;
            }

            List<StoryUIConfig> sameChapterStorys = GetSameChapterStorys(chapterId, type);
            if (sameChapterStorys != null && sameChapterStorys.Count > 0)
            {
                result = storyId <= unlockStoryId;
            }

            return result;
        }

        /// <summary>
        /// A story can be entered when it exists, the hero meets the chapter's level limit, and its
        /// id is not above the next open story of its type.
        /// </summary>
        public bool CanGotoStory(int storyId)
        {
            bool result = false;
            int chapterId = storyId / GlobalConfig.GetInstance().GetStoryInterval();
            StoryUIConfig s = GetConfig(chapterId, storyId);
            if (s != null)
            {
                int limitLevel = GetChapterLimitLevel(chapterId);
                if (HeroManager.GetInstance().GetLevel() >= limitLevel)
                {
                    StoryUIConfig lastOpenStoryConfig = GetLastOpenStoryConfig(s.GetStoryType());
                    if (lastOpenStoryConfig != null)
                    {
                        // Equal ids pass, so the next open story itself is enterable; for example,
                        // with 305 open, 305 passes and 306 fails.
                        result = storyId <= lastOpenStoryConfig.GetStoryId();
                    }
                }
            }

            return result;
        }

        public bool IsEnoughLevel(int chapterId)
        {
            int limitLevel = GetChapterLimitLevel(chapterId);
            return HeroManager.GetInstance().GetLevel() >= limitLevel;
        }

        /// <summary>
        /// The type comes from the id's last two digits as in GetStoryInfo(int): above 50 means
        /// difficulty.
        /// </summary>
        public bool HasUnlockStory(int storyId)
        {
            int type = 1;
            if (storyId % 100 > 50)
            {
                type = 2;
            }

            bool result = HasUnlockStory(storyId, type);

            return result;
        }

        public bool HasUnlockStory(int storyId, int type)
        {
            if (type == NORMAL_STORY_TYPE)
            {
                return HasUnlockStory(storyId, mLastNormalStoryId, mNormalStoryCount,
                    mUnlockOrdinaryStoryCount);
            }

            return HasUnlockStory(storyId, mLastDiffcultyStoryId, mDifficultyStoryCount,
                mUnlockDifficultStoryCount);
        }

        /// <summary>
        /// No unlocks means locked, and all unlocked means unlocked; otherwise a story counts as
        /// unlocked when its id is at or below the last unlocked id.
        /// </summary>
        protected bool HasUnlockStory(int storyId, int lastId, int configCount, int unlockCount)
        {
            if (unlockCount == 0)
            {
                return false;
            }

            if (configCount == unlockCount)
            {
                return true;
            }

            return lastId >= storyId;
        }

        public int GetStoryInfoCount(int type)
        {
            return type == NORMAL_STORY_TYPE ? mUnlockOrdinaryStoryCount : mUnlockDifficultStoryCount;
        }


        /// <summary>
        /// The purchase limit is whatever VipManager reports for the elite story item at the
        /// current VIP level.
        /// </summary>
        public int GetStoryMaxBuyCount()
        {
            int vipAddEliteStoryCount = VipManager.GetInstance().GetVipItemNowCount((int) VipManager.VIP_ITEM.ELITE_STORY);
            
            return vipAddEliteStoryCount;
        }

        /// <summary>
        /// int.Parse throws FormatException if the global value is not an integer.
        /// </summary>
        public int GetStoryChapterMaxStarCount()
        {
            int starCount =
                int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("storyChapterMaxStarNum"));
            return starCount;
        }

        /// <summary>
        /// The global value is a JSON array of costs indexed by the number of purchases already
        /// made; for example, hasBuyNum 0 reads the first cost.
        /// </summary>
        public int GetBuyCountCostNum(int hasBuyNum)
        {
            string stepConfig = GlobalConfig.GetInstance().GetGameValueByKey("buyStoryBattleCountMoney");
            JsonValue stepData = JsonUtility.ToObjectFromJS(stepConfig);
            return stepData.Get(hasBuyNum).GetInt();
        }
        #region  LSharp接口
        /// <summary>
        /// Story ids sent with the next request; the setter replaces it wholesale.
        /// </summary>
        private List<int> assistList = new List<int>();//发送请求时的列表
        /// <summary>
        /// Empties the previous list before adopting the caller's list itself, so anyone still
        /// holding the old list sees it emptied, and later changes by the caller show here.
        /// </summary>
        public void SetAssistList(List<int> list_)
        {
            assistList.Clear();
            assistList = list_;
        }
        public List<int> GetAssistList()
        {
            return assistList;
        }
        /// <summary>
        /// Starts the black-and-white transition, passing fun as its callback; the created object
        /// is not kept.
        /// </summary>
        public void SetCloseBlackAndWrite(SystemDelegate.VoidDelegate fun = null)
        {
            BlackToWhiteAndBack _call = BlackToWhiteAndBack.Create(fun);
        }
        public JsonValue GetSpeedUpRevConvoyRewardTimeMoneyCost()
        {
            return GlobalConfig.GetInstance().GetStoryStartRewardDifficulty();
        }
        #endregion
    }
}
