/*
 * Plain settable unlock conditions carried by guide tasks and navigation buttons and handed to
 * GuideCondition.IsFulfil.
 */
namespace Base
{
    public class ConditionConfig
    {
        public int level { get; set; }
        public int guildLevel { get; set; }
        public int storyId { get; set; }
        public string buildingId { get; set; }
        public JsonValue bagItemInfo { get; set; }
        public JsonValue heroEquipmentInfo { get; set; }

        public ConditionConfig()
        {
        }
    }
}
