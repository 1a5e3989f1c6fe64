/// <summary>
/// 精灵所有天赋信息
/// </summary>
public class EidolonGiftInfo
{
    /// <summary>
    /// Prop type value; together with a level it is the key into EidolonManager's gift prop table.
    /// </summary>
    private int mGiftType;
    private string mGiftName;
    /// <summary>
    /// Current talent level. Zero means the talent is not opened yet.
    /// </summary>
    private int mCurTalentLv;
    private int mOpenLv;
    private int mIntervalLv;
    private int mEidolonLevel;
    /// <summary>
    /// Prop row for the current talent level, or for level 1 while unopened. SetCurState sets it.
    /// </summary>
    private EidolonGiftPropConfig mPropConfig;
    private int needCostCoinNum;
    private GiftState mCurState;
    /// <summary>
    /// Compared with mOpenLv to decide whether an unopened talent can open. EidolonInfo passes the
    /// spirit's current star here.
    /// </summary>
    private int mNeedStarLv;
    public EidolonGiftInfo()
    {
    }

    /// <summary>
    /// The state is computed once here. Changes to coin count or levels later take effect only if
    /// SetCurState is called again.
    /// </summary>
    public void Init(int needStarLv, int giftType, string giftName, int curTalentLv, int openLv,int eidolonLevel, int intervalLv)
    {
        mNeedStarLv = needStarLv;
        mGiftType = giftType;
        mGiftName = giftName;
        mCurTalentLv = curTalentLv;
        mOpenLv = openLv;
        mIntervalLv = intervalLv;
        mEidolonLevel = eidolonLevel;
        SetCurState();
    }

