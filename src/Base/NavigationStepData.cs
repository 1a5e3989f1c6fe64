/*
 * Data for one guide step: its id, target page path, unlock level, isOpen flag and condition.
 * Deserialization goes through NavigationStepDataConverter instead of Json.NET's default property
 * mapping.
 */
using Newtonsoft.Json;

namespace Base
{
    [JsonConverter(typeof(NavigationStepDataConverter))]
    public class NavigationStepData
    {
        public NavigationStepData()
        {
        }

        public int id { get; set; }
        public string path { get; set; }
        public string pathDesc { get; set; }
        public int level { get; set; }
        public int guildLevel { get; set; }
        public bool isOpen
        {
            get;
            set;
        }
        public int btnType { get; set; }

        public ConditionConfig conditionConfig { get; set; }

    }
}
