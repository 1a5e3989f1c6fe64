/*
 * Holds one friend record parsed from server JSON and keeps a bit set of which displayed fields
 * changed. The two RefreshData overloads and the Reset* setters compare old and new values and set
 * one bit per changed group. They then pass the bits to refreshCallback, and reading the bits
 * clears them. redLock, when set, freezes isRed against every refresh and reset. ToJson and
 * ToFriendInfo write the fields back under the server's key names.
 */
namespace Base
{
    using UnityEngine;

    public class FriendData{

        public string gpId { get; private set; }
        public string name { get; private set; }
        public int sex { get; private set; }
        public int icon { get; private set; }
        public int level { get; private set; }
        public int lastLoginTime { get; private set; }
        public int vipLevel { get; private set; }

        public int hasPp { get; private set; }
        public int getV { get; private set; }
        public int sendV { get; private set; }

        public bool isRed { get; private set; }
        public int battlePower { get; private set; }

        //to child_control
        private int state;

        public int mRank { get; private set; }
        public SystemDelegate.IntDelegate refreshCallback;
        public bool redLock;
        public string mGuildName { get; private set; }

        public string mCoupleName { get; private set; } 

        /// <summary>
        /// Optional keys get defaults: sex 1 when heroId is missing, -1 for lastLoginTime and
        /// vipLevel, and an empty coupleName. Any other missing optional key leaves the property at
        /// zero, false or null.
        /// </summary>
        public FriendData(JsonValue json)
        {
            gpId = json.Get("gpId").GetString();
            name = json.Get("name").GetString();
            if (json.HasKey("heroId"))
            {
                sex = json.Get("heroId").GetInt();
            }
            else
            {
                sex = 1;
            }
            icon = json.Get("icon").GetInt();
            level = json.Get("level").GetInt();
            if (json.HasKey("fromLastUpdateTime"))
            {
                lastLoginTime = json.Get("fromLastUpdateTime").GetInt();
            }
            else
            {
                lastLoginTime = -1;
            }
            if (json.HasKey("vipLevel"))
            {
                vipLevel = json.Get("vipLevel").GetInt();
            }
            else
            {
                vipLevel = -1;
            }
            //--recommend---------
            if (json.HasKey("hasPp"))
            {
                hasPp = json.Get("hasPp").GetInt();
            }
            if (json.HasKey("hasRece"))
            {
                getV = json.Get("hasRece").GetInt();
            }
            if (json.HasKey("hasGive"))
            {
                sendV = json.Get("hasGive").GetInt();
            }

            //--blackList---------
            if (json.HasKey("isRed") && !redLock)
            {
                isRed = json.Get("isRed").GetBoolean();
            }

            if (json.HasKey("battleCombat"))
            {
                battlePower = json.Get("battleCombat").GetInt();
            }

            if (json.HasKey("arenaRank"))
            {
                mRank = json.Get("arenaRank").GetInt();
            }

            if (json.HasKey("societyName"))
            {
                mGuildName = json.Get("societyName").GetString();
            }
            
            if (json.HasKey("coupleName"))
            {
                mCoupleName = json.Get("coupleName").GetString();
            }
            else
            {
                mCoupleName = string.Empty;
            }

            // No change bits are pending for a freshly parsed record.
            state = 0;  //to child_control
        }

        //return value and reset state.
        public int GetState()
        {
            int stateCache = state;
            state = 0;
            return stateCache;
        }

        /// <summary>
        /// Bits set: 0x02 name, 0x08 icon, 0x10 level, 0x20 last login, 0x40 vip, 0x80 any of
        /// hasPp, getV or sendV, and 0x100 isRed. A name and level change yields 0x12, which is 18.
        /// battlePower, mRank and mGuildName are copied without a bit. sex and mCoupleName are left
        /// as they are.
        /// </summary>
        public void RefreshData(FriendData data)
        {
            string newName = data.name;
            // The name is only replaced when the current one is non-null. The JSON overload below
            // also fills a null name.
            if (name != null && newName != name)
            {
                name = newName;
                state |= 0x02;
            }

            int newIconValue = data.icon;
            if (icon != newIconValue)
            {
                icon = newIconValue;
                state |= 0x08;
            }

            int newLevel = data.level;
            if (level != newLevel)
            {
                level = newLevel;
                state |= 0x10;
            }

            int newLast = data.lastLoginTime;
            // A source value of -1, the constructor's value for a missing key, never overwrites
            // the stored time.
            if (lastLoginTime != newLast && newLast != -1)
            {
                lastLoginTime = newLast;
                state |= 0x20;
            }

            int newVip = data.vipLevel;
            if (vipLevel != newVip)
            {
                vipLevel = newVip;
                state |= 0x40;
            }

            int newHasPp = data.hasPp;
            if (hasPp != newHasPp)
            {
                hasPp = newHasPp;
                state |= 0x80;
            }

            // hasPp, getV and sendV share bit 0x80, so the callback cannot tell which of the three
            // changed.
            int newGetV = data.getV;
            if (getV != newGetV)
            {
                getV = newGetV;
                state |= 0x80;
            }

            int newSendV = data.sendV;
            if (sendV != newSendV)
            {
                sendV = newSendV;
                state |= 0x80;
            }

            if (!redLock)
            {
                bool newIsRed = data.isRed;
                if (isRed != newIsRed)
                {
                    isRed = newIsRed;
                    state |= 0x100;
                }
            }

            battlePower = data.battlePower;

            mRank = data.mRank;

            mGuildName = data.mGuildName;
            
            // GetState clears the bits before the callback runs. Changes made inside the callback
            // start a fresh set.
            if (refreshCallback != null)
            {
                int resetState = GetState();
                refreshCallback(resetState);
            }
        }

