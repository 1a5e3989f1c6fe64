/*
 * GuideTaskData holds one guide task's settings and its steps keyed by index, and is read through
 * GuideTaskDataConverter. GuideBattleTask adds battle trigger fields that IsFulfillWhenBattle
 * compares with a BattleCastGuideInfo, where a zero or default value means that criterion is not
 * checked. isEnd is runtime state that ResetGuideData clears and that picking and prerequisite
 * checks test.
 */
using System.Collections.Generic;

namespace Base
{
    using Newtonsoft.Json;

    [JsonConverter(typeof(GuideTaskDataConverter))]
    public class GuideTaskData
    {

        /// <summary>
        /// Built lazily from mStepList by GetStepArray and never rebuilt.
        /// </summary>
        private GuideStepData[] mStepArray;
        private Dictionary<int, GuideStepData> mStepList = new Dictionary<int, GuideStepData>();

        public GuideTaskData(){}

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<int, GuideStepData> GetlstStep()
        {
            return mStepList;
        }

        /// <summary>
        /// A new index is simply added. A duplicate index is dropped when there is no hero info.
        /// With hero info, it replaces the existing step only when the new step's roid equals the
        /// hero's character id; otherwise the first step stays.
        /// </summary>
        public void Add(int index, GuideStepData data)
        {

            if (ContainsKey(index))
            {
                if (HeroManager.GetInstance().GetHeroInfo() != null)
                {
                    int GroupId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
                    if (GroupId == data.roid)
                    {
                        BJDebug.Log("GuideStepData change to : data.path " + data.path + ",roid=" + GroupId);
                        mStepList[index] = data;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                mStepList.Add(index, data);
            }
            
        }

        public GuideStepData[] GetStepArray()
        {
            // Each step goes to the slot given by its step field, so the values must be exactly 0
            // to Count-1: with three steps numbered 0, 1 and 3, the value 3 throws
            // IndexOutOfRangeException. Steps added after the first call do not appear in the
            // cached array.
            if (mStepArray == null)
            {
                mStepArray = new GuideStepData[mStepList.Count];
                foreach (GuideStepData guideStepData in mStepList.Values)
                {
                    mStepArray[guideStepData.step] = guideStepData;
                }
            }

            return mStepArray;
        }

        /// <summary>
        /// 给引导检查系统用的字段
        /// </summary>
        public TBBattleType battleType{ get; set;}
        /// <summary>
        /// Stored on the base class but read through GuideBattleTask's getters; story id 0 means
        /// any dungeon.
        /// </summary>
        public int battleStoryId { get; set; }
        
        public GuideStepData Get(int index)
        {
            if (ContainsKey(index))
            {
                return mStepList[index];
            }

            return null;
        }

        public bool ContainsKey(int index)
        {
            return mStepList.ContainsKey(index);
        }

        /// <summary>
        /// IsFulfil rejects tasks with zero steps.
        /// </summary>
        public int Count
        {
            get { return mStepList.Count; }
        }

        public int action { get; set; }
        public int id { get; set; }
        public string page { get; set; }
        public GuideManager.TaskType type { get; set; } 

        /// <summary>
        /// Id of a task that must have ended first; an id with no config imposes nothing.
        /// </summary>
        public int preGuideId { get; set; }

        /// <summary>
        /// 是否结束
        /// </summary>
        [JsonIgnore]
        public bool isEnd { get; set; }
        /// <summary>
        /// 限制等级
        /// </summary>
        public int levelLimit { get; set; }
        /// <summary>
        /// 限制完成关卡
        /// </summary>
        public int storyLimitId { get; set; }

        [JsonIgnore]
        public ConditionConfig conditionConfig { get; set; }

        /// <summary>
        /// 到达当前点
        /// </summary>
        [JsonIgnore]
        public int arriveSetp { get; set; }
    }

    public class GuideBattleTask : GuideTaskData
    {
        public GuideBattleTask() : base(){}

        // 施法类型，用来定位引导点
        public GuideBattleType battleCastType { get; set; }
        // 波数index
        public int battleWaveIndex { get; set; }
        // 技能Id
        public int battleSkillId { get; set; }
        // 玩家
        public int battlePlayerId { get; set; }
        // 进攻类型
        public bool battleIsAttack { get; set; }
        // 战斗结果
        public int battleResult { get; set; }


        public int GetStoryId() { return battleStoryId;  }
        public TBBattleType GetBattleType() { return battleType; }
        public int GetWaveIndex() { return battleWaveIndex; }
        public int GetSkillId() { return battleSkillId; }
        public int GetPlayerId() { return battlePlayerId; }
        public bool GetIsAttack() { return battleIsAttack; }
        public GuideBattleType GetBattleCastType() { return battleCastType; }
        public int GetBattleResult() { return battleResult; }
    }
}
