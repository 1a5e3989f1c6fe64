/*
 * Holds one extra-property row: the level that unlocks it and one property type and value. Init
 * must run after the properties are set, because it builds the BattleProp from them; before that,
 * GetBattleProp returns null.
 */
using Newtonsoft.Json;

namespace Base
{
    public class FashionExtraConfig
    {
        public int id { get; set; }
        public int unlockLevel { get; set; }
        public int propType { get; set; }
        public string propVal { get; set; }

        private BattleProp mBattleProp;

        public void Init()
        {
            mBattleProp = new BattleProp();
            mBattleProp.InitProp(propType, propVal);
        }

        public int GetId()
        {
            return id;
        }

        public int GetUnlockLevel()
        {
            return unlockLevel;
        }

        public BattleProp GetBattleProp()
        {
            return mBattleProp;
        }
    }
}