        /// <summary>
        /// Unlike the other overload, the name, icon and level keys are required, and every
        /// optional field is only compared when its key is present. A present fromLastUpdateTime is
        /// taken even when it is -1. coupleName is not read.
        /// </summary>
        public void RefreshData(JsonValue json)
        {

            string newName = json.Get("name").GetString();
            if (name == null || newName != name)
            {
                name = newName;
                state |= 0x02;
            }

            int newIconValue = json.Get("icon").GetInt();
            if (icon != newIconValue)
            {
                icon = newIconValue;
                state |= 0x08;
            }

            int newLevel = json.Get("level").GetInt();
            if (level != newLevel)
            {
                level = newLevel;
                state |= 0x10;
            }

            if (json.HasKey("fromLastUpdateTime"))
            {
                int newLast = json.Get("fromLastUpdateTime").GetInt();
                if (lastLoginTime != newLast)
                {
                    lastLoginTime = newLast;
                    state |= 0x20;
                }
            }

            if (json.HasKey("vipLevel"))
            {
                int newVip = json.Get("vipLevel").GetInt();
                if (vipLevel != newVip)
                {
                    vipLevel = newVip;
                    state |= 0x40;
                }
            }

            if (json.HasKey("hasPp"))
            {
                int newHasPp = json.Get("hasPp").GetInt();
                if (hasPp != newHasPp)
                {
                    hasPp = newHasPp;
                    state |= 0x80;
                }
            }
            if (json.HasKey("hasRece"))
            {
                int newGetV = json.Get("hasRece").GetInt();
                if (getV != newGetV)
                {
                    getV = newGetV;
                    state |= 0x80;
                }
            }
            if (json.HasKey("hasGive"))
            {
                int newSendV = json.Get("hasGive").GetInt();
                if (sendV != newSendV)
                {
                    sendV = newSendV;
                    state |= 0x80;
                }
            }
            if (json.HasKey("isRed") && !redLock)
            {
                bool newIsRed = json.Get("isRed").GetBoolean();
                if (isRed != newIsRed)
                {
                    isRed = newIsRed;
                    state |= 0x100;
                }
            }

            if (json.HasKey("battleCombat"))
            {
                battlePower = json.Get("battleCombat").GetInt();
            }
            if (json.HasKey("arenaRank"))
            {
                mRank = json.Get("arenaRank").GetInt();
            }
            if (json.HasKey("societyName"))
            {
                mGuildName = json.Get("societyName").GetString();
            }

            if (refreshCallback != null)
            {
                int resetState = GetState();
                refreshCallback(resetState);
            }
        }

        /// <summary>
        /// Each Reset* setter does nothing when the value is unchanged. Otherwise it sets its bit
        /// and notifies refreshCallback straight away with the cleared bits.
        /// </summary>
        public void ResetLastTime(int lastTime)
        {
            if (lastTime != lastLoginTime)
            {
                lastLoginTime = lastTime;
                state |= 0x20;
                if (refreshCallback != null)
                {
                    int resetState = GetState();
                    refreshCallback(resetState);
                }
            }
        }

        public void ResetGetV(int newValue)
        {
            if (getV != newValue)
            {
                getV = newValue;
                state |= 0x80;
                if (refreshCallback != null)
                {
                    int resetState = GetState();
                    refreshCallback(resetState);
                }
            }
        }

        public void ResetSendV(int newValue)
        {
            if (sendV != newValue)
            {
                sendV = newValue;
                state |= 0x80;
                if (refreshCallback != null)
                {
                    int resetState = GetState();
                    refreshCallback(resetState);
                }
            }
        }

        /// <summary>
        /// While redLock is set, the change is ignored entirely.
        /// </summary>
        public void ResetIsRed(bool newState)
        {
            if (isRed != newState && !redLock)
            {
                isRed = newState;
                state |= 0x100;
                if (refreshCallback != null)
                {
                    int resetState = GetState();
                    refreshCallback(resetState);
                }
            }
        }


        /// <summary>
        /// Writes only the identity and display subset: gpId, name, icon, level and isRed.
        /// </summary>
        public JsonValue ToJson()
        {
            JsonValue json = new JsonValue();

            json.Add("gpId", gpId);
            json.Add("name", name);
            json.Add("icon", icon);
            json.Add("level", level);
            json.Add("isRed", isRed);
            return json;
        }

        /// <summary>
        /// Rebuilds the server-side shape, mapping getV to "hasRece", sendV to "hasGive",
        /// battlePower to "battleCombat", mRank to "arenaRank" and sex to "heroId". FriendInfo is
        /// then constructed from that JSON. isRed is not included.
        /// </summary>
        public FriendInfo ToFriendInfo()
        {
            JsonValue json = new JsonValue();

            json.Add("gpId", gpId);
            json.Add("icon", icon);
            json.Add("level", level);
            json.Add("battleCombat", battlePower);
            json.Add("fromLastUpdateTime", lastLoginTime);
            json.Add("name", name);
            json.Add("hasPp", hasPp);
            json.Add("hasRece", getV);
            json.Add("hasGive", sendV);
            json.Add("vipLevel", vipLevel);
            json.Add("arenaRank", mRank);
            // societyName is omitted when the guild name is null or empty. coupleName is always
            // written.
            if (!string.IsNullOrEmpty(mGuildName))
            {
                json.Add("societyName", mGuildName);
            }
            json.Add("heroId", sex);
            json.Add("coupleName", mCoupleName);

            FriendInfo newInfo = new FriendInfo(json);

            return newInfo;
        }

    }
}
