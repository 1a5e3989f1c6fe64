/*
 * Holds guide task configs keyed by task id and decides which tasks may run. ResetGuideData clears
 * every task's end flag. PickTasksForScene filters the configs into mCandidateTaskMap for the
 * current scene by level, story progress, end state and battle type. IsFulfil then checks a task's
 * step count, level, unlock conditions and prerequisite task, while IsFulfillWhenBattle matches a
 * battle task against the event last stored by SetBattleCastGuideInfo. This class never writes
 * mGuideTaskConfigMap or mIsMainScene, so both must be set before picking.
 */
using System;
using System.Collections.Generic;


namespace Base
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;


    /// <summary>
    /// 引导数据管理器
    /// </summary>
    public class BaseGuideDataManager
    {
        /// <summary>
        /// All task configs by task id; the source for picking, lookups and prerequisite checks.
        /// </summary>
        protected Dictionary<int, GuideTaskData> mGuideTaskConfigMap = new Dictionary<int, GuideTaskData>();
        /// <summary>
        /// Rebuilt from scratch on each PickTasksForScene call; keyed by task id, so it holds one
        /// entry per task.
        /// </summary>
        protected Dictionary<int, GuideTaskData> mCandidateTaskMap = new Dictionary<int, GuideTaskData>();
        /// <summary>
        /// Latest battle event; while it is null no battle task passes IsFulfillWhenBattle.
        /// </summary>
        protected BattleCastGuideInfo mBattleCastGuideInfo;
        /// <summary>
        /// True makes picking take non-battle tasks; false makes it take battle tasks that match
        /// the running battle.
        /// </summary>
        protected bool mIsMainScene;
        
        public BaseGuideDataManager()
        {
        }

        /// <summary>
        /// Marks every task as not ended, so non-loop tasks become pickable again and prerequisites
        /// count as unfinished.
        /// </summary>
        protected void ResetGuideData()
        {
            foreach (var t in mGuideTaskConfigMap.Values)
            {
                t.isEnd = false;
            }
        }

        /// <summary>
        /// Each test either skips the task or adds it and moves on; a task that reaches no add
        /// branch is left out.
        /// </summary>
        protected void PickTasksForScene()
        {
            mCandidateTaskMap.Clear();

            foreach (var t in mGuideTaskConfigMap.Values)
            {
                // The level limit is an upper bound: with levelLimit 10, a hero at level 10 or
                // above skips the task. Without hero info this check is passed over and the task
                // stays.
                if (t.levelLimit > 0)
                {
                    if (HeroManager.GetInstance().GetHeroInfo() != null && HeroManager.GetInstance().GetLevel() >= t.levelLimit)
                    {
                        continue;
                    }
                }

                // The task is skipped once CanGotoStory reports its limiting story as reachable.
                if (t.storyLimitId > 0)
                {
                    bool isFinished = StoryUIManager.GetInstance().CanGotoStory(t.storyLimitId);
                    if (isFinished)
                    {
                        continue;
                    }
                }

                // Loop-type tasks stay pickable even after they have ended.
                bool forceGuide = GuideManager.IsLoopType(t.type);
                if (!forceGuide && t.isEnd)
                {
                    continue;
                }

                //部分强制性引导
                if (t.type == GuideManager.TaskType.G_Upgrade)
                {
                    // Upgrade tasks are taken in any scene, main or battle.
                    mCandidateTaskMap[t.id] = t;
                    continue;
                }
                
                // In the main scene every non-battle task that got this far is taken.
                if (mIsMainScene && !GuideManager.IsBattleType(t.type))
                {
                    mCandidateTaskMap[t.id] = t;
                    continue;
                }
                if (!mIsMainScene && GuideManager.IsBattleType(t.type))
                {
                    // Battle-type tasks must be GuideBattleTask instances, or this cast throws.
                    GuideBattleTask task = (GuideBattleTask)t;
                    // A task with battle type other fits any battle.
                    if (task.GetBattleType() == TBBattleType.other)
                    {
                        mCandidateTaskMap[t.id] = t;
                        continue;
                    }
                    
                    if (task.GetBattleType() == TBBattleContext.GetInstance().GetBattleType())
                    {
                        // 副本战斗类型需要判定具体副本
                        if (task.GetBattleType() == TBBattleType.normalDungeonBattle ||
                            task.GetBattleType() == TBBattleType.heroDungeonBattle)
                        {
                            // Story id 0 means any dungeon of that type; otherwise the current
                            // battle's story id must equal the task's.
                            if (task.GetStoryId() == 0)
                            {
                                mCandidateTaskMap[t.id] = t;
                                continue;
                            }
                            else
                            {
                                int storyId = BattleExtendDataHelper.GetStoryId();
                                if (storyId == task.GetStoryId())
                                {
                                    mCandidateTaskMap[t.id] = t;
                                    continue;
                                }
                            }     
                        }
                        else   // 其他战斗类型只要匹配战斗类型
                        {
                            mCandidateTaskMap[t.id] = t;
                            continue;
                        }
                    }       
                }
            }
        }

        /// <summary>
        /// 战场引导条件
        /// </summary>
        /// <param name="taskData"></param>
        /// <returns></returns>
        protected virtual bool IsFulfillWhenBattle(GuideTaskData taskData)
        {
            // Same cast rule as in picking. Each check below returns false on the first mismatch,
            // and a zero or default task field means that criterion is not checked.
            GuideBattleTask task = (GuideBattleTask)taskData;
            if (mBattleCastGuideInfo == null)
            {
                return false;
            }

            if (task.id == 510 && mBattleCastGuideInfo.GetSkillId() == 700332)
            {
                UnityEngine.Debug.Log("for debug ");
            }


            // 战斗类型
            if (task.GetBattleType() != TBBattleType.other && task.GetBattleType() != TBBattleContext.GetInstance().GetBattleType())
            {
                return false;
            }

            if (task.GetBattleType() == TBBattleType.normalDungeonBattle ||
                task.GetBattleType() == TBBattleType.heroDungeonBattle)
            {
                if (task.GetStoryId() != 0)
                {
                    int storyId = BattleExtendDataHelper.GetStoryId();
                    if (storyId != task.GetStoryId())  //副本Id判定
                    {
                        return false;
                    }
                }
            }

            // 施法类型
            if (task.GetBattleCastType() != GuideBattleType.default_type && task.GetBattleCastType() != mBattleCastGuideInfo.GetCastType())
            {
                return false;
            }

            // 波数
            if (task.GetWaveIndex() != 0)
            {
                // Example: GetCurBattleIndex returning 0 means wave 1, so a task with wave 2 only
                // passes once the index is 1.
                int curWaveIndex = TBBattleContext.GetInstance().GetCurBattleIndex() + 1;  // Index is zero-based 
                if (curWaveIndex != task.GetWaveIndex())
                {
                    return false;
                }
            }

            // 战斗结果
            if (task.GetBattleResult() != 0 && task.GetBattleResult() != mBattleCastGuideInfo.GetBattleResult())
            {
                return false;
            }

            // 技能判定
            if (task.GetSkillId() != 0)
            {

                // A skill match also needs the task's side to equal the caster's side.
                if (task.GetIsAttack() != mBattleCastGuideInfo.GetIsAttack())  // 进攻or防守
                {
                    return false;
                }
               
                if (task.GetSkillId() != mBattleCastGuideInfo.GetSkillId()) //技能Id
                {
                    return false;
                }
            }

            // 玩家判定
            if (task.GetPlayerId() != 0 && mBattleCastGuideInfo.GetCastType() == GuideBattleType.player_death)
            {
                // Player checks apply only to player_death events; for any other cast type a
                // task's player id is ignored.
                if (task.GetIsAttack() != mBattleCastGuideInfo.GetIsAttack())  // 进攻or防守
                {
                    return false;
                }

                if (task.GetPlayerId() != mBattleCastGuideInfo.GetPlayerId()) //玩家Id
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the event that later IsFulfillWhenBattle calls compare against; passing null
        /// makes every battle task fail.
        /// </summary>
        public virtual void SetBattleCastGuideInfo(BattleCastGuideInfo guideCastInfo)
        {
            mBattleCastGuideInfo = guideCastInfo;
        }

        /// <summary>
        /// Needs at least one step; with levelLimit 10 a level-10 hero fails here. The condition
        /// config is only tested when hero info exists.
        /// </summary>
        protected virtual bool IsFulfil(GuideTaskData taskData)
        {
            if (taskData.Count < 1)
                return false;

            if (taskData.levelLimit > 0 && taskData.levelLimit <= HeroManager.GetInstance().GetLevel())
            {
                return false;
            }

            if (HeroManager.GetInstance().GetHeroInfo() != null && !GuideCondition.IsFulfil(taskData.conditionConfig))
            {
                return false;
            }

            // A prerequisite id not in the map returns null and imposes nothing; an existing
            // prerequisite must have ended.
            GuideTaskData preTaskGuide = GetTaskDataConfig(taskData.preGuideId);
            if (preTaskGuide != null)
            {
                if (!preTaskGuide.isEnd)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null for unknown ids.
        /// </summary>
        public GuideTaskData GetTaskDataConfig(int id)
        {
            if (mGuideTaskConfigMap.ContainsKey(id))
            {
                return mGuideTaskConfigMap[id];
            }
            return null;
        }

        /// <summary>
        /// Unlike GetTaskDataConfig, an unknown id throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        public int GetCount(int id)
        {
            return mGuideTaskConfigMap[id].Count;
        }
    }
}
