/*
 * Static configuration of one spirit type. Its properties are filled from data, then Init finishes
 * it. Init builds a BattleSkill for each listed skill id, keyed by skill id, and replaces null
 * cost and transform lists with empty ones. Display getters turn stored keys into text through
 * LanguageManager. GetRuneLv and GetMaxStar read live values from EidolonManager and GlobalConfig.
 */
using System.Collections.Generic;

/// <summary>
/// 精灵配置表
/// </summary>
public class EidolonConfig
{
    /// <summary>
    /// Keyed by skill id. If the skills list repeats an id, the later BattleSkill replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<int, BattleSkill> skillsMap_ = new Dictionary<int, BattleSkill>();
    /// <summary>
    /// 精灵ID
    /// </summary>
    public int eidolonId { get; set; }

    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname { get; set; }

    /// <summary>
    /// 精灵称号
    /// </summary>
    public string title { get; set; }

    /// <summary>
    /// 精灵描述
    /// </summary>
    public string desc { get; set; }

    /// <summary>
    /// 属性
    /// </summary>
    public EidolonBattleType battleType { get; set; }

    /// <summary>
    /// 精灵性格
    /// </summary>
    public int nature { get; set; }

    /// <summary>
    /// 精灵品质
    /// </summary>
    public int quality { get; set; }

     

    /// <summary>
    /// 是否是长型精灵
    /// </summary>
    public bool isLong { get; set; }
    
    /// <summary>
    /// 战场属性隐藏加成
    /// </summary>
    public List<int> battlePropGift { get; set; }

    /// <summary>
    /// 符文配置
    /// </summary>
    public List<int> runes { get; set; }

    /// <summary>
    /// 技能配置
    /// </summary>
    public List<int> skills { get; set; }
    
    /// <summary>
    /// 进阶升星配置
    /// </summary>
    public List<KnapsackItem> costInfo { get; set; }
    
    /// <summary>
    /// 精灵碎片合成碎片
    /// </summary>
    public List<KnapsackItem> transformatInfo { get; set; }
    

    /// <summary>
    /// 精灵的状态
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 精灵所需石头
    /// </summary>
    public int stoneType { get; set; }

    public void Init()
    {
        // Requires skills to be non-null when Init is called. costInfo and transformatInfo may be
        // null.
        for (int i = 0; i < skills.Count; i++)
        {
            BattleSkill s = new BattleSkill();
            // The spirit's quality is passed as the skill star. Level 0 leaves the skill's level
            // at 0, so IsLearn is false.
            s.Init(skills[i], quality, 0);
            skillsMap_[s.GetSkillID()] = s;
        }
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }

        if (transformatInfo == null)
        {
            transformatInfo = new List<KnapsackItem>();
        }
    }

    public int GetRuneLv()
    {
        EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
        // Returns 1 when EidolonManager has no EidolonInfo for this spirit id.
        if (eidolonInfo == null)
        {
            return 1;
        }
        return eidolonInfo.GetRuneLv();
    }

    public int GetStone()
    {
        return stoneType;
    }

    public int GetNeedStone()
    {
        // Reads the offset of the first cost entry, so it needs at least one entry in costInfo.
        return costInfo[0].GetOffset();
    }

    public int GetId()
    {
        return eidolonId;
    }

    public string GetEidolonTitle()
    {
        return LanguageManager.GetInstance().GetText(title); 
    }

    public Dictionary<int, BattleSkill> GetEidolonSkills()
    {
        return skillsMap_;
    }

    public string GetName()
    {
        return LanguageManager.GetInstance().GetText(GetNickName());
    }

    /// <summary>
    /// 获取精灵昵称
    /// </summary>
    /// <returns></returns>
    public string GetNickName()
    {
        return nickname;
    }

    public string GetDesc()
    {
        return LanguageManager.GetInstance().GetText(desc);
    }

    public string GetTargetDesc()
    {
        // Builds a text key of the form "knapsack_item_<id>_target".
        return LanguageManager.GetInstance().GetText("knapsack_item_"+GetId()+"_target");
    }
    public EidolonBattleType GetBattleType()
    {
        return battleType;
    }

    public string GetDamageTypeDesc()
    {
        // Attack and defense types map to "ad_label", magic and support to "ap_label". Any other
        // type yields an empty string.
        if (GetBattleType() == EidolonBattleType.eidolon_attack_type ||
            GetBattleType() == EidolonBattleType.eidolon_defense_type)
        {
            return LanguageManager.GetInstance().GetText("ad_label");
        }
        else if (GetBattleType() == EidolonBattleType.eidolon_magic_type ||
            GetBattleType() == EidolonBattleType.eidolon_support_type)
        {
            return LanguageManager.GetInstance().GetText("ap_label");
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取精灵性格
    /// </summary>
    /// <returns></returns>
    public int GetNature()
    {
        return nature;
    }

    /// <summary>
    /// 获取最大星级
    /// </summary>
    /// <returns></returns>
    public int GetMaxStar()
    {
        return GlobalConfig.GetInstance().GetEidolonMaxStar();
    }

    /// <summary>
    /// 获取精灵状态
    /// </summary>
    /// <returns></returns>
    public int GetStatus()
    {
        return status;
    }

    /// <summary>
    /// 获取品质
    /// </summary>
    /// <returns></returns>
    public int GetQuality()
    {
        return quality;
    }

    ///<summary>
    ///获取符文信息
    ///</summary>
    public List<int> GetRunes()
    {
        return runes;
    }

    /// <summary>
    ///获取战场属性加成
    /// </summary>
    public List<int> GetBattlePropGift()
    {
        return battlePropGift;
    }

    ///<summary>
    ///获取技能解锁
    ///</summary>
    public List<int> GetSkills()
    {
        return skills;
    }

    /// <summary>
    /// 获取消耗信息
    /// </summary>
    /// <returns></returns>
    public List<KnapsackItem> GetCostInfo()
    {
        return costInfo;
    }

    public List<KnapsackItem> GetTransformatInfo()
    {
        return transformatInfo;
    }
    

    public int GetTransformatNum()
    {
        // Looks for the transform entry whose item type equals this spirit's stone id and returns
        // its offset. Returns 1 when none matches.
        foreach (var item in transformatInfo)
        {
            if (item.GetItemType() == GetEidolonStoneId(eidolonId))
            {
                return item.GetOffset();
            }
        }
        return 1;
    }

    public int GetEidolonStoneId(int id)
    {
        // Keeps the last three digits and divides the remaining part by ten. For 12345: x = 345,
        // id becomes 12000, then 1200, and the result is 1545.
        int x = id % 1000;
        id -= x;
        id /= 10;
        return id + x;
    }

    //格式化字符串
    public string GetNextKeyFormat()
    {
        // Key for the next quality, e.g. id 1001 at quality 2 gives "1001_3".
        return eidolonId.ToString() + "_" + (quality + 1).ToString();
    }
}
