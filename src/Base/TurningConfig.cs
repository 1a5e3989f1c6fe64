/*
 * Parses the "eventJo" JSON of a wheel event into its id, start and end times, the hit ids already
 * received and one reward item per hit id. From these it derives the number of draws left, and it
 * builds a list of prices for the draws, padded so that there is one price for each reward.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class TurningConfig
	{
		public int eventId;
		
		public long startTime;
		
		public long endTime;
		
		public int canTurnCount;

        public List<int> receiveIds             = new List<int>();

        public List<int> costNumList            = new List<int>();

		public Dictionary<int, KnapsackItem> mDataDic  = new Dictionary<int, KnapsackItem>();
		
		public TurningConfig( JsonValue json )
		{
			eventId                                 = json.Get("eventId").GetInt();
			startTime                               = json.Get("beginTime").GetLong();
			endTime                                 = json.Get("endTime").GetLong();
			
			JsonValue jsons                         = json.Get("targets");
			
			// Each target's received flag is checked before the duplicate-key test, so a repeated
			// hit id can still mark it received. Only the first item seen for a hit id is kept.
			for(int i = 0;i < jsons.GetLength();i++)
			{
				int id                              = jsons.Get( i ).Get("hitId").GetInt();
				
              int hasFetch                          = jsons.Get( i ).Get("hasFetch").GetInt();
				
                if (hasFetch == 1 && receiveIds.IndexOf(id) < 0)
				{
					receiveIds.Add(id);
				}
				
				if(!mDataDic.ContainsKey(id))
				{
					int type                                    = jsons.Get( i ).Get( "type" ).GetInt();
					
					int num                                     = jsons.Get( i ).Get( "num" ).GetInt();

					// The raw type goes through ConvertEquipType before the item is created with
					// the given count.
					type                                        = KnapsackItem.ConvertEquipType( type );
                    
                    KnapsackItem _Item                          = KnapsackItem.Create( type, num , 0 );

					 mDataDic[id]                                 = _Item;
                    
				}
			}
			
		    // Draws left equal distinct rewards minus received ids; for example, 8 rewards with 3
		    // received leaves 5.
		    canTurnCount                            = mDataDic.Count - receiveIds.Count;

            JsonValue costJd                        = json.Get("perCostMoneys");

            // Missing prices repeat the last one. For example, perCostMoneys [10,20,30] with 5
            // rewards gives [10,20,30,30,30]. An empty array logs an error on every pass and
            // leaves the list empty.
            for (int i = 0; i < mDataDic.Count; i++)
            {
                if (i < costJd.GetLength())
                {
                    costNumList.Add(costJd.Get(i).GetInt());
                }
                else
                {
                    if (costJd.GetLength() != 0)
                    {
                        costNumList.Add(costJd.Get(costJd.GetLength() - 1).GetInt());
                    }
                    else
                    {
                        BJDebug.LogError("没有设置价格");
                    }
                }
            }
		}
	}
}
