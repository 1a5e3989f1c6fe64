/*
 * Holds one dragon's player state as read from a JSON object such as a socket response: id, star,
 * step, experience and level. The values are fixed at construction and exposed through getters.
 */
using System;
using UnityEngine;

namespace Base
{
    public class DragonInfo
    {

        private int mDragonId;
        private int mStar;
        private int mStep;
        private Int64 mExp;
        private int mLevel;


        public DragonInfo(JsonValue json)
        {
            mDragonId = json.Get("dragonId").GetInt();
            mStar = json.Get("star").GetInt();
            mStep = json.Get("step").GetInt();
            // Experience is read as a 64-bit value with GetLong, while the other fields are ints.
            mExp = json.Get("exp").GetLong();
            mLevel = json.Get("level").GetInt();
        }

        public int GetDragonId()
        {
            return mDragonId;
        }

        public int GetDragonStar()
        {
            return this.mStar;
        }

        public int GetDragonStep()
        {
            return this.mStep;
        }

        public Int64 GetDragonExp()
        {
            return this.mExp;
        }

        public int GetDragonLevel()
        {
            return mLevel;
        }
    }
}