    /// <summary>
    /// 设置当前状态
    /// </summary>
    public void SetCurState()
    {
        //是否开启
        if (mCurTalentLv > 0)
        {
            mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, mCurTalentLv);
            // Opened talent at the maximum spirit level, with the talent equal to that level,
            // counts as fully met. Otherwise, with spirit level 30 and interval 10: talent 25
            // gives 30 − 25 = 5 < 10, an interval-dissatisfy state; talent 15 gives 15 >= 10 and
            // 15 < 30, a talentMeet state. Each branch then splits on IsCanEnoughCoin.
            if (mEidolonLevel == GlobalConfig.GetInstance().GetEidolonMaxLevel() && mCurTalentLv == mEidolonLevel)
            {
                mCurState = GiftState.open_allMeet;
            }
            else
            {
                //是否间隔级数可升
                if (mEidolonLevel - mCurTalentLv < mIntervalLv)
                {
                    //间隔级数不足
                    //碎片是否足够
                    if (IsCanEnoughCoin())
                    {
                        //碎片足够
                        mCurState = GiftState.open_intervalLvDissatisfy_CoinMeet;
                    }
                    else
                    {
                        //碎片不足
                        mCurState = GiftState.open_intervalLvDissatisfy_CoinDissatisfy;
                    }
                }
                else
                {
                    /*精灵等级是否比天赋等级大*/
                    if (mCurTalentLv < mEidolonLevel)
                    {
                        //比精灵等级小
                        //碎片是否足够
                        if (IsCanEnoughCoin())
                        {
                            //碎片足够
                            mCurState = GiftState.open_talentMeet_CoinMeet;
                        }
                        else
                        {
                            //碎片不足
                            mCurState = GiftState.open_talentMeet_CoinDissatisfy;
                        }
                    }
                    else
                    {
                        //比精灵等级大
                        //碎片是否足够
                        if (IsCanEnoughCoin())
                        {
                            //碎片足够
                            mCurState = GiftState.open_talentDissatisfy_CoinMeet;
                        }
                        else
                        {
                            //碎片不足
                            mCurState = GiftState.open_talentDissatisfy_CoinDissatisfy;
                        }
                    }
                }
            }
        }
        else
        {
            // An unopened talent shows the level-1 row. It can open once mNeedStarLv reaches
            // mOpenLv; below that the state is cannotOpen whatever the coin count.
            mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, 1);
            //未开启
            //星级是否足够
            if (mNeedStarLv >= mOpenLv)
            {
                if (IsCanEnoughCoin())
                {
                    //碎片是足够
                    mCurState = GiftState.mayOpen_CoinMeet;

                }
                else
                {
                    //碎片不足
                    mCurState = GiftState.mayOpen_CoinDissatisfy;

                }
            }
            else
            {
                mCurState = GiftState.cannotOpen;
            }
        }
    }

    public bool GetWillOpen(int star)
    {
        // True exactly one star before the open level, e.g. openLv 5 and star 4.
        return star == mOpenLv - 1;
    }

    /// <summary>
    /// 获取金币花费
    /// </summary>
    public int GetNeedCostCoinNum()
    {
        EidolonGiftPropConfig egp;
        // An unopened talent is priced from its level-1 row. An opened one is priced from the row
        // at current level plus interval, capped at max level. With talent 20, interval 5, max 30
        // that is level 25; talent 28 uses level 30.
        if (mCurTalentLv == 0)
        {
            egp = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, 1);
        }
        else
        {
            egp = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, GetPromoteIntervalLv());
        }
        // The price is the offset of the first cost entry. It is 0 when the row is missing or has
        // no cost. Each call also overwrites needCostCoinNum.
        if (egp != null && egp.GetCostInfo().Count > 0 && egp.GetCostInfo()[0] != null)
        {
            needCostCoinNum = egp.GetCostInfo()[0].GetOffset();
        }
        else
        {
            needCostCoinNum = 0;
        }
        
        return needCostCoinNum;
    }

    /// <summary>
    /// 获取金币花费
    /// </summary>
    public int GetNeedCostCoinNum(int futureLv)
    {
        EidolonGiftPropConfig egp;
        // Unlike the parameterless overload, a non-zero futureLv is used directly (capped at max
        // level) without adding the interval.
        if (futureLv == 0)
        {
            egp = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, 1);
        }
        else
        {
            egp = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, GetPromoteIntervalLv(futureLv));
        }

        if (egp != null && egp.GetCostInfo().Count > 0 && egp.GetCostInfo()[0] != null)
        {
            needCostCoinNum = egp.GetCostInfo()[0].GetOffset();
        }
        else
        {
            needCostCoinNum = 0;
        }

        return needCostCoinNum;
    }

    /// <summary>
    /// 就否足够升级天赋
    /// </summary>
    public bool IsCanEnoughCoin()
    {
        // Compares the count of knapsack item 1001 with the price of the next step. Each call
        // recomputes that price.
        return KnapsackManager.GetInstance().GetItem(1001).GetNum() >= GetNeedCostCoinNum() ? true : false;
    }

    /// <summary>
    /// 是否能升级
    /// </summary>
    /// <returns></returns>
    public bool IsCanGiftUp()
    {
        // Only the mayOpen and talentMeet states with enough coin allow an upgrade.
        // interval-dissatisfy with enough coin does not.
        if(mCurState == GiftState.mayOpen_CoinMeet || mCurState == GiftState.open_talentMeet_CoinMeet)
        {
            return true;
        }
        return false;
    }

    public GiftState GetCurGiftState()
    {
        return mCurState;
    }

    public int GetGiftType()
    {
        return mGiftType;
    }

    public string GetGiftName()
    {
        return mGiftName;
    }


    public int GetCurTalentLv()
    {
        return mCurTalentLv;
    }

    /// <summary>
    /// 获取开启天赋档次
    /// </summary>
    public int GetOpenLvQuality()
    {
        int lv = mOpenLv - 1;
        if (lv < 0)
        {
            lv = 0;
        }
        // Converts the open level to a 1-based tier. With a star-upgrade value of 5 and openLv 7:
        // (7 − 1) / 5 = 1, so tier 2. An openLv of 0 clamps to 0 and gives tier 1.
        int res = lv / GlobalConfig.GetInstance().GetEidolonStarUpgrade();
        return res + 1;
    }

    /// <summary>
    /// 获取开启天赋档次
    /// </summary>
    public int GetOpenLvStep()
    {
        int lv = mOpenLv - 1;
        if (lv < 0)
        {
            lv = 0;
        }
        // 1-based position inside the tier. Same example: 6 % 5 = 1, so step 2.
        int res = lv % GlobalConfig.GetInstance().GetEidolonStarUpgrade();
        return res + 1;
    }

    /// <summary>
    /// 星级限制
    /// </summary>
    /// <returns></returns>
    public int GetStarLimit()
    {
        return mOpenLv;
    }

    public int GetIntervalLv()
    {
        return mIntervalLv;
    }

    /// <summary>
    /// 获取提升配置等级
    /// </summary>
    /// <returns></returns>
    public int GetPromoteIntervalLv()
    {
        int lv = mCurTalentLv + mIntervalLv;
        return GetPromoteIntervalLv(lv);
    }

    public int GetPromoteIntervalLv(int lv)
    {
        // Levels at or above the configured maximum are clamped to it.
        if (lv >= GlobalConfig.GetInstance().GetEidolonMaxLevel())
        {
            lv = GlobalConfig.GetInstance().GetEidolonMaxLevel();
        }
        return lv;
    }

    /// <summary>
    /// 获取精灵等级
    /// </summary>
    public int GetEidolonLevel()
    {
        return mEidolonLevel;
    }
    public int GetCurLvStrengthen()
    {
        // Uses the level of mPropConfig. For an unopened talent that is the level-1 row, so the
        // sum includes level 1.
        return GetCurLvStrengthen(mPropConfig.GetLevel());
    }

    /// <summary>
    /// Sums the strengthen of rows 1 through lv; lv 3 gives s1 + s2 + s3. An lv of 0 or below
    /// returns 0. Every row up to lv must exist.
    /// </summary>
    public int GetCurLvStrengthen(int lv)
    {
        int res = 0;
        int i = 1;
        EidolonGiftPropConfig egp;
        for (; i <= lv; i++)
        {
            egp = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(mGiftType, i);
            res += egp.GetStrengthen();
        }
        return res;
    }
}
