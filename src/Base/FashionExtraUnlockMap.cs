/*
 * Indexes extra-property configs by their unlock level.
 */
using System.Collections.Generic;

namespace Base
{
    public class FashionExtraUnlockMap
    {
        private Dictionary<int, FashionExtraConfig> mUnlockMap = new Dictionary<int, FashionExtraConfig>();

        public FashionExtraUnlockMap()
        {
        }

        /// <summary>
        /// Keeps only the first config for each unlock level; later configs with the same level are
        /// ignored.
        /// </summary>
        public void PutUnlockMap(FashionExtraConfig config)
        {
            if(!mUnlockMap.ContainsKey(config.unlockLevel))
            {
                mUnlockMap[config.unlockLevel] = config;
            }
        }

        public Dictionary<int, FashionExtraConfig> GetUnlockMap()
        {
            return mUnlockMap;
        }
    }
}
