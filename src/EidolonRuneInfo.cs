/*
 * Tracks one rune owned by an eidolon or by the player's own hero, and checks whether the rune can
 * move up to its next step. Step data comes from EidolonManager's rune step map, keyed by rune id,
 * and the next step's key is the current id plus 1. Upgrade checks compare the next step's level
 * limit with the owner's level, and each of its cost items with the counts held in
 * KnapsackManager. The checks that depend on the owner need eidolonId_, which only the
 * two-argument Init sets.
 */
using System.Collections.Generic;

// 符文信息
public class EidolonRuneInfo {
	//--------------------
	private int	 id_ ;          // =符文Id
	private int	 step_ ;        // =阶数
	private	int  eidolonId_ ;   // 召唤兽Id		
	private int  runeLv_ ;      // 符文阶数
	
	private EidolonRuneStepConfig mEidolonRunStepConfig ;
    /// <summary>
    /// -1 means the minimum has not been computed yet. GetMinRuneLv fills it lazily, and every call
    /// to RuneLvEnoughCanUp recomputes it.
    /// </summary>
    private int minRuneLv_ = -1;
	public EidolonRuneInfo(){
	}

    public void Init(int id)
    {
        
        id_ = id;
    }

    public void Init(int id,int eidolonId)
    {
        id_ = id;
        eidolonId_ = eidolonId;
    }
		
	// === 获取符文Id
	public int	GetId()
	{
		return id_;
	}
	
	// === 获取符文阶数
	/// <summary>
	/// Gets the rune lv.
	/// </summary>
	/// <returns>The rune lv.</returns>
	public int GetRuneLv()
	{
		// Read from the step map on every call, overwriting runeLv_, so it always reflects the
		// current config for id_.
		runeLv_ =  EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(id_).GetStep();
		return runeLv_;
	}
    /// <summary>
    /// 获取符文阶数最小值
    /// </summary>
    /// <returns></returns>
    public int GetMinRuneLv() {
        if (minRuneLv_ == -1) {
            RuneLvEnoughCanUp();
        } 
        return minRuneLv_;
    }

	// === 获取符文阶数
	public int	GetStep()
	{
		return step_;
	}			
	
	// === 获取召唤兽Id	
	public int	GetEidolonId()
	{
		return eidolonId_;
	}		
	
	public void SetId(int val)
	{
		id_ = val;
	}
		
	/// <summary>
	/// 根据用id取下阶key
	/// </summary>
	/// <returns>下阶符文的ID</returns>
	public int GetNextStepRuneKeyFormat()
	{
		// Rune ids of successive steps are consecutive, so 4001 gives 4002.
		return id_ +  1;
	}
	
	/// <summary>
	/// 判断英灵的符文可不可以升级
	/// </summary>
	/// <returns><c>true</c>, if can rune was upd, <c>false</c> otherwise.</returns>
	public bool ISCanUpRune(EidolonInfo info)
	{
		// A missing next-step config means the rune has no higher step, so the result is false.
		mEidolonRunStepConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(id_ + 1) ;
            if (mEidolonRunStepConfig != null)
            {
                //英灵等级
                if (info.GetLevel() < mEidolonRunStepConfig.GetLevel())
                {
                    return false;
                }
                int haveItem = 0;
                List<KnapsackItem> costInfos = mEidolonRunStepConfig.GetCostInfo();
                for (int i = 0; i < costInfos.Count; i++)
                {
                    KnapsackItem item = costInfos[i];
               
                    // GetOffset is the required amount: the check fails as soon as any cost item
                    // is held in smaller numbers than that.
                    haveItem = KnapsackManager.GetInstance().GetItemNum(item.GetItemType()); 
                    if (haveItem < item.GetOffset())
                    {
                        return false;
                    }
                }
                return true;
            }
     
        return false;
    }
	
    /// <summary>
    /// 根据符文的id，获取当前符文的阶数
    /// </summary>
    /// <param name="key">Key.</param>
    public int GetRuneStep(int key) { 
         return    EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(key).GetStep(); 
    }

    /// <summary>
    /// 判断英灵所有符文可升级的值最小的那个，值大于或等于自己
    /// </summary>
    /// <returns></returns>
    public bool RuneLvEnoughCanUp() {

        minRuneLv_ = 0;
        Dictionary<int, EidolonRuneInfo> mEidolonRuneDic = new Dictionary<int, EidolonRuneInfo>();
        EidolonRuneInfo mLowRuneInfo = null; 
        //判断是否是玩家本身
        if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
        {
            HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
            mEidolonRuneDic = heroInfo.GetRuneInfo();

        }
        else
        {
            EidolonInfo mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
            mEidolonRuneDic = mEidolonInfo.GetRuneInfo();
        }

      

        // 取得阶段最低的符文
        foreach (EidolonRuneInfo info in mEidolonRuneDic.Values){
            // mLowRuneInfo tracks the rune with the lowest step so far, and minRuneLv_ ends as
            // that step. For steps 3, 1, 2 it goes 3, 1, 1. With no runes it stays 0.
            if (mLowRuneInfo == null || GetRuneStep(info.GetId()) < GetRuneStep(mLowRuneInfo.GetId()))
            {
                mLowRuneInfo = info;
            }
            if (GetRuneStep(mLowRuneInfo.GetId()) > GetRuneStep(info.GetId())) {
                minRuneLv_ = GetRuneStep(info.GetId());
            } else {
                minRuneLv_ = GetRuneStep(mLowRuneInfo.GetId());
            }
        }

        // True when this rune's step is at or below the lowest step. For example, with own step 1
        // and minimum 1 the result is true.
        return GetRuneStep(id_) <= minRuneLv_;
    }

    /// <summary>
    /// 判断符文的材料是否可升级
    /// </summary>
    /// <returns><c>true</c>, if is can up rune was item, <c>false</c> otherwise.</returns>
    public bool ISItemCanUpRune() {

        mEidolonRunStepConfig = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(id_ + 1);
        // Fetched before the owner check but only read in the non-hero branch.
        EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
        if (mEidolonRunStepConfig != null) {
            //英灵等级
            if (eidolonId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < mEidolonRunStepConfig.GetLevel())
                {
                    return false;
                }
            }
            else
            {
                if (info.GetLevel() < mEidolonRunStepConfig.GetLevel())
                {
                    return false;
                }
            }
            int haveItem = 0;
            List<KnapsackItem> costInfos = mEidolonRunStepConfig.GetCostInfo();
            for (int i = 0; i < costInfos.Count; i++)
            {
                KnapsackItem item = costInfos[i];

                haveItem = KnapsackManager.GetInstance().GetItemNum(item.GetItemType());
                // For item type 1001, the type whose amount EidolonRuneStepConfig.Init stores as
                // costCoin, holding at least the discounted cost is enough. Otherwise the count
                // still has to reach the full amount.
                if (item.GetItemType() == 1001 && haveItem >= GetRunDisVal(item.GetOffset()))
                {
                    continue;
                }
                if (haveItem < item.GetOffset())
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }


    /// <summary>
    /// 获取符文升阶后的价格
    /// </summary>
    /// <param name="costNum">Cost number.</param>
    public int GetRunDisVal(int costNum)
    {
        // Calls Base.DisCountActivityFactory.CalculateDiscountVal(int, int) through RefEnv with
        // 1012 and the cost, and casts the returned object to int.
        int discountVal = (int)RefEnv.Instance.CallStatic("Base.DisCountActivityFactory", "CalculateDiscountVal", new System.Type[]
          {
                typeof(int),
                typeof(int)
          }, new object[]{
                1012,
                costNum
          });
        return discountVal;
    }
}
