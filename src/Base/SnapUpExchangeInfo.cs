/*
 * Holds one exchange entry read from a JSON object: its id, a redemption limit from "count", the
 * score it costs, and a reward item built from the converted "type" and the "num" amount.
 */
using UnityEngine;

namespace Base
{
    public class SnapUpExchangeInfo
    {
        public int id;
        public int limite;
        public KnapsackItem exchangeItem;
        public int needScore;

        public SnapUpExchangeInfo()
        {

        }

        public void Init(JsonValue json)
        {
            id = json.Get("id").GetInt();
            limite = json.Get("count").GetInt();

            int rewardtype = json.Get("type").GetInt();
            int rewardNum = json.Get("num").GetInt();
            needScore = json.Get("score").GetInt();
            rewardtype = KnapsackItem.ConvertEquipType(rewardtype);
            exchangeItem = KnapsackItem.Create(rewardtype, rewardNum, 0);
        }
    }
}
