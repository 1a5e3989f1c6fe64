/*
 * Holds a star grade and the JSON array of equipment ids selected for it.
 */
using System;

namespace Base
{
    public class HeroSellEquipModel
    {
        private int mStarIndex;
        /// <summary>
        /// Starts as an empty array, so length checks work before any refresh.
        /// </summary>
        private JsonValue mStarEquips = JsonValue.Array();

        public HeroSellEquipModel()
        {

        }

        public int StarIndex
        {
            set { mStarIndex = value; }
            get { return mStarIndex; }
        }

        public JsonValue StarEquips
        {
            set { mStarEquips = value; }
            get { return mStarEquips; }
        }
    }
}
