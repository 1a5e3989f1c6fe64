/*
 * Holds one fashion group config row: its order, a name key, the hero it belongs to, the fashion
 * ids in the group and two property pairs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Base
{
    public class FashionGroupConfig
    {
        public int id { get; set; }
        public int order { get; set; }
        public string desc { get; set; }
        public int heroId { get; set; }
        /// <summary>
        /// The member fashion ids are read through ListIntConverter.
        /// </summary>
        [JsonConverter(typeof(ListIntConverter))]
        public List<int> groupInfo { get; set; }
        public int propType1 { get; set; }
        public string propVal1 { get; set; }
        public int propType2 { get; set; }
        public string propVal2 { get; set; }

        private BattleProp mBattleProp;

        /// <summary>
        /// Merges both property pairs into one BattleProp. It must run before GetBattleProp, which
        /// returns null until then.
        /// </summary>
        public void Init()
        {
            mBattleProp = new BattleProp();
            mBattleProp.InitProp(propType1, propVal1);
            mBattleProp.InitProp(propType2, propVal2);
        }

        public int GetId()
        {
            return id;
        }

        public int GetOrder()
        {
            return order;
        }

        /// <summary>
        /// The desc field serves as the group name; FashionGroupData passes it to the language
        /// manager as a text key.
        /// </summary>
        public string GetGroupName()
        {
            return desc;
        }

        public int GetHeroId()
        {
            return heroId;
        }

        public List<int> GetGroupInfo()
        {
            return groupInfo;
        }

        public BattleProp GetBattleProp()
        {
            return mBattleProp;
        }
    }
}
