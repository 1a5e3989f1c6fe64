/*
 * Describes one navigation config row (itemId, guideIds, useIds) that Json.NET deserializes, with
 * both lists read through ListIntConverter. Init replaces missing lists with empty ones, so
 * callers can iterate without null checks. Each instance also carries its own int-keyed dictionary
 * of child NavigationData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Base
{
    public class NavigationData
    {

        private Dictionary<int, NavigationData> s_lstStep = new Dictionary<int, NavigationData>();

        public NavigationData()
        {
        }

        public Dictionary<int, NavigationData> GetlstStep()
        {
            return s_lstStep;
        }

        public void Add(int index, NavigationData data)
        {
            if (ContainsKey(index))
            {
                BJDebug.LogCG("配置异常，重复添加 NavigationData id:" + data.itemId);
            }
            s_lstStep.Add(index, data);
        }

        /// <summary>
        /// Returns null instead of throwing when the index is absent.
        /// </summary>
        public NavigationData Get(int index)
        {
            if (ContainsKey(index))
            {
                return s_lstStep[index];
            }

            return null;
        }

        public bool ContainsKey(int index)
        {
            return s_lstStep.ContainsKey(index);
        }

        public int Count
        {
            get
            {
                return s_lstStep.Count;
            }
        }

        public int itemId { get; set; }
        [JsonConverter(typeof(ListIntConverter))]
        public List<int> guideIds { get; set; }
        [JsonConverter(typeof(ListIntConverter))]
        public List<int> useIds { get; set; }

        public void Init()
        {
            if (guideIds == null)
            {
                guideIds = new List<int>();
            }
            if (useIds == null)
            {
                useIds = new List<int>();
            }
        }
    }
}
