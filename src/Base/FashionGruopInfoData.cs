/*
 * Collects the fashion groups of the current hero and sums their property bonuses. GetGroupInfo
 * returns each group whose hero id matches the hero's character id, with no duplicates.
 * GetTotalProp adds up the property values of the groups whose members are all collected.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    public class FashionGruopInfoData
    {
        public FashionGruopInfoData()
        {
        }

        /// <summary>
        /// Does nothing; the group data is read fresh from the managers on every call.
        /// </summary>
        public void RefreshData()
        {
        }

        public List<int> GetGroupInfo()
        {
            var map = FashionManager.GetInstance().GetGruopMap();
            var groups = new List<int>();
            var hid = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            foreach(var c in map)
            {
                var hero = c.Value.GetHeroId();
                if(hero == hid && !groups.Contains(c.Key))
                {
                    groups.Add(c.Key);
                }
            }
            return groups;
        }

        /// <summary>
        /// Skips any group that is not fully collected. It adds values by key, parsing them as
        /// integers once a key repeats. For example, two complete groups giving atk "100" and "50"
        /// produce atk "150".
        /// </summary>
        public Dictionary<string, string> GetTotalProp()
        {
            var props = new Dictionary<string, string>();
            var groups = GetGroupInfo();
            for(int i=0; i<groups.Count; i++)
            {
                var data = new FashionGroupData();
                data.RefreshData(groups[i]);
                if(!data.IsCollectedFull())
                {
                    continue;
                }
                var prop = data.GetBattleProp();
                foreach(var p in prop)
                {
                    if(!props.ContainsKey(p.Key))
                    {
                        props[p.Key] = p.Value;
                    }
                    else
                    {
                        props[p.Key] = (int.Parse(props[p.Key]) + int.Parse(p.Value)).ToString();
                    }
                }
            }
            return props;
        }
    }
}
