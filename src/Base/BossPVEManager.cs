/*
 * Loads the world-boss config tables and answers lookups on them, and tracks whether the server
 * has reported a new world-boss reward. The constructor makes the newest instance the shared one.
 * Init is a coroutine that loads the boss list, the boss levels, the rank rewards and the reward
 * targets, one frame apart, and only then subscribes to server responses. Boss levels are keyed
 * "bossId_level", so GetBossLevelInfoByBossLevel needs that exact string. Clear empties every
 * table and removes the manager from the monitor list.
 */
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json.Bson;

namespace Base
{
    public class BossPVEManager : IBaseManager
    {
        private const string FIGHTING_BOSS_PATH = "GameConfigBoss"; 
        private const string FIGHTING_BOSS_REWARD_PATH = "GameConfigBossRewardRank";
        private const string FIGHTING_BOSS_LEVEL_PATH = "GameConfigBossLevel";
        private const string FIGHTING_BOSS_REWARD_TARGET = "GameConfigBossRewardTarget";

        private static BossPVEManager instance_;
        
        /// <summary>
        /// Boss configs by id; a later row with the same id replaces the earlier one.
        /// </summary>
        private Dictionary<int , BossPVEConfig> bossPVEConfigMap_ = new Dictionary<int, BossPVEConfig>();

        /// <summary>
        /// The same boss configs as a list in file order, keeping every row, including rows whose
        /// id repeats.
        /// </summary>
        private List<BossPVEConfig> bossPVEConfigMap__ = new List<BossPVEConfig>();
        
        private List<BossPVERewardConfig> bossPVERewardConfigMap_ = new List<BossPVERewardConfig>();

		private List<BossRewardTargetConfig> bossRewardTarget = new List<BossRewardTargetConfig>();
        
        /// <summary>
        /// Keyed "bossId_level"; boss 12 at level 3 is stored under "12_3".
        /// </summary>
        private Dictionary<string, BossLevelConfig> bossLevelConfigMap_ = new Dictionary<string, BossLevelConfig>();
        
        private bool hasNewWorldbossReward = false;

        public BossPVEManager (LSharpBehavior behaviour)
        {
            // A new instance replaces the previous one, which is told to tear down first.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            
            instance_ = this;
        }

        public void GetListenerHasReward(int code, JsonValue jsonData)
        {
            // Any server response carrying a non-null hasNewWorldbossReward updates the flag; a
            // response without the field leaves the flag as it was.
            if(jsonData.Get("hasNewWorldbossReward") != null && !jsonData.Get("hasNewWorldbossReward").IsNull())
            {
                SetBossReward(jsonData.Get("hasNewWorldbossReward").GetInt());
            }
        }

        private void SetBossReward(int p)
        {
            // Positive counts set the flag; zero or a negative value clears it.
            hasNewWorldbossReward = (p > 0);
        }

        public bool GetHasNewWorldBossReward()
        {
            return hasNewWorldbossReward;
        }

        public static BossPVEManager GetInstance()
        {
            return instance_;
        }

        private void Destroy() { }

        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);

            LoadBossPVEConfig();
            // Each yield waits one frame so the table loads are spread across frames.
            yield return 1;
            
            LoadBossLevelConfig();
            yield return 1;

            LoadBossPVERewardConfig();

            yield return 1;

			LoadBossPVERewardTarget();

            yield return 1;

            // The listener is added only after every table has loaded.
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", GetListenerHasReward);

        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            bossPVEConfigMap_.Clear();
            bossPVEConfigMap__.Clear();
            bossPVERewardConfigMap_.Clear();
			bossRewardTarget.Clear();
            bossLevelConfigMap_.Clear();
        }

		private void LoadBossPVERewardTarget()
		{
			JsonValue data = BJUtility.LoadJsonConfig(FIGHTING_BOSS_REWARD_TARGET);
			JsonValue root = data.Get("root");
			
			for(int i = 0; i < root.GetLength(); i++)
			{
				BossRewardTargetConfig config = new BossRewardTargetConfig(root.Get(i));
				bossRewardTarget.Add(config);
			}
			
		}

		public List<BossRewardTargetConfig> GetTargetConfig(int bossId)
		{
			List<BossRewardTargetConfig> mList = new List<BossRewardTargetConfig>();
			for(int i = 0 ;i < bossRewardTarget.Count ;i++)
			{
				if(bossRewardTarget[i].bossId == bossId)
				{
					mList.Add(bossRewardTarget[i]);
				}
			}

			return bossRewardTarget;
		}

        private void LoadBossPVEConfig()
        {
            JsonValue data = BJUtility.LoadJsonConfig(FIGHTING_BOSS_PATH);
            
            JsonValue root = data.Get("root");

            for (int i = 0; i < root.GetLength(); i++)
            {
                BossPVEConfig config = new BossPVEConfig(root.Get(i));
                bossPVEConfigMap_[config.GetId()] = config;
                bossPVEConfigMap__.Add(config);
            }
        }

        private void LoadBossLevelConfig()
        {
            JsonValue data = BJUtility.LoadJsonConfig(FIGHTING_BOSS_LEVEL_PATH);
            
            JsonValue root = data.Get("root");

            for (int i = 0; i < root.GetLength(); i++)
            {
                BossLevelConfig config = new BossLevelConfig(root.Get(i));

                // Level rows read MonsterManager, so monster data must already be loaded when this
                // runs.
                MonsterConfig monsterConfig = MonsterManager.GetInstance().GetMonsterMapById(config.GetMonsterId());

                config.SetEndilonId(monsterConfig.GetConnectId());
                // When two rows share a boss id and level, the first row is kept.
                if(!bossLevelConfigMap_.ContainsKey(config.GetBossId() + "_" + config.GetBossLevel()))
                {
                    bossLevelConfigMap_[config.GetBossId() + "_" + config.GetBossLevel()] = config;
                }
            }

            
        }

        public BossLevelConfig GetBossLevelInfoByBossLevel(string id)
        {
            // Returns null for an unknown key, so callers must handle a missing level.
            if(!bossLevelConfigMap_.ContainsKey(id))
            {
                return null;
            }
            return bossLevelConfigMap_[id];
        }
        
        public List<BossPVEConfig> GetBossPVEConfigList()
        {
            return bossPVEConfigMap__;
        }
        
        private void LoadBossPVERewardConfig()
        {
            JsonValue data = BJUtility.LoadJsonConfig(FIGHTING_BOSS_REWARD_PATH);
            
            JsonValue root = data.Get("root");

            for (int i = 0; i < root.GetLength(); i++)
            {
                BossPVERewardConfig config = new BossPVERewardConfig(root.Get(i));
                bossPVERewardConfigMap_.Add(config);
            }
        }
        
        public List<BossPVERewardConfig> GetBossPVERewardConfigListByBossId(int bossId)
        {
            // Builds a new list each call holding the reward rows for this boss id in file order;
            // it is empty when none match.
            List<BossPVERewardConfig> datas = new List<BossPVERewardConfig>();

            foreach (BossPVERewardConfig value in bossPVERewardConfigMap_)
            {
                if (value.GetBossId() == bossId)
                {
                    datas.Add(value);
                }
            }
            
            return datas;
        }
    }
}
