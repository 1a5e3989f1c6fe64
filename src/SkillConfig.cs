/*
 * Parses one skill row from JSON, where several fields are JSON strings that are parsed a second
 * time. The constructor builds per-star arrays of description values from detailValue, aligned so
 * that its last row falls on the eidolon maximum star, and records which column of those arrays
 * holds the cooldown. GetDetailDescByStar fills the localized description with one star's values
 * and rewrites "&N-&" markers as percentages. GetOriginalValues follows slash-separated paths from
 * levelValuePath into the raw JSON kept in originalValue_ to read the base numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillConfig
{
    private int mId;	//技能编号
    private string mName;	// 名称			
	private string mDesc;	// 技能描述			
	private string mDetailDesc;	// 技能详细描述			
	private JsonValue mDetailValuePath;	// 替换数值路径			
	private JsonValue mDetailValue;	// 满级替换数值			
	private int mPriority;	// 技能优先级			
    private int mSkillType; // 技能类型
    private int mCastWay;	// 施法方式
    private int mIsLong ;   // 远程
    private int mIsMagic;   // 魔法
    private int mCastNum;	// 施法对象数量
    private int mSkillRemainTurns = 0;  //buff未消失时，技能不可放
    private int mBuffType;  // 附加buff类型
    private JsonValue mBuffData; // 技能附加buff类型
    private int mDescDetailLength = 0; // 增加属性数值长度
    private int mBuffId;
    private bool mHaveLvUp;

    protected Dictionary<string, JsonValue> originalValue_;
    protected string[] levelValuePath_;
    //存储每个星级的替换属性
    private Dictionary<int,string[]> mDescDetailMap =new Dictionary<int, string[]>();
    private int mSkillCd = -1;
    private string SKILL_CD_STR = "skillCd";
    /// <summary>
    /// Column of the cooldown inside each per-star array, or -1 when detailValuePath names no
    /// "skillCd".
    /// </summary>
    private int skillCDIndex = -1;
    private int mUnlockStar;

    public SkillConfig (JsonValue json)
	{
   
        originalValue_ = new Dictionary<string, JsonValue>();
        mId = json.Get("skillId").GetInt();
		mName = json.Get ("name").GetString ();
        mUnlockStar = json.Get("unlockStar").GetInt();
		mDesc = json.Get ("desc").GetString ();
		mSkillType = json.Get ("skillType").GetInt ();
		mDetailDesc = json.Get ("detailDesc").GetString ();
		// These columns hold JSON text, so they are parsed again into JsonValue trees.
		mDetailValuePath = JsonUtility.ToObjectFromJS (json.Get ("detailValuePath").GetString ());
		mDetailValue = JsonUtility.ToObjectFromJS (json.Get ("detailValue").GetString ());
        // The number of configured stars, one row each.
        mDescDetailLength = mDetailValue.GetLength();
		// 配置表里有问题
		mCastWay = json.Get ("castWay").GetInt ();
		// 有可能是0
        mSkillCd = json.Get("skillCd").GetInt();
		mBuffData = JsonUtility.ToObjectFromJS (json.Get ("buffData").GetString ());
        mBuffId = mBuffData.Get("buff_kind").GetInt();

        
        JsonValue mLevelValueJson = JsonUtility.ToObjectFromJS(json.Get("levelValuePath").GetString());
        mHaveLvUp = true;

        // Without level paths levelValuePath_ stays null, and GetOriginalValues returns null.
        if (mLevelValueJson == null||mLevelValueJson.IsNull()) {
            mHaveLvUp = false;
        }

        if (mHaveLvUp)
        {
            levelValuePath_ = new string[mLevelValueJson.GetLength()];
            for(int i = 0; i < mLevelValueJson.GetLength(); ++i)
            {
                string ss = mLevelValueJson.Get(i).GetString();
                levelValuePath_[i]=ss;
            }
        }

        // Raw JSON roots that level paths start from. A path whose first segment is not one of
        // these five keys makes the Dictionary indexer throw KeyNotFoundException.
        originalValue_["magicAttackRate"] = json.Get("magicAttackRate");
        originalValue_["skillCd"] = json.Get("skillCd");
        originalValue_["castNum"] = json.Get("castNum");
        originalValue_["valueData"] = json.Get("valueData");
        originalValue_["buffData"] = json.Get("buffData");
        InitDetailValMap();
        InitSkillCDByStar();
    }

    /// <summary>
    /// 技能是否可升级
    /// </summary>
    /// <returns></returns>
    public bool GetHaveLvUp() {
        return mHaveLvUp;
    }

    /// <summary>
    /// 获取技能弹窗的升级信息
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, SkillLevelConfig> GetSkillUpInfo() {

       return SkillManager.GetInstance().GetSkillUpInfoById(mId);
    }
    /// <summary>
    /// 获取技能效果数值
    /// </summary>
    /// <returns></returns>
    public int[] GetOriginalValues()
    {
        if (!mHaveLvUp)
        {
            return null;
        }
        int length = levelValuePath_.Length;
        int[] original = new int[length];
        for (int i = 0; i < length; i++)
        {

            // A path looks like "root/key/key#index". For example, "valueData/value#2" reads
            // originalValue_["valueData"], then "value", then element 2.
            string[] pp = levelValuePath_[i].Split('#');
            string[] levelPara = pp[0].Split('/');
            JsonValue jsoninfo = originalValue_[levelPara[0]];

            for (int j = 1; j < levelPara.Length; j++)
            {
                JsonValue jsonvalue = jsoninfo.Get(levelPara[j]);
                // If the segment is missing, the current node is taken to be JSON text, parsed,
                // and searched again, which reaches into string-encoded fields such as buffData.
                if (jsonvalue == null || jsonvalue.IsNull())
                {
                    jsoninfo = JsonUtility.ToObjectFromJS(jsoninfo.GetString());
                    jsonvalue = jsoninfo.Get(levelPara[j]);
                }
                jsoninfo = jsonvalue;
                
            }
            if (jsoninfo == null || jsoninfo.IsNull())
            {
                // A path that leads to nothing yields 0 rather than failing.
                original[i] = 0;
            }
            else if (pp.Length == 2&&!string.IsNullOrEmpty(pp[1]))
            {
               int levelValue = int.Parse(pp[1]);
               original[i] = jsoninfo.Get(levelValue).GetInt();
            }
            else
            {
                original[i] = jsoninfo.GetInt();
            }
        }
        return original;
    }

    public bool IsRateIndex(int index)
    {
        if (index < levelValuePath_.Length)
        {
            // Paths containing "/value" are the ones reported as rates.
            return levelValuePath_[index].Contains("/value");
        }
        return false;
    }

    /// <summary>
    /// 初始化技能星阶CD
    /// </summary>
    private void InitSkillCDByStar()
    {
        for (int i = 0; i < mDetailValuePath.GetLength(); i++)
        {
            // When several entries match, the last one wins.
            if (mDetailValuePath.Get(i).GetString() == SKILL_CD_STR)
            {
                skillCDIndex = i;
            }
        }
    }
    /// <summary>
    /// 初始化技能星阶描述替换值
    /// </summary>
    private void InitDetailValMap()
    {
        int index = 0;
        // With a maximum star of 5 and three detailValue rows, GetStartStar is 2: stars 1 and 2
        // get empty arrays and the rows go to stars 3, 4 and 5. A start star of zero or less adds
        // no empty entries.
        for (int i = 0; i < GetStartStar(); i++)
        {
            string[]  mValStr = new string[0];
            this.mDescDetailMap[i+1] = mValStr;
            index++;
        }
        for (int j = 0; j < mDetailValue.GetLength(); j++)
        {
            JsonValue starDetail = mDetailValue.Get(j);
            List<string> mValList = new List<string>();
            for (int k = 0; k < starDetail.GetLength(); k++)
            {
                // Nested arrays are flattened into the same list, so one star can supply more
                // placeholders than its row has entries.
                if (starDetail.Get(k).IsArray())
                {
                    for (int t = 0; t < starDetail.Get(k).GetLength(); t++)
                    {
                        mValList.Add(starDetail.Get(k).Get(t).GetInt().ToString());
                    }
                    continue;
                }
                mValList.Add(starDetail.Get(k).GetInt().ToString());
            }
            this.mDescDetailMap[index+1] = mValList.ToArray();
            index++;
        }
    }
    /// <summary>
    /// 包括替换属性
    /// </summary>
    /// <param name="star">Star.</param>
    public string GetDetailDescByStar(int star)
	{
        // Stars with no entry get mDetailDesc back as the raw key, without localization.
        if (mDescDetailMap.Count > 0&& mDescDetailMap.ContainsKey(star))
        {
            // The string[] is passed as the params object[], so each element fills its own {n}
            // placeholder.
            string replaceStr = string.Format(LanguageManager.GetInstance().GetText(mDetailDesc) , mDescDetailMap[star]);
            string[] replaceArray = replaceStr.Split('&');
            foreach(string replaceVal in replaceArray)
            {
                if (replaceVal.Contains("-"))
                {
                    string rStr = replaceVal;
                    // Drops the final character, the '-'. For "&250-&" the segment "250-" becomes
                    // "250", and "&250-&" is replaced with "25%".
                    rStr = rStr.Substring(0, replaceVal.Length-1);
                    if (IsNumber(rStr)) {
                        int rate = int.Parse(rStr);
                        string resultStr = "&" + rate + "-&";
                        string percentStr = ConverseRate(rate);
                        replaceStr = replaceStr.Replace(resultStr, percentStr);
                    }
                   
                }
            }
            // Strips every '&' that was not part of a replaced marker.
            replaceStr = replaceStr.Replace("&", string.Empty);
            return replaceStr;
        }
        return mDetailDesc;
	}
    
    /// <summary>
    ///  技能类型
    ///  1：主动单体 2: 主动群体 3: 被动单体 4:被动群体
    /// </summary>
    /// <returns></returns>
    public int GetSkillType() {
        return mSkillType;
    }

    public string GetDetailDesc() {
        return mDetailDesc;
    }

    public bool IsPassivitySkill()
    {
        if (mDetailValuePath.IsNull())
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// 转换万分比技能为百分比格式
    /// </summary>
    /// <returns>The rate.</returns>
    /// <param name="rate">Rate.</param>
    protected string ConverseRate(int rate)
    {
        // The sign is dropped, so -250 also gives "25%".
        rate = Mathf.Abs(rate);
        // Divides by 1000 and multiplies by 100, so 250 gives 0.25 * 100 = "25%".
        return (rate * 1f / 1000) * 100 + "%";

    }
    private bool IsNumber(string str)
    {
        try
        {
            // int.Parse throws on null, empty, non-numeric or out-of-range text, and each of these
            // cases returns false here.
            int i = int.Parse(str);
            return true;
        }
        catch 
        {
            return false;
        }
    }
	

		//获取技能Id
	public int GetID()
	{		
		return mId ;
	}

		//是主动技能？
	public bool IsMain()
	{
		// IsMain and IsAttached are exact complements on mCastWay.
		return mCastWay == 6;
	}

		//是附加技能
		public bool IsAttached()
		{
			return mCastWay != 6;
		}
		
		// 获取技能名称
		public string GetName()
		{
			return mName;
		}

        public int GetUnlockStar() {
         return mUnlockStar ;
        }

		
		//获取技能描述
		public string GetDesc()
		{
			return mDesc ;
		}
		//技能星级
		public int GetStartStar()
		{
            // Maximum star minus the number of configured rows. It can be zero or negative when
            // the config holds more rows than stars.
            return GlobalConfig.GetInstance().GetEidolonMaxStar() - mDetailValue.GetLength() ;
		}

        /// <summary>
        /// 技能星阶cd
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public int GetSkillCD(int level) {
            if (skillCDIndex != -1)
            {
                // The level must be a star whose array is long enough to have the cooldown column.
                // Stars before the first configured one have empty arrays, so they fail here.
                return int.Parse(mDescDetailMap[level][skillCDIndex]);
            }
            // Without a cooldown column, the fixed "skillCd" value is returned, which may be 0.
            return mSkillCd;
        }

    public int GetBuffId() {
        return mBuffId;
    }

    public int GetBuffFindTargetType() {
        if (mBuffData != null && mBuffData.HasKey("findTargetType"))
        {
            return mBuffData.Get("findTargetType").GetInt();
        }
        // -1 when the buff data has no "findTargetType".
        return -1;
    }
}
