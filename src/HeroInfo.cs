/*
 * Builds one hero's state from a server JSON object whose fields sit under a "hero" key, then
 * serves that state through getters and a few setters. The constructor reads the scalar stats and
 * fills maps of skills, runes, gift properties and fates, plus a fashion list. It then adds any
 * skills from the hero's config in HeroManager that the server did not send. Each gift entry is
 * built by matching a property index to its BattlePropEnum name and looking that name up in the
 * "battlePropGift" object. Level, star and suit id later drive lookups such as experience within
 * the current level, the next star, and the suit's model or nature.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroInfo
{
    private const string HERO_MODEL_PATH = "Charactor/player";
    private int charactorId_;
    private int exp_;
    private int level_;
    private int star_;
    private int suitId_;
    private JsonValue suit_;
    private int nature_;
    private int isLong_;
    private int battleType_;
    private int isHero_;
    private int battleCombat_;
    private int dragonId_;
    private int runesLevel_;
    private JsonValue battlePropGift_;
    private JsonValue battleJson_;
    private BattleProp battleProp_ = new BattleProp();
    private bool isUpgrade_;
    /// <summary>
    /// 阶级
    /// </summary>
    private int starStep_ = -1;
    /// <summary>
    /// 星星差
    /// </summary>
    private const int STAR_DIFF = 1;
    //技能列表
    private Dictionary<int, BattleSkill> skillsMap_ = new Dictionary<int, BattleSkill>();
    /// <summary>
    /// Keyed by the value each EidolonGiftInfo reports from GetGiftType, so a later entry with the
    /// same key replaces an earlier one.
    /// </summary>
    private Dictionary<int, EidolonGiftInfo> giftInfoMap_ = new Dictionary<int, EidolonGiftInfo>();
    /// <summary>
    /// Gift property indices in server order; an index's position selects its open level and level
    /// interval from GlobalConfig.
    /// </summary>
    private List<int> mBattlePropGiftList = new List<int>();
    private Dictionary<int, EidolonRuneInfo> runeInfoMap_ = new Dictionary<int, EidolonRuneInfo>();
    private JsonValue fates_;
    /// <summary>
    /// Keyed by fate id; an entry is added once and never replaced by this class.
    /// </summary>
    private Dictionary<string, FateLvInfo> fateInfoMap_ = new Dictionary<string, FateLvInfo>();
    /// <summary>
    /// Fashion ids in first-seen order, with duplicates dropped by InitFashions.
    /// </summary>
    private List<int> fashions = new List<int>();
    public HeroInfo(JsonValue json)
    {
        JsonValue jsonBase = json.Get("hero");
        charactorId_ = jsonBase.Get("heroId").GetInt();
        exp_ = jsonBase.Get("exp").GetInt();
        runesLevel_ = jsonBase.Get("runesLevel").GetInt();
        level_ = jsonBase.Get("level").GetInt();
        star_ = jsonBase.Get("star").GetInt();
        suitId_ = jsonBase.Get("suitId").GetInt();
        suit_ = jsonBase.Get("suit");
        nature_ = jsonBase.Get("nature").GetInt();
        isLong_ = jsonBase.Get("isLong").GetInt();
        battleType_ = jsonBase.Get("battleType").GetInt();
        isHero_ = jsonBase.Get("isHero").GetInt();
        battleCombat_ = jsonBase.Get("battleCombat").GetInt();
        dragonId_ = jsonBase.Get("dragonId").GetInt();
        // The same "battleProp" node is parsed into battleProp_ and also kept raw for
        // GetBattleJson; SetBattleProp replaces only the parsed copy.
        battleProp_.Init(jsonBase.Get("battleProp"));
        battleJson_ = jsonBase.Get("battleProp");
        JsonValue skillsJson = jsonBase.Get("skills");
        for (int i = 0; i < skillsJson.GetLength(); i++)
        {
            BattleSkill skill = new BattleSkill();
            skill.Init(skillsJson.Get(i));
            // Skills are keyed by skill id, so a repeated id keeps the last one in the array.
            skillsMap_[skill.GetSkillID()] = skill;
        }



        // Configured skills the server did not send get a default BattleSkill built from the id
        // alone, while server-sent skills are left as they are.
        HeroConfig hConfig = HeroManager.GetInstance().GetHeroConfigById(charactorId_);
        for (int i = 0; i < hConfig.GetSkills().Count; i++)
        {
            int sId = hConfig.GetSkills()[i];
            if (!skillsMap_.ContainsKey(sId))
            {
                skillsMap_[sId] = new BattleSkill(sId);
            }
        }

        // "pp" is read from the outer object, not from "hero", and is passed to KnapsackManager
        // only when it is present and not null.
        if (json.Get("pp") != null && !json.Get("pp").IsNull())
        {
            KnapsackManager.GetInstance().SetPp(json.Get("pp").GetInt());
        }


        JsonValue runeJson = jsonBase.Get("runes");
        for (int i = 0; i < runeJson.GetLength(); i++)
        {
            EidolonRuneInfo runeInfo = new EidolonRuneInfo();
            // Each rune arrives as a bare int and is initialised with the hero id; the map key is
            // whatever GetId returns.
            runeInfo.Init(runeJson.Get(i).GetInt(), charactorId_);
            runeInfoMap_[runeInfo.GetId()] = runeInfo;
        }

        //神将基因
        JsonValue battlePropGiftIndex = jsonBase.Get("battlePropGiftIndexInfo");
        // The index list may arrive either as an array or as a string of JS-style text, which is
        // parsed into a JsonValue before it is read.
        if (!battlePropGiftIndex.IsArray())
        {
            battlePropGiftIndex = JsonUtility.ToObjectFromJS(battlePropGiftIndex.GetString()); 
        }
        for (int i = 0; i < battlePropGiftIndex.GetLength(); i++)
        {
            mBattlePropGiftList.Add(battlePropGiftIndex.Get(i).GetInt());
        }

        // When "battlePropGift" is null, this array keeps four null entries, no enum name matches
        // them, every gift value stays 0 and battlePropGift_ stays unset.
        string[] gifts = new string[4];
        if (!jsonBase.Get("battlePropGift").IsNull())
        {
             battlePropGift_ = jsonBase.Get("battlePropGift");
            gifts = battlePropGift_.GetKeys(); 
        }
      

        for (var i = 0; i < mBattlePropGiftList.Count; i++)
        {
            EidolonGiftInfo giftInfo = new EidolonGiftInfo();
            // The gift's position i, not its property value, decides its open level and level
            // interval.
            int openlv = GlobalConfig.GetInstance().GetTalentOpenLv(i);
            int lvIntervel = GlobalConfig.GetInstance().GetGiftPropIntervalLv(i);
            int prop = mBattlePropGiftList[i];
            string giftType = string.Empty;
            int giftValue = 0;
            // Finds the enum member whose integer equals prop and takes its name as the gift type;
            // when none matches, giftType stays empty and no value is found below.
            foreach (BattlePropEnum e in Enum.GetValues(typeof(BattlePropEnum)))
            {
                if ((int)e == prop)
                {
                    giftType = Enum.GetName(typeof(BattlePropEnum), (int)e);
                    break;
                }
            }
            // A value is read only when the gift object has a key equal to the enum name;
            // otherwise giftValue remains 0.
            for (var j = 0; j < gifts.Length; j++)
            {
                if (gifts[j] == giftType)
                {
                    giftValue = GetBattlePropGift().Get(giftType).GetInt();
                    break;
                }
            }
            // Star and level are captured as they are now, so later SetLevel calls do not change
            // the gift info already built.
            giftInfo.Init(GetStar(), prop, giftType, giftValue, openlv, GetLevel(), lvIntervel);
            giftInfoMap_[giftInfo.GetGiftType()] = giftInfo;
        }


        // The fates object maps each fate id to an int that is passed to FateLvInfo along with the
        // id.
        if (!jsonBase.Get("fates").IsNull())
        {
            fates_ = jsonBase.Get("fates");
            foreach (string id in fates_.GetKeys())
            {
                if (!fateInfoMap_.ContainsKey(id))
                {
                    FateLvInfo fInfo = new FateLvInfo(id, fates_.Get(id).GetInt());
                    fateInfoMap_.Add(id, fInfo);
                }
            }
        }
        // Computed here, so GetStep's lazy branch only runs if starStep_ is still -1.
        starStep_ = EidolonTool.GetStarQuality(star_);
        InitFashions(jsonBase);
    }
    void InitFashions(JsonValue json)
    {
        // Read from the "hero" object; an id seen before is skipped.
        JsonValue jsonValue = json.Get("fashionIds");
        for (int i = 0; i < jsonValue.GetLength(); i++)
        {
            int index = jsonValue.Get(i).GetInt();
            if (!fashions.Contains(index))
            {
                fashions.Add(index);
            }
        }
    }
    public List<int> GetFashions()
    {
        return fashions;
    }
    public Dictionary<string, FateLvInfo> GetFateInfoMap()
    {
        return fateInfoMap_;
    }
    public int GetRuneLv()
    {
        return runesLevel_;
    }

    /// <summary>
    /// The level comes from the fates object stored at construction, and an id that is already
    /// present keeps its existing entry.
    /// </summary>
    public void SetFateInfoMap(string FateId)
    {
        FateLvInfo fInfo = new FateLvInfo(FateId, fates_.Get(FateId).GetInt());
        if (!fateInfoMap_.ContainsKey(FateId))
        {
            fateInfoMap_.Add(FateId, fInfo);
        }
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public FateLvInfo GetFateLvInfoByFateId(string FateId)
    {
        if (fateInfoMap_.ContainsKey(FateId))
        {
            return fateInfoMap_[FateId];
        }
        return null;
    }

    public Dictionary<int, EidolonGiftInfo> GetGiftInfo()
    {
        return giftInfoMap_;
    }

    /// <summary>
    /// Uses the indexer, so an unknown type throws KeyNotFoundException.
    /// </summary>
    public EidolonGiftInfo GetGiftInfoByGiftType(int type)
    {
        return giftInfoMap_[type];
    }

    /// <summary>
    /// 基因属性加成
    /// </summary>
    public JsonValue GetBattlePropGift()
    {
        return battlePropGift_;
    }
    
    /// <summary>
    /// 获得阶
    /// </summary>
    public int GetStep()
    {
        // -1 marks "not yet computed"; the step is then derived from the current star and cached.
        if (starStep_ == -1)
        {
            starStep_ = EidolonTool.GetStarQuality(star_);
        }
        return starStep_;
    }

    public Dictionary<int, EidolonRuneInfo> GetRuneInfo()
    {
        return runeInfoMap_;
    }
    /// <summary>
    /// Throws KeyNotFoundException for an id not among the hero's runes.
    /// </summary>
    public EidolonRuneInfo GetRuneInfoByRuneId(int id)
    {
        return runeInfoMap_[id];
    }

    public JsonValue GetBattleJson()
    {
        return battleJson_;
    }
    /// <summary>
    /// 获得技能列表
    /// </summary>
    /// <returns> BattleSkill  id</returns>
    public Dictionary<int, BattleSkill> GetSkillList()
    {
        return skillsMap_;
    }
    /// <summary>
    /// 获得英雄id
    /// </summary>
    /// <returns> int  charactorId_</returns>
    public int GetCharactorId()
    {
        return charactorId_;
    }

    /// <summary>
    /// 获得经验值
    /// </summary>
    /// <returns> int</returns>
    public int GetExp()
    {
        // Above level 1, returns experience within the current level: the total minus
        // HeroManager's value for this hero and level, e.g. total 1500 with 1200 for level 3 gives
        // 300. At level 1 or below, the total is returned as is.
        if (GetLevel() > 1)
        {
            int preExp = exp_ - HeroManager.GetInstance().GetHeroLevelExp(GetCharactorId(), GetLevel());
            return preExp;
        }
        return exp_;

    }
    /// <summary>
    /// 设置经验
    /// </summary>
    public void SetExp(int val)
    {
        exp_ = val;
    }
    /// <summary>
    /// 添加经验
    /// </summary>
    public void AddExp(int exp)
    {
        // Adds to the stored total, not to the per-level figure GetExp returns, and the level is
        // not recalculated.
        exp_ += exp;
    }
    /// <summary>
    /// 等级
    /// </summary>
    /// <returns> int</returns>
    public int GetLevel()
    {
        return level_;
    }
    /// <summary>
    /// 设置level
    /// </summary>
    public void SetLevel(int val)
    {
        level_ = val;
    }
    /// <summary>
    /// 星级
    /// </summary>
    /// <returns> int</returns>
    public int GetStar()
    {
        return star_;
    }
    /// <summary>
    /// 返回下一星级 升星淬炼需要
    /// </summary>
    public int GetNextStar()
    {
        // Capped at HeroManager's maximum star, e.g. with a maximum of 5, star 4 gives 5 and star
        // 5 stays 5.
        if (star_ >= HeroManager.GetInstance().GetHeroMaxStar())
        {
            return star_;
        }
        return star_ + HeroInfo.STAR_DIFF;
    }
    /// <summary>
    ///  階
    /// </summary>
    public int GetStarStep()
    {
        return starStep_;
    }
    /// <summary>
    /// 套装Id
    /// </summary>
    /// <returns>int</returns>
    public int GetSuitId()
    {
        return suitId_;
    }
    /// <summary>
    /// 设置套装Id
    /// </summary>
    public void SetSuitId(int val)
    {
        suitId_ = val;
    }
    /// <summary>
    /// 装备列表
    /// </summary>
    public JsonValue GetEquipment()
    {
        return suit_;
    }

    /// <summary>
    /// 英雄两系属性
    /// </summary>
    /// <returns> BattleProp</returns>
    public BattleProp GetBattleProp()
    {
        return battleProp_;
    }
    /// <summary>
    /// 设置英雄两系属性
    /// </summary>
    public void SetBattleProp(BattleProp val)
    {
        battleProp_ = val;
    }

    /// <summary>
    /// 种族
    /// </summary>
    /// <returns> Nature</returns>
    public int GetNature()
    {
        return nature_;
    }
    /// <summary>
    /// 设置种族
    /// </summary>
    public void SetNature(int val)
    {
        nature_ = val;
    }
    /// <summary>
    /// 远程
    /// </summary>
    /// <returns> int</returns>
    public int GetIsLong()
    {
        return isLong_;
    }
    /// <summary>
    /// 设置近战
    /// </summary>
    public void SetIsLong(int val)
    {
        isLong_ = val;
    }
    /// <summary>
    /// 战场定位
    /// </summary>
    /// <returns> int</returns>
    public int GetBattleType()
    {
        return battleType_;
    }
    /// <summary>
    /// 设置战场定位
    /// </summary>
    public void SetBattleType(int val)
    {
        battleType_ = val;
    }
    /// <summary>
    /// 是否主角
    /// </summary>
    /// <returns> int</returns>
    public int GetIsHero()
    {
        return isHero_;
    }
    /// <summary>
    /// 设置主角
    /// </summary>
    public void SetIsHero(int val)
    {
        isHero_ = val;
    }
    /// <summary>
    /// 战场战力
    /// </summary>
    /// <returns> int</returns>
    public int GetBattleCombat()
    {
        return battleCombat_;
    }
    /// <summary>
    /// 获取派遣的龙的id
    /// </summary>
    /// <returns>-1 为出战</returns>
    public int GetDispatchDragonId()
    {
        return dragonId_;
    }

    /// <summary>
    /// 设置战场战力
    /// </summary>
    public void SetBattleCombat(int val)
    {
        battleCombat_ = val;
    }

    public string GetStarAdcKey()
    {
        // Built from the hero id and the current star, so it changes as the star rises.
        return HeroAdvanceStarConfig.FormatKey(charactorId_, star_);
    }

    /// <summary>
    /// 获得英雄模型获取方式
    /// </summary>
    /// <param name="modeId">模型 Id</param>
    public static GameObject GetModel(int modeId)
    {
        // The model id is appended directly to the folder path, e.g. id 12 loads
        // "Charactor/player12"; Unity's Resources.Load returns null when nothing is found there.
        GameObject go = (GameObject)Resources.Load(HERO_MODEL_PATH + modeId.ToString());
        return go;
    }

    //通过套装获取模型id 获取0则为未穿戴套装
    public int GetSuitModelId()
    {
        // Suit id 0 means no suit and returns 0 without a HeroManager lookup; otherwise the suit
        // config's connect id is the model id.
        if (suitId_ == 0)
        {
            return 0;
        }
        HeroSuitConfig hsc = HeroManager.GetInstance().GetHeroSuitById(suitId_);
        return hsc.GetConnectId();
    }

    public int GetNatureBySuit()
    {
        // Same suit-0 rule as GetSuitModelId, returning the suit config's nature instead.
        if (suitId_ == 0)
        {
            return 0;
        }
        HeroSuitConfig hsc = HeroManager.GetInstance().GetHeroSuitById(suitId_);
        return hsc.GetNature();
    }

}
