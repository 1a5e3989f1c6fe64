/*
 * Wraps a detail data source and turns its model into display values: the localized description,
 * battle type, nature and dragon names, damage type, suit name and experience text.
 * RefreshDetailData must run first, because every getter that reads mDetailModel finds it null
 * until then.
 */
using UnityEngine;
using System;

namespace Base
{
//详情业务逻辑
public class HeroDetailBLL
{
    private HeroDetailData mDetailData;
    private HeroDetailModel mDetailModel;

    
    public HeroDetailBLL()
    {
        mDetailData = new HeroDetailData();
    }

    public void RefreshDetailData()
    {
        mDetailData.RefreshDetailData();
        mDetailModel = mDetailData.GetHeroDetailModel();
    }

    public string GetHeroDesc()
    {
        return LanguageManager.GetInstance().GetText(mDetailModel.HeroDesc);
    }

    public HeroInfo GetInfo()
    {
        return mDetailModel.Info;
    }

    public HeroConfig GetHerConfig()
    {
        return mDetailModel.Config;
    }

    public string GetBattleTypeStr()
    {
        int type =mDetailModel.Config.GetBattleType();

		// The integer is cast to EidolonBattleType and the member's name is used as the language
		// key. A value with no matching member makes Enum.GetName return null.
		return LanguageManager.GetInstance().GetText(Enum.GetName(typeof(EidolonBattleType), (EidolonBattleType)type));
    }

    public string GetNatureStr()
    {
        int nature =mDetailModel.Info.GetNature();//当前英雄属性UI
        string strNature = GlobalConfig.GetInstance().GetNature(nature);
        // Nature 0 shows the "none_desc" text. Any other value uses the key looked up from the
        // global config.
        if (nature == 0)
        {
            return LanguageManager.GetInstance().GetText("none_desc");
        }
        else
        {
            return LanguageManager.GetInstance().GetText(strNature);
        }
    }

    public string GetDragonName()
    {
        // Uses the dragon of the default attack team, mapping its id to a nature type and that
        // type to a name key.
        int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam());
        string strNature = GlobalConfig.GetInstance().GetDragonName(GlobalConfig.GetInstance().GetNatureTypeByDragonId(dragonId) );
        return LanguageManager.GetInstance().GetText(strNature);
    }

    public string GetNatureIcon()
    {
        int nature = mDetailModel.Info.GetNature();
        return GlobalConfig.GetInstance().GetNature(nature);
    }

    public string GetDragonNatureIcon()
    {
        int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam());
        int dragonNature = GlobalConfig.GetInstance().GetNatureTypeByDragonId(dragonId);
        return GlobalConfig.GetInstance().GetNature(dragonNature);
    }

    public string GetDamageTypeDesc()
    {
        // Battle types 1 and 3 read as the ad label, 2 and 4 as the ap label, and any other value
        // yields an empty string.
        if (GetInfo().GetBattleType() == 1 || GetInfo().GetBattleType() == 3)
        {
            return LanguageManager.GetInstance().GetText("ad_label");
        }
		if (GetInfo().GetBattleType() == 2 || GetInfo().GetBattleType() == 4)
        {
            return LanguageManager.GetInstance().GetText("ap_label");  
        }
		return string.Empty;
    }

    public string GetSuitStr()
    {
        if (mDetailModel.SuitConfig != null)
        {
            return LanguageManager.GetInstance().GetText(mDetailModel.SuitConfig.GetName());
        }
        else
        {
            return LanguageManager.GetInstance().GetText("none_desc");
        }
    }

    public float GetExpSlider()
    {
        return mDetailModel.ExpSliderVal;
    }

    public string GetExpText()
    {
        // The slider ratio is shown as a percentage with two decimals, e.g. 0.4567 gives "45.67%"
        // under a culture that uses a dot separator.
        return (mDetailModel.ExpSliderVal * 100).ToString("N2") + "%";
    }

    public BattleProp GetBattleProp()
    {
        return mDetailModel.Info.GetBattleProp();
    }

    public BattleSkill GetMainSkill()
    {
        return mDetailModel.MainSkill;
    }

    public BattleSkill[] GetPassivitySkills()
    {
        return mDetailModel.PassivitySkills;
    }

    public int GetMaxStar()
    {
        return mDetailModel.MaxStar;
    }
}
}
