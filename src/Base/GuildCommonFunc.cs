/*
 * Static helpers shared by guild screens: localized text lookups, relative-time labels, level
 * gates for guild activities and modules, item-id classification, JSON and config readers, eidolon
 * sort orders, battle-scene entry and error tips. Most helpers read from singleton managers such
 * as GuildManager, LanguageManager and GameManager at call time, so those managers must be ready,
 * but the helpers keep no state of their own. The only instance state is a pair of fixed index
 * arrays, built once in the private constructor and reached through GetInstance.
 * SetTimeLabelFromCreateAt feeds GetLanguageKeyFromSecond, and the eidolon comparers call
 * GetEidolonConfigFromInfo for their nature tie-break.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
namespace Base
{
    public class GuildCommonFunc
    {
		static private GuildCommonFunc mInstance;
        /// <summary>
        /// Creates the single instance on first call; the constructor is private, so this is the
        /// only way to reach the frame index arrays.
        /// </summary>
        static public GuildCommonFunc GetInstance()
        {
            if (mInstance == null)
                mInstance = new GuildCommonFunc();
            return mInstance;
        }

        /// <summary>
        /// Six-entry permutation of 0 to 5. The getter hands out this same array, so a caller that
        /// writes to it changes what every other caller sees.
        /// </summary>
        private int[] mRightFrameIndex;
        public int[] rightFrameIndex
        {
            get { return mRightFrameIndex; }
        }

        /// <summary>
        /// Holds the same six indices as the right array with each adjacent pair swapped: 0,3
        /// becomes 3,0, 1,4 becomes 4,1 and 2,5 becomes 5,2.
        /// </summary>
        private int[] mLeftFrameIndex;
        public int[] leftFrameIndex
        {
            get { return mLeftFrameIndex; }
        }

		private GuildCommonFunc()
		{
            mRightFrameIndex = new int[] { 0, 3, 1, 4, 2, 5 };
            mLeftFrameIndex = new int[] { 3, 0, 4, 1, 5, 2 };
		}

        /// <summary>
        /// Appends "xx|" num times and then "sxx|" snum times, so num 2 and snum 1 give
        /// "xx|xx|sxx|". Zero or negative counts add nothing.
        /// </summary>
        static public string GetStarString(int num, int snum = 0)
        {
            System.Text.StringBuilder content = new System.Text.StringBuilder();
            for (int i = 0; i < num; ++i)
            {
                content.Append("xx|");
            }

            for (int j = 0; j < snum; ++j)
            {
                content.Append("sxx|");
            }

            return content.ToString();
        }
        
        static public void SetTimeLabelFromCreateAt(UILabel label, long createAt)
        {
            // Elapsed time is current time minus createAt, truncated to int and treated as seconds
            // by GetLanguageKeyFromSecond. A createAt later than now gives a negative value, which
            // falls into the seconds branch.
            int remainHours = (int)(GameManager.GetInstance().GetCurrentTime() - createAt);
            KeyValuePair<string, int> languageData = GetLanguageKeyFromSecond(remainHours);
            // The chosen language text is a format string whose {0} receives the count, for
            // example 3 for three hours.
            label.text = string.Format(LanguageManager.GetInstance().GetText(languageData.Key), languageData.Value.ToString());
        }
        
        // 读取配置文件
        static public JsonValue ReadConfig(string configFileName) {
            // Loads the named JSON config and returns only its "root" node.
            return BJUtility.LoadJsonConfig(configFileName).Get("root");
        }

        // 时间key以及参数
        static public KeyValuePair<string,int> GetLanguageKeyFromSecond(int time)
        {
            // Day is the default bucket, with whole days truncated, and the branches below
            // override it for shorter spans. The upper bounds are inclusive: 45 gives seconds 45,
            // 3600 gives minutes 60, 7200 gives hours 2, 86400 gives hours 24, and 90000 falls
            // through to days 1.
            string key = GuildLanguageString.GetInstance().guild_day_ago;
            int value = (int)(time / 86400f);
            if (time < 60)
            {
		        key = GuildLanguageString.GetInstance().guild_second_ago;
                value = time;
            }
            else if (time <= 3600)
            {
                key = GuildLanguageString.GetInstance().guild_minute_ago;
                value = (int)(time / 60f);
            }
            else if (time <= 3600 * 24)
            {
                key = GuildLanguageString.GetInstance().guild_hour_ago;
                value = (int)(time / 3600f);
            }
            
            return new KeyValuePair<string,int>(key, value);
        }

        static public string GetTextFromKeyArgs(string strKey, string args)
        {
            // The text for strKey is used as a format string, with args as its only argument.
            return string.Format(LanguageManager.GetInstance().GetText(strKey), args);
        }

        static public string GetLanguageString(string strKey)
        {
            return LanguageManager.GetInstance().GetText(strKey);
        }
        
        // 时间戳转换方法
        static public System.DateTime UnixTimeToDateTime(long unixtime)
        {
            // new DateTime(1970, 1, 1) has an unspecified kind, which ToLocalTime treats as UTC,
            // so the Unix seconds come back in the device's local time zone.
            return new System.DateTime(1970, 1, 1).AddSeconds(unixtime).ToLocalTime();
        }

        static public string GetDutyStringFromDuty(GuildDuty duty)
        {
            // Any duty other than president or vice president, unknown values included, maps to
            // the member text.
            string content = string.Empty;

            if (duty == GuildDuty.GUILD_DUTY_PRESIDENT)
            {
                content = LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().guild_duty_president);
            }
            else if (duty == GuildDuty.GUILD_DUTY_VICEPRESIDENT)
            {
                content = LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().guild_duty_vicepresident);
            }
            else
            { 
                content = LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().guild_duty_member);
            }

            return content;
        }

        static public void CreateWeakTipFromKey(string key)
        {
            WeakTipController.Create(GetLanguageString(key), true);
        }

        static public string GetNatureKeyFromNatureType(NatureType type)
        {
            // Types not listed below leave the key as string.Empty.
            string key = string.Empty;
            if (type == NatureType.nature_all)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_alldepartment;
            }
            else if (type == NatureType.nature_bare)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_lightdepartment;
            }
            else if (type == NatureType.nature_dark)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_darkdepartment;
            }
            else if (type == NatureType.nature_fire)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_firedepartment;
            }
            else if (type == NatureType.nature_water)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_waterdepartment;
            }
            else if (type == NatureType.nature_wood)
            {
                key = FakeMagicianLanguageString.GetInstance().fakemagician_title_wooddepartment;
            }

            return key;
        }

        static public int IsActivityOpened(string activityKey)
        {
            int ownerLv = GuildManager.GetInstance().GetGuildInfo().GetGuildLevel();
            // int.MaxValue stays as the required level when activityKey matches none of the
            // titles, so an unknown key reads as not open.
            int targetLv = int.MaxValue;

            // activityKey is compared against the key strings themselves, not against their
            // translated text.
            if (activityKey.Equals(GuildLanguageString.GetInstance().guild_title_worshipincentive))
            {
                targetLv = GuildManager.GetInstance().GetGuildConfig().guildWorshipIncentiveOpenLv;
            }
            else if (activityKey.Equals(GuildLanguageString.GetInstance().guild_title_rainbowfruit))
            { 
                targetLv = GuildManager.GetInstance().GetGuildConfig().guildRainbowOpenLv;
            }
            else if (activityKey.Equals(GuildLanguageString.GetInstance().guild_title_darkhit))
            { 
                targetLv = GuildManager.GetInstance().GetGuildConfig().guildDarkHitOpenLv;
            }
            else if (activityKey.Equals(GuildLanguageString.GetInstance().guild_title_lockdemon))
            {
                targetLv = GuildManager.GetInstance().GetGuildConfig().guildLockDemonOpenLv;
            }
            else if (activityKey.Equals(GuildLanguageString.GetInstance().guild_title_guildboss))
            {
               targetLv =  GuildManager.GetInstance().GetGuildConfig().guildBossOpenLv;
            }

            // A result of 0 means open. Any other value is the level still needed: guild level 3
            // against an opening level of 5 returns 5.
            return ownerLv >= targetLv ? 0 : targetLv;
		}

        static public string GetUnBBCodeString(string str)
        {
            string retValue = str;
            // The first alternative matches a bracketed tag of one to eight characters drawn from
            // hex digits, '-', '/' and the letters s, i, u, r and l, such as "[ff0000]", "[-]",
            // "[/u]" or "[url]". The second matches "[url=...]" with letters and digits only.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"(\[[0-9a-fA-F\-/siurl]{1,8}\])|(\[url=[a-zA-Z0-9]{0,}\])");
            System.Text.RegularExpressions.MatchCollection ms = re.Matches(str);

            foreach(System.Text.RegularExpressions.Match m in ms)
            { 
                // Replace removes every occurrence of the matched text, so a repeated tag is gone
                // after its first match. "[ff0000]Hi[-]" becomes "Hi".
                retValue = retValue.Replace(m.Value, string.Empty);
            }

            return retValue;
        }

        static public bool JudgeWhetherCanOpenModule(int limitlv, bool isShowTip = true)
        {
            int ownLv = GuildManager.GetInstance().GetGuildInfo().GetGuildLevel();
            // A limitlv equal to the guild level counts as open.
            if (limitlv <= ownLv)
            { 
                return true;
            }

            if (isShowTip)
            {
                // The tip text receives limitlv as {0} and the guild's own level as {1}.
                WeakTipController.Create(string.Format(GetLanguageString(GuildLanguageString.GetInstance().guild_tip_module_not_open), limitlv, ownLv), true);
            }
            return false;
        }

        /// <summary>
        /// Reconciles a list of reusable items with the needed count. Indexes the list already has
        /// are refreshed, indexes beyond it are added, and surplus list indexes go to onUnused.
        /// actualNum 5 with listNum 3 refreshes 0 to 2 and adds 3 and 4; actualNum 2 with listNum 4
        /// refreshes 0 and 1 and marks 2 and 3 unused.
        /// </summary>
        static public void ItemReusedFunc(int actualNum, int listNum, System.Action<int> onAdd, System.Action<int> onRefresh, System.Action<int> onUnused)
        {
            for (int i = 0; i < actualNum; ++i)
            {
                if (listNum - 1 < i)
                { 
                    onAdd(i);
                    continue;
                }

                onRefresh(i);
            }

            for (int j = actualNum; j < listNum; ++j)
            {
                onUnused(j);
            }
        }

        static public void EnterBattleScene(JsonValue jsonValue, TBBattleType battleType, JsonValue preUiPath = null)
        {
            // The return navigation path is set only when a non-null, non-JSON-null path is
            // supplied; otherwise SetReductNaviPath is not called.
            if (preUiPath != null && !preUiPath.IsNull())
                ReductionManager.GetInstance().SetReductNaviPath(preUiPath);

            // jsonValue must carry a "battleParam" node. That one node is wrapped, used to pick
            // the scene name and handed to the scene.
            JsonValue battleParam = jsonValue.Get("battleParam");

            // battle initializer
            BaseBattleSceneHandler.Wrap(battleParam);

            // Create battle scene according to the battleParam
            string sceneName = BattleSceneFactory.GetSceneName(battleType, battleParam);
            BattlePlayerScene battleScene = new BattlePlayerScene(battleParam, sceneName);

            battleScene.Init();
            // The last scene is read from HTSceneManager before LoadScene runs, so it records the
            // scene that was current when the battle was requested.
            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(battleScene);
        }

        // 通过物品ID获取类型
        static public ItemIdType GetItemTypeFromId(int itemId)
        {
            // The switch sets Currency for 1001 to 1003. None of the range checks below include
            // those ids, so they never overwrite it, and ids that match nothing stay None. For
            // example, 70005 is Eidolon, 805000 is Equipment, 3012 is ExpPotion and 3105 is
            // HonorItem.
            ItemIdType type = ItemIdType.None;
            switch (itemId)
            {
                case 1001:
                case 1002:
                case 1003:
                    type = ItemIdType.Currency;
                    break;
                default:
                    break;
            }
            
            // eidolon
            if (itemId >= 70000 && itemId <= 70999)
            {
                type = ItemIdType.Eidolon;
            }
            // item_equipment
            else if (itemId >= 800001 && itemId <= 809999)
            {
                type = ItemIdType.Equipment;
            }
            // item_exppotion
            else if (itemId >= 3011 && itemId <= 3019)
            {
                type = ItemIdType.ExpPotion;
            }
            // item_ppPotion
            else if (itemId >= 3041 && itemId <= 3049)
            {
                type = ItemIdType.PpPotion;
            }
            else if ((itemId >= 3301 && itemId <= 3399) || itemId == 3105)
            {
                type = ItemIdType.HonorItem;
            }

            return type;
        }
        
        static public List<KeyValuePair<string, string>> GetEquipBasicProp(int equipId, int step = 0)
        {
            EquipmentBLL equipBLL = new EquipmentBLL();
            // A null property map makes the method return null rather than an empty list, so
            // callers must check for null.
            Dictionary<string, string> prop = equipBLL.GetBasicProp(equipId);

            if (prop == null)
                return null;

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

            foreach (string key in prop.Keys)
            {
                // Each property name is localized through the key "battle_prop_" plus the name and
                // paired with its raw value; entries follow the dictionary's enumeration order.
                list.Add(new KeyValuePair<string, string>(LanguageManager.GetInstance().GetText("battle_prop_" + key), prop[key]));
            }

            return list;
		}

        static public string GetColorString(string content, string color, bool hasColor = true) 
        {
            // With hasColor, "abc" and "ff0000" give "[c][ff0000]abc[-][/c]"; without it the
            // content is returned unchanged.
            return hasColor ? "[c][" + color + "]" + content + "[-][/c]" : content;
        }
        
        static public bool IsEidolonMaxLvAndExp(EidolonInfo eidolonInfo) {
            int lv = eidolonInfo.GetLevel();
            // Reaching the global eidolon max level counts as maxed, whatever the exp.
            if (lv == GlobalConfig.GetInstance().GetEidolonMaxLevel()) {
                return true;
            }

            // Below the global cap, the eidolon also counts as maxed when its level equals the
            // hero's level and its exp is within one of the next level's requirement. If level
            // lv+1 needs 500 exp, an exp of 499 or more returns true.
            if (lv == HeroManager.GetInstance().GetLevel() && eidolonInfo.GetExp() >= EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(),lv +1).GetExp() -1) {
                return true;
            }
            return false;
        }

        static public int[] GetIntArrayFromJson(string key, JsonValue data = null)
        {
            JsonValue json = null;
            // With no data, or data that is JSON null, the key is looked up in the global game
            // values and the resulting string is parsed as JSON; otherwise the key is read from
            // data.
            if (data == null || data.IsNull())
            {
                json = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey(key));
            }
            else {
                json = data.Get(key);
            }

            if (json == null)
                return null;

            // Every element is read with GetInt, so the node is expected to be an array of
            // integers: [3,5,8] becomes {3,5,8}.
            int length = json.GetLength();
            int[] retArray = new int[length];
            for (int i = 0; i < length; ++i)
            { 
                retArray[i] = json.Get(i).GetInt();
            }

            return retArray;
        }

        static public int GetIntFromJson(string key, JsonValue data = null)
        { 
            int val = 0;
            // Only a C# null switches to the global game values. There, a missing or non-numeric
            // value leaves val at 0 because TryParse fails.
            if (data == null)
            {
                int.TryParse(GlobalConfig.GetInstance().GetGameValueByKey(key), out val);
            }
            else {
                val = data.Get(key).GetInt();
            }
            return val;
        }

        static public int GetEqualOrMaxValue(int index, int[] data)
        {
            // Out-of-range indexes, negative ones included, clamp to the last element, so index 7
            // on {10,20,30} returns 30. data must hold at least one element.
            if (index >= 0 && index < data.Length)
            { 
                return data[index];
            }

            return data[data.Length - 1];
        }

        static public int GetNextValeFromSequence(int curData, int[] sequenceData, bool isNext = true)
        {
            if (sequenceData == null)
            { 
                return curData;
            }

            // Finds the first position that holds curData. If curData is absent, or sequenceData
            // is null, curData is returned unchanged.
            int index = -1;
            for (int i = 0; i < sequenceData.Length; ++i)
            { 
                if (sequenceData[i] == curData)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            { 
                return curData;
            }

            int op = isNext ? 1 : -1;
            // Adding Length before the modulo keeps the index non-negative, so the walk wraps both
            // ways: in {1,3,5}, next from 5 gives 1 and previous from 1 gives 5.
            index = (index + op + sequenceData.Length) % sequenceData.Length;
            return sequenceData[index];
        }

        // 获取剩余时间
        static public int GetRemainTime(int targetTime)
        {
            // The result is positive while targetTime is in the future and negative once it has
            // passed; current time is truncated to int first.
            return targetTime - (int)GameManager.GetInstance().GetCurrentTime();
        }

        // 获取属性路径名称
        static public string GetNatureSpriteNameFromNatureId(int natureId)
        {
            // Returns the name of the NatureType member whose value equals natureId, or null when
            // no member has that value.
            return System.Enum.GetName(typeof(NatureType), natureId);
        }

        // 转义 1-7 -> 7,1-6
        static public int ConventDay(int day)
        { 
            // 1 maps to 7, and 2 to 7 map to 1 to 6. Other inputs shift down by one with no range
            // check, so 8 gives 7 and 0 gives -1.
            int tConvent = day - 1;
            if (tConvent == 0)
            {
                tConvent = 7;
            }

            return tConvent;
        }

        // 通过eidolonInfo获取其配置
        static public EidolonConfig GetEidolonConfigFromInfo(EidolonInfo eidolonInfo)
        {
            return EidolonManager.GetInstance().GetEidolonConfig(eidolonInfo.GetEidolonID());
        }

        // 通过星级和等级排序
        static public int SortEidolonByStarLv(EidolonInfo info1, EidolonInfo info2)
        {
            // Comparison for list sorting: higher star comes first, then higher level. It returns
            // 0 when both match, so ties have no guaranteed order.
            if (info1.GetStar() > info2.GetStar())
            {
                return -1;
            }
            
            if (info1.GetStar() < info2.GetStar())
            {
                return 1;
            }
            
            if (info1.GetLevel() > info2.GetLevel())
            {
                return -1;
            }
            
            if (info1.GetLevel() < info2.GetLevel())
            {
                return 1;
            }

            return 0;
        }
        
       
        static public EmbattleItemsSortComparer SortEdiolonList(EmbattleSortType type, JsonValue json = null) {
            // For the normal type, a JSON array must be supplied, because HandlerArg reads its
            // length.
            EmbattleItemsSortComparer comparer = new EmbattleItemsSortComparer(type, json);
            return comparer;
        }

        /// <summary>
        /// IComparer whose order depends on mType; the argument JSON is read once, in the
        /// constructor. Compare returns 0 for any type other than normal and shadowisland.
        /// </summary>
        public class EmbattleItemsSortComparer: IComparer<EidolonInfo> {
            private EmbattleSortType mType;
            private List<int> mNormalArgList;
           
            public EmbattleItemsSortComparer(EmbattleSortType type, JsonValue argJson) {
                mType = type;
                HandlerArg(argJson);
            }
            
            private void HandlerArg(JsonValue json) {
                if (mType == EmbattleSortType.normal) {
                    // Collects the integer ids from the JSON array; eidolons whose ids appear here
                    // sort ahead of the rest.
                    mNormalArgList = new List<int>();
                    for (int i = 0; i < json.GetLength(); i++)
                    {
                        mNormalArgList.Add(json.Get(i).GetInt());
                    }
                }
                else if (mType == EmbattleSortType.shadowisland) {
                    
                }
            }
            
            public int Compare(EidolonInfo obj1, EidolonInfo obj2)
            {
                if (this.mType == EmbattleSortType.normal) {
                    return this.NormalSort(obj1, obj2);
                }
                else if(this.mType == EmbattleSortType.shadowisland) {
                    return this.ShadowislandSort(obj1, obj2);
                }
                return 0;
            }

            private int NormalSort(EidolonInfo obj1, EidolonInfo obj2) {
                // List membership decides only when exactly one of the two is listed. If both or
                // neither are listed, the order falls through to level, star, battle combat,
                // nature and exp, each compared higher-first.
                if (this.mNormalArgList.Contains(obj1.GetEidolonID()) && !this.mNormalArgList.Contains(obj2.GetEidolonID()))
                {
                    return -1;
                }
                
                if (this.mNormalArgList.Contains(obj2.GetEidolonID()) && !this.mNormalArgList.Contains(obj1.GetEidolonID()))
                {
                    return 1;
                }
                
                if (obj1.GetLevel() > obj2.GetLevel())
                {
                    return -1;
                }
                
                if (obj1.GetLevel() < obj2.GetLevel())
                {
                    return 1;
                }
                
                if (obj1.GetStar() > obj2.GetStar())
                {
                    return -1;
                }
                
                if (obj1.GetStar() < obj2.GetStar())
                {
                    return 1;
                }
                
                if (obj1.GetBattleCombat() > obj2.GetBattleCombat()) {
                    return -1;
                }
                
                if (obj1.GetBattleCombat() < obj2.GetBattleCombat()) {
                    return 1;
                }
                
                // Nature is compared as the values returned by GetNature on each eidolon's config;
                // the config is looked up again for each comparison.
                if (GuildCommonFunc.GetEidolonConfigFromInfo(obj1).GetNature() > GuildCommonFunc.GetEidolonConfigFromInfo(obj2).GetNature())
                {
                    return -1;
                }
                
                if (GuildCommonFunc.GetEidolonConfigFromInfo(obj1).GetNature() < GuildCommonFunc.GetEidolonConfigFromInfo(obj2).GetNature())
                {
                    return 1;
                }

                if (obj1.GetExp() > obj2.GetExp()) {
                    return -1;
                }
                
                if (obj1.GetExp() < obj2.GetExp()) {
                    return 1;
                }

                return 0;
            }
            
            private int ShadowislandSort(EidolonInfo obj1, EidolonInfo obj2) {
                
                return 1;
            }
        }
         
        // 先等级后星级后属性，等级高的在前再看星级,星级高的在前在看属性
        static public int SortEidolonByLvStarNatureExp(EidolonInfo obj1, EidolonInfo obj2)
        {
            if (obj1.GetLevel() > obj2.GetLevel())
            {
                return -1;
            }
            if (obj1.GetLevel() < obj2.GetLevel())
            {
                return 1;
            }
            
            if (obj1.GetStar() > obj2.GetStar())
            {
                return -1;
            }

            if (obj1.GetStar() < obj2.GetStar())
            {
                return 1;
            }

            if (GetEidolonConfigFromInfo(obj1).GetNature() > GetEidolonConfigFromInfo(obj2).GetNature())
            {
                return -1;
            }
            if (GetEidolonConfigFromInfo(obj1).GetNature() < GetEidolonConfigFromInfo(obj2).GetNature())
            {
                return 1;
            }

            // Exp is the last tie-break after nature, so 0 is returned only when level, star,
            // nature and exp all match.
            if (obj1.GetExp() > obj2.GetExp())
            {
                return -1;
            }
            if (obj1.GetExp() < obj2.GetExp())
            {
                return 1;
            }
            return 0;
        }

        static public void GlobalErrorWeakTip(JsonValue jsonValue, string defaultTip = "", bool isDefaultTipIsKey = false)
        { 
            // jsonValue must hold an integer "sc" status. -10 always shows the fixed global text,
            // whatever defaultTip is. Any other code shows defaultTip, looked up as a language key
            // when isDefaultTipIsKey is true and shown as written otherwise.
            int sc = jsonValue.Get("sc").GetInt();

            if (sc == -10)
            {
                CreateWeakTipFromKey("global_error_-10");
            }
            else { 
                if (isDefaultTipIsKey)
                {
                    CreateWeakTipFromKey(defaultTip);
                }
                else {
                    WeakTipController.Create(defaultTip, true);
                }
            }
        }
    }
}
