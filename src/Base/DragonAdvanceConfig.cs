/*
 * Holds one dragon advancement step: id, maximum level, star, step, two string-to-int maps and the
 * list of items it costs. Init must run after the properties are set so that both maps are
 * non-null. The map getters return the stored dictionaries themselves, so any change a caller
 * makes to them also shows up here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 高级配置 
    /// </summary>
    public class DragonAdvanceConfig
    {
        public int  dragonId { get; set; }
        public int  maxLevel { get; set; }
        public int  star { get; set; }

        public int  step { get; set; }


        public Dictionary<string, int> strengthenInfo { get; set; }

        public Dictionary<string, int> showStrengthenInfo { get; set; }

        public List<KnapsackItem> costInfo { get; set; }

        /// <summary>
        /// Only the two dictionaries get defaults here; costInfo can still be null after Init.
        /// </summary>
        public void Init()
        {
            if (this.strengthenInfo == null)
                strengthenInfo = new Dictionary<string, int>();

            if (this.showStrengthenInfo == null)
                showStrengthenInfo = new  Dictionary<string, int>();
        }


        public Dictionary<string, int> GetNowPropMap()
        {
            return strengthenInfo;
        }

        public Dictionary<string, int> GetNextAddPropMap()
        {
            return showStrengthenInfo;
        }

        public int GetDragonId()
        {
            return this.dragonId;
        }

        public int GetMaxTrainLevel()
        {
            return this.maxLevel;
        }


        public int GetStep()
        {
            return this.step;
        }

        public int GetStar()
        {
            return star;
        }



        public List<KnapsackItem> GetCostInfo()
        {
            return costInfo;
        }
    }
}
