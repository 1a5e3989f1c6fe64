/*
 * Works out, per eidolon, which upgrade tips to show: CheckTips re-reads the eidolon from
 * EidolonManager, recomputes the rune, gift, star and exp-potion flags plus the per-rune maps, and
 * broadcasts "eidolon_tip_change" with the eidolon id only when the combined flag string changes.
 * The getters return what the last CheckTips stored, so they read false before the first call.
 */
using System.Collections.Generic;

/// <summary>
/// 精灵提示：符文、天赋、升星与经验药是否可用，状态改变时广播
/// </summary>
public class EidolonInfoTipHandler
{
    private EidolonInfo mInfo;
    /// <summary>
    /// True when a rune, gift or star upgrade is available; the exp potion flag does not count.
    /// </summary>
    private bool mIsTip;
    private bool mIsRuneUp;
    private bool mIsGiftUp;
    private bool mIsAdvance;
    private bool mIsExpPotionCanUse;
    private bool mIsMatCanGet;
    /// <summary>
    /// Last four-digit flag string; null until the first CheckTips, so that call always broadcasts.
    /// </summary>
    private string mStateStr;
    private Dictionary<int, bool> mRuneCanAdvanceMap = new Dictionary<int, bool>();
    private Dictionary<int, bool> mRuneMatCanGetMap = new Dictionary<int, bool>();

    public EidolonInfoTipHandler(EidolonInfo info)
    {
        mInfo = info;
    }

    public int GetEidolonID()
    {
        return mInfo.GetEidolonID();
    }

    public bool IsTip()
    {
        return mIsTip;
    }

    public bool IsRuneUp()
    {
        return mIsRuneUp;
    }

    public bool IsGiftUp()
    {
        return mIsGiftUp;
    }

    public bool IsAdvance()
    {
        return mIsAdvance;
    }

    public bool IsExpPotionCanUse()
    {
        return mIsExpPotionCanUse;
    }

    public bool IsRuneItemUp(int runeId)
    {
        return mRuneCanAdvanceMap.ContainsKey(runeId) && mRuneCanAdvanceMap[runeId];
    }

    public bool IsRuneMatGet(int runeId)
    {
        return mRuneMatCanGetMap.ContainsKey(runeId) && mRuneMatCanGetMap[runeId];
    }

    /// <summary>
    /// Tips off for this eidolon clears every flag.
    /// </summary>
    public void CheckTips()
    {
        // Falls back to the held info when the manager has no entry for this id.
        mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mInfo.GetEidolonID()) ?? mInfo;
        if (!mInfo.IsTipOpen())
        {
            mIsRuneUp = mIsGiftUp = mIsAdvance = mIsExpPotionCanUse = false;
        }
        else
        {
            mIsRuneUp = DoCanRunAdvance();
            mIsGiftUp = DoCanGiftAdvance();
            mIsAdvance = DoCanAdvance();
            // Potion use needs the eidolon below max level and below the hero's level.
            mIsExpPotionCanUse = !mInfo.IsMaxLv() && mInfo.GetLevel() < HeroManager.GetInstance().GetLevel();
        }
        mIsTip = mIsRuneUp || mIsGiftUp || mIsAdvance;
        // Flags in order rune, gift, star, potion, e.g. rune and star on gives "1010".
        string state = (mIsRuneUp ? 1 : 0).ToString() + (mIsGiftUp ? 1 : 0) + (mIsAdvance ? 1 : 0) + (mIsExpPotionCanUse ? 1 : 0);
        if (!state.Equals(mStateStr))
        {
            mStateStr = state;
            EventNotificationCenter.GetInstance().Broadcast<int>("eidolon_tip_change", mInfo.GetEidolonID());
        }
    }

    private bool DoCanRunAdvance()
    {
        bool canAdvance = false;
        foreach (EidolonRuneInfo item in mInfo.GetRuneInfo().Values)
        {
            // The per-rune flag is stored even for runes above the eidolon's rune level, which
            // only drop out of the combined result.
            mRuneCanAdvanceMap[item.GetId()] = item.ISItemCanUpRune() && item.RuneLvEnoughCanUp();
            bool overLv = item.GetRuneLv() > mInfo.GetRuneLv();
            canAdvance |= mRuneCanAdvanceMap[item.GetId()] && !overLv;
            // Step config is looked up under the rune id plus one.
            EidolonRuneStepConfig step = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(item.GetId() + 1);
            // Reset for each rune, then set through SetMatCanGet by whichever listener answers the
            // broadcast, which runs synchronously; with no step config or no listener it stays
            // false.
            mIsMatCanGet = false;
            if (step != null)
            {
                EventNotificationCenter.GetInstance().Broadcast<List<KnapsackItem>, SystemDelegate.BoolDelegate>("Manager_Tip_Event", step.GetRunCostInfo(), SetMatCanGet);
            }
            mRuneMatCanGetMap[item.GetId()] = mIsMatCanGet;
        }
        return canAdvance;
    }

    private void SetMatCanGet(bool canGet)
    {
        mIsMatCanGet = canGet;
    }

    private bool DoCanGiftAdvance()
    {
        bool canAdvance = false;
        foreach (EidolonGiftInfo item in mInfo.GetGiftInfo().Values)
        {
            item.SetCurState();
            canAdvance |= item.IsCanGiftUp();
        }
        return canAdvance;
    }

    /// <summary>
    /// Next star exists, level reached and every cost item in stock.
    /// </summary>
    private bool DoCanAdvance()
    {
        EidolonAdvanceStarConfig config = EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mInfo.GetEidolonID(), mInfo.GetStar() + 1));
        if (config == null || mInfo.GetLevel() < config.GetLevelLimit())
        {
            return false;
        }
        foreach (KnapsackItem cost in config.GetCostInfo())
        {
            if (!KnapsackManager.GetInstance().IsItemEnough(cost))
            {
                return false;
            }
        }
        return true;
    }
}
