/*
 * Holds one awakening level's settings: its level, type, strengthen value and the items it costs.
 * Init ensures the cost list exists even when the config has no cost entries. Callers then look up
 * a cost item by its item type.
 */
using System.Collections.Generic;

namespace Base
{
    public class AwakeConfig
    {
        public AwakeConfig()
        {
        }

        public int level { get; set; }
        public int propType { get; set; }
        public List<KnapsackItem> costInfo { get; set; }
        public int strengthen { get; set; }
        

        // 后台配置的文件没有这个列表相关的参数 也会执行
        public void Init()
        {
            // Config data may omit costInfo, so an empty list is put in its place and GetCostItem
            // can loop without a null check.
            if (this.costInfo == null)
            {
                this.costInfo = new List<KnapsackItem>();
            }            
        }

        public int GetLevel()
        {
            return level;
        }

        public int GetAwakeType()
        {
            return propType;
        }

        public List<KnapsackItem> GetCostJson()
        {
            return costInfo;
        }

        public int GetStreng()
        {
            return strengthen;
        }

        public KnapsackItem GetCostItem(int t)
        {
            KnapsackItem item = null;

            // Returns the first cost item whose item type equals t, or null when none matches or
            // the list is empty.
            foreach (KnapsackItem ii in costInfo)
            {
                if (ii.GetItemType() == t)
                {
                    item = ii;
                    break;
                }
            }

            return item;
        }
    }
}
