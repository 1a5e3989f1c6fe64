/*
 * Runtime state of one owned spirit, built from a server JSON object by Init. Init copies the
 * scalar fields and fills the fate, rune, skill and talent maps. It then adds skills listed in
 * EidolonConfig that the JSON lacks, as unlearned skills. It builds one EidolonGiftInfo per
 * configured battle prop gift, combining the config order with levels from the JSON
 * "battlePropGift" object. EidolonManager must already hold this spirit's EidolonConfig. The map
 * getters return the live dictionaries, and the by-id lookups throw on unknown keys.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 精灵信息
/// </summary>
public class EidolonInfo
{
    private const string EIDOLON_ICON_PREFIX = "player_icons";   
    private int eidolonId_;
    private int exp_;
    private int level_;
    private int star_;
    /// <summary>
    /// -1 means not computed yet. Init and GetStep fill it from the star.
    /// </summary>
    private int step_ = -1;
    private string landId_;
    private int nodeId_;
    private string guardBuildingId_;
    private int guardBuildingPos_;
    private BattleProp battleProp_ = new BattleProp();
    private Dictionary<int, EidolonRuneInfo> runeInfoMap_ = new Dictionary<int, EidolonRuneInfo>();
    private Dictionary<int, EidolonGiftInfo> giftInfoMap_ = new Dictionary<int, EidolonGiftInfo>();
    private Dictionary<int, BattleSkill> skillsMap_ = new Dictionary<int, BattleSkill>();
    private long guardBeginTime_;
    private int battleCombat_;
    private int runesLevel_;
    private bool mIsTipOpen;
    
    /// <summary>
    /// Raw "battlePropGift" JSON; stays null when the server omits it.
    /// </summary>
    private JsonValue battlePropGift_;
    private List<int> mBattlePropGiftList = new List<int>();
    /// <summary>
    /// Raw fates JSON kept for SetFateInfoMap. It is null if Init saw no "fates".
    /// </summary>
    private JsonValue fates_;
    private Dictionary<string, FateLvInfo> fateInfoMap_ = new Dictionary<string, FateLvInfo>();
    private EidolonMaxStarProp mMaxStarProp;

    /// <summary>
    /// 获取精灵最大星级属性  
    /// mMaxStarProp==null的时候 ,可以通过  EidolonManager.GetInstance().GetEidolonConfig(GetEidolonID()) 获取精灵隐藏属性 
    /// </summary>
    public EidolonMaxStarProp GetEidolonMaxStarProp()
    {
        return mMaxStarProp;
    }

    public void Init(JsonValue json)
    {
        eidolonId_ = json.Get("eidolonId").GetInt();
        exp_ = json.Get("exp").GetInt();
        level_ = json.Get("level").GetInt();
        runesLevel_ = json.Get("runesLevel").GetInt();
        star_ = json.Get("star").GetInt();
        landId_ = json.Get("landId").GetString();
        nodeId_ = json.Get("nodeId").GetInt();
        mMaxStarProp = new EidolonMaxStarProp(json.Get("maxStarProp")); 
        // A missing "isShowTip" counts as 1, so the tip starts open.
        mIsTipOpen = JsonUtility.GetInt(json, "isShowTip",1) > 0;
        guardBuildingId_ = json.Get("guardBuildingId").GetString();
        guardBuildingPos_ = json.Get("guardBuildingPos").GetInt();
        guardBeginTime_ = json.Get("guardBeginTime").GetLong();
        battleCombat_ = json.Get("battleCombat").GetInt();
        battleProp_.Init(json.Get("battleProp"));
        if (!json.Get("fates").IsNull())
        {
              fates_ = json.Get("fates");
            string[] keys= fates_.GetKeys();
            foreach(string key in keys)
            {
                // The maps live across Init calls. A fate already present keeps its old level,
                // while runes, skills and gifts are overwritten by key.
                if (!fateInfoMap_.ContainsKey(key))
                {
                    FateLvInfo flc = new FateLvInfo(key,fates_.Get(key).GetInt() );
                    fateInfoMap_.Add(key, flc);
                }
               
            }
        }

        JsonValue runes = json.Get("runes");
        for (int i = 0; i < runes.GetLength(); i++)
        {
            EidolonRuneInfo pri = new EidolonRuneInfo();
            pri.Init(runes.Get(i).GetInt(), eidolonId_);
            runeInfoMap_[pri.GetId()] = pri;
        }
        // The same variable now holds the "skills" array.
        runes = json.Get("skills");
        for (int i = 0; i < runes.GetLength(); i++)
        {
            BattleSkill s = new BattleSkill();
            s.Init(runes.Get(i));
            skillsMap_[s.GetSkillID()] = s;
        }

        /// 初始化技能
        EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
        for (int i = 0; i < eidolonConfig.GetSkills().Count; i++)
        {
            // Skills missing from the server list get BattleSkill(id), which has level 0 and star
            // −1, so IsLearn is false.
            if (!skillsMap_.ContainsKey(eidolonConfig.GetSkills()[i]))
            {
                skillsMap_[eidolonConfig.GetSkills()[i]] = new BattleSkill(eidolonConfig.GetSkills()[i]);
            }
        }
        // Config order matters: index i selects the open level and interval from GlobalConfig.
        mBattlePropGiftList = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_).GetBattlePropGift();

      
        // Without "battlePropGift" the array holds four nulls, which match no name, so every
        // talent level stays 0.
        string[] strArray = new string[4];
        if (! json.Get("battlePropGift").IsNull())
        {
            battlePropGift_ = json.Get("battlePropGift");
            strArray = battlePropGift_.GetKeys();
        }
       
        for (int i = 0; i < mBattlePropGiftList.Count; i++)
        {
            EidolonGiftInfo eidolonGiftInfo = new EidolonGiftInfo();
            int openLv = GlobalConfig.GetInstance().GetTalentOpenLv(i);
            int intervalLv = GlobalConfig.GetInstance().GetGiftPropIntervalLv(i);
            int openKey = mBattlePropGiftList[i];
            string talentName = string.Empty;
            int talentLv = 0;

            // talentName becomes the BattlePropEnum member name whose value equals openKey, or
            // stays empty if none does.
            foreach (BattlePropEnum my in Enum.GetValues(typeof(BattlePropEnum)))
            {
                if ((int)my == openKey)
                {
                    talentName = Enum.GetName(typeof(BattlePropEnum), (int)my);
                    break;
                }
            }

            for (int j = 0; j < strArray.Length; j++)
            {
                if (strArray[j] == talentName)
                {
                    // The talent level is read from the JSON by that member name.
                    talentLv = GetBattlePropGift().Get(talentName).GetInt();
                    break;
                }
            }

            // The current star is passed as needStarLv. Gift states use the level at this moment,
            // and SetLevel does not recompute them.
            eidolonGiftInfo.Init(GetStar(), openKey, talentName, talentLv, openLv, GetLevel(), intervalLv);
            giftInfoMap_[eidolonGiftInfo.GetGiftType()] = eidolonGiftInfo;
        }

        ///计算step
        step_ = EidolonTool.GetStarQuality(star_);
      
    }

    public int GetQuality()
    {
        EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
        return eidolonConfig.GetQuality();
    }

    /// <summary>
    /// 符文等级
    /// </summary>
    public int GetRuneLv()
    {
        return runesLevel_;
    }

    public Dictionary<string, FateLvInfo> GetFateInfoMap()
    {
        return fateInfoMap_;
    }
    public void SetFateInfoMap(string FateId)
    {
        // Needs fates_ from Init. An existing entry is not updated; the new level is added only
        // for an absent id.
        FateLvInfo fid = new FateLvInfo(FateId, fates_.Get(FateId).GetInt());
        if (!fateInfoMap_.ContainsKey(FateId))
        {
            fateInfoMap_.Add(FateId, fid);
        } 
    }

    public FateLvInfo GetFateLvInfoByFateId(string FateId)
    {
        // Returns null for an unknown fate id.
        if (fateInfoMap_.ContainsKey(FateId))
        {
           return fateInfoMap_[FateId];
        }
       return null;
    }
    
    /// <summary>
    /// 获取精灵性格
    /// </summary>
    /// <returns></returns>
    public int GetNature()
    {
        EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId_);
        return eidolonConfig.GetNature();
    }

    public int GetEidolonID()
    {
        return eidolonId_;
    }

    public int GetExp()
    {
        return exp_;
    }

    public void Addexp(int val)
    {
        // Only adds to exp; the level is not changed here.
        exp_ += val;
    }

    public void SetExp(int val)
    {
        exp_ = val;
    }

    public int GetLevel()
    {
        return level_;
    }

    public void SetLevel(int val)
    {
        level_ = val;
    }

    public int GetStar()
    {
        return star_;
    }

    /// <summary>
    /// 获取品级
    /// </summary>
    /// <returns></returns>
    public int GetStep()
    {
        if (step_ == -1)
        {
            step_ = EidolonTool.GetStarQuality(star_);
        }
        return step_;
    }

    public bool IsTipOpen()
    {
        return mIsTipOpen;
    }

    public void SetIsTipOpen(bool isTipOpen)
    {
        mIsTipOpen = isTipOpen;
    }
    
    public string GetLandId()
    {
        return landId_;
    }

    public int GetNodeId()
    {
        return nodeId_;
    }

    public string GetGuardBuildingId()
    {
        return guardBuildingId_;
    }

    /// <summary>
    /// 设置驻守建筑
    /// </summary>
    public void SetGuardBuildingId(string buildId )
    {
        guardBuildingId_ = buildId;
    }

    /// <summary>
    /// 设置驻守建筑位置
    /// </summary>
    public void SetGuardBuildingPos(int pos)
    {
        guardBuildingPos_ = pos;
    }

    /// <summary>
    /// 获取驻守坑位
    /// </summary>
    public int GetGuardBuildingPos()
    {
        return guardBuildingPos_;
    }
    public long GetGuardBeginTime()
    {
        return guardBeginTime_;
    }

    public int GetBattleCombat()
    {
        return battleCombat_;
    }

    public JsonValue GetBattlePropGift()
    {
        return battlePropGift_;
    }

    public BattleProp GetBattleProp()
    {
        return battleProp_;
    }

    /// <summary>
    /// 技能信息
    /// </summary>
    public Dictionary<int, BattleSkill> GetSkills()
    {
        return skillsMap_;
    }

    public BattleSkill GetSkillBySkillID(int skillid)
    {
        // The indexer throws KeyNotFoundException for an unknown skill id. The rune and gift
        // lookups below do the same.
        return skillsMap_[skillid];
    }

    /// <summary>
    /// 获取符文信息
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, EidolonRuneInfo> GetRuneInfo()
    {
        return runeInfoMap_;
    }

    public Dictionary<int, EidolonGiftInfo> GetGiftInfo()
    {
        return giftInfoMap_;
    }

    /// <summary>
    /// 获取符文信息
    /// </summary>
    /// <returns></returns>
    public EidolonRuneInfo GetRuneInfoByRuneId(int id)
    {
        return runeInfoMap_[id];
    }

    public EidolonGiftInfo GetGiftInfoByGiftType(int type)
    {
        return giftInfoMap_[type];
    }

    /// <summary>
    /// 获取key
    /// </summary>
    /// <returns></returns>
    public string GetKeyFormat()
    {
        // Key of id, star and step, e.g. "1001_3_2".
        var key = eidolonId_.ToString() + "_" + star_.ToString() + "_" + step_.ToString();
        return key;
    }

    public string GetNextKeyFormat()
    {
        // Key of the next star, e.g. id 1001 at star 3 gives "1001_4".
        var key = eidolonId_.ToString() + "_" + (star_+1).ToString();
        return key;
    }

    /// <summary>
    /// 获取精灵图集
    /// </summary>
    public static string GetAtlasName()
    {
        return GetAtlasName(false);
    }
    /// <summary>
    /// 获取精灵灰白图集
    /// </summary>
    public static string GetGrayAtlasName()
    {
        return GetAtlasName(true);
    }
    /// <summary>
    /// 获取指定精灵图集
    /// </summary>
    public static string GetAtlasName(bool isGray)
    {
        return isGray ? "player_icons_gray" : EIDOLON_ICON_PREFIX;
    }

    public bool IsMaxLv()
    {
        int maxLv =   GlobalConfig.GetInstance().GetEidolonMaxLevel();
        // True at or above the configured maximum level.
        if(level_ >= maxLv )
        {
            return true;
        }
        return false;
    }

    public int GetMaxStar()
    {
        return GlobalConfig.GetInstance().GetEidolonMaxStar();
    }
}
