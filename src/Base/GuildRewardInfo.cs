/*
 * Holds one reward's type and amount, read from the "type" and "num" fields of a JSON object;
 * neither value changes after construction.
 */
using UnityEngine;
using Newtonsoft.Json;


namespace Base
{ 
	public class GuildRewardInfo
    {
        int mType;
        int mNum;

        public GuildRewardInfo(JsonValue jsonValue)
        {
            mType = jsonValue.Get("type").GetInt();
            mNum = jsonValue.Get("num").GetInt();
        }

        public int type
        {
            get
            {
                return mType;
            }
        }

        public int num
        {
            get
            {
                return mNum;
            }
        }

    }
}
