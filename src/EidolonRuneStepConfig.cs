/*
 * Describes one step of a rune. Public setters fill its costs, level limit and stat bonuses, and
 * Init then makes sure costInfo is a list and copies the amount of cost item type 1001 into
 * costCoin. The accessors expose the level limit, the cost list and a dictionary holding only the
 * nonzero stats. RuneLvEnoughCanUp compares this rune's step with the lowest step among an owner's
 * runes, looked up through EidolonManager by rune id. The next step's key is runeId plus 1.
 */
using System.Collections.Generic;

// 符文升阶配置信息

public class EidolonRuneStepConfig {
	
	public int runeId {set;get;}
	public string name {set;get;}
	public int step {set;get;}
	public int star {set;get;}
	public int levelLimit {set;get;} // 等级限制
    public List<KnapsackItem > costInfo {set;get;} // 消耗金币
    public int attack {set;get;} // 攻击
    public int hp {set;get;} // 生命值
    public int armor {set;get;} // 物防
    public int magicArmor {set;get;} // 法防
    public int crit {set;get;} // 暴击
    public int defyCrit {set;get;} // 抗暴击
    public int hit {set;get;} // 命中
    public int dodge {set;get;} // 闪避
    public int speed {set;get;} // 速度
    public int castHurtRate {set;get;} // 造成伤害(%)
    public int hurtRate {set;get;} // 受到伤害(%)
    public int PVPCastHurtRate {set;get;} // (PVP)造成伤害(%)
    public int PVPHurtRate {set;get;} // (PVP)受到伤害(%)
    public int attackRate {set;get;} // 攻击(%)
    public int hpRate {set;get;} // 生命值(%)
    public int armorRate {set;get;} // 物防(%)
    public int magicArmorRate {set;get;} // 法防(%)
    public int beCureRate {set;get;} // 受治疗效果(%)
    public int holyHurt {set;get;} // 圣伤
    public int holyArmor {set;get;} // 魔防
    public int costCoin { set; get; }//花费金币数量

    public void Init()
    {
       // A null list is replaced with an empty one, because GetCostItem runs a foreach over it and
       // would throw on null.
       if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }
        // costCoin keeps its previous value, 0 by default, when there is no type 1001 cost item.
        KnapsackItem item = GetCostItem(1001);
        if (item != null)
        {
            costCoin = item.GetOffset();
        }
    }

	public int	GetId()
	{
		return runeId ;
	}
	
	public int GetStep ()
	{
		return step ;
	}
	
	
	/// <summary>
	/// 获取符文级数
	/// </summary>
	/// <returns>The rune lv.</returns>
	/// <param name="key">Key.</param>
	private int GetRuneStep (int key)
	{
		// Steps are read from EidolonManager's map, not from this instance, so any rune id can be
		// looked up.
		return    EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(key).GetStep() ;
	}
	
	/// <summary>
	/// 符文升级
	/// </summary>
	/// <returns><c>true</c>, if enough can up was runeed, <c>false</c> otherwise.</returns>
	/// <param name="eidolonId_">Eidolon identifier.</param>
	/// <param name="lowStep">Low step.</param>
	public bool RuneLvEnoughCanUp(int eidolonId_, out int lowStep) 
	{
		// Stays 0 when the owner has no runes.
		lowStep = 0 ;
		Dictionary <int, EidolonRuneInfo> mEidolonRuneDic = new Dictionary <int, EidolonRuneInfo>();
		
	    EidolonRuneInfo mLowRuneInfo = null ; 
		//判断是否是玩家本身
		if (eidolonId_ ==  HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
		{
			HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
			mEidolonRuneDic = heroInfo.GetRuneInfo();
			
		}else{
			EidolonInfo mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_); 
			mEidolonRuneDic = mEidolonInfo.GetRuneInfo() ;			
		}
		
		// 取得阶段最低的符文		
		foreach(EidolonRuneInfo info in mEidolonRuneDic.Values)
		{
			if (mLowRuneInfo == null || GetRuneStep(info.GetId()) < GetRuneStep(mLowRuneInfo.GetId()))
			{
				mLowRuneInfo = info ;
			}
			
		
				
			// After the update mLowRuneInfo is the lowest rune seen, so lowStep becomes that
			// rune's step. For steps 2 and 4, lowStep is 2 both times.
			if (GetRuneStep(mLowRuneInfo.GetId()) >= GetRuneStep(info.GetId()))
			{
				lowStep = GetRuneStep(info.GetId()) ;
			}else
			{
				lowStep = GetRuneStep(mLowRuneInfo.GetId()) ;
			}
		}
		
		// Returns true when this config's rune is at or below the lowest step, and hands that
		// lowest step back through lowStep.
		return GetRuneStep(runeId) <= lowStep ;
	}
	
	/// <summary>
	/// 是否有星阶
	/// </summary>
	/// <returns><c>true</c>, if have star rank was gotten, <c>false</c> otherwise.</returns>
	public bool GetIsHaveStarStep ()
	{
		// Even steps report a star step: step 4 gives true and step 3 gives false.
		if (step % 2 == 0)
		{
			return true ;
		}
		return false ;
	}
	
	public int GetLevel()
	{
		return levelLimit ;
	}
	
	public string GetName()
	{
		return name ;
	}
	
	public string GetDesc()
	{		
		// The rune id is also used as the item id for the description lookup.
		return KnapsackManager.GetInstance().GetItemDesc(runeId) ;
	}
	
	public List<KnapsackItem> GetCostInfo()
	{
		return costInfo;
	}

    /// <summary>
    /// Returns the same list instance as GetCostInfo.
    /// </summary>
    public List<KnapsackItem> GetRunCostInfo()
    {
        return costInfo;
    }
	
	/// <summary>
	/// 根据符文提纯属性
	/// </summary>
	/// <returns>The strengthen info.</returns>
	public Dictionary <string, int> GetStrengthenInfo()
	{
		// Keys are the field names, and stats equal to 0 are left out. For example, attack 50 with
		// hp 0 gives only {"attack": 50}.
		Dictionary <string, int>  mAttrVal = new Dictionary <string, int>() ;
		if (attack != 0 ) {
             mAttrVal ["attack"]	= attack;
		}
		
		if (hp != 0)
		{
			 mAttrVal ["hp"]   =  hp ;
		}
		
     	if (armor != 0)
		{
			mAttrVal ["armor"]  =  armor ;
		}
        
		if (magicArmor != 0)
		{
			mAttrVal ["magicArmor"]  =  magicArmor;
		}
		
		if (crit != 0)
		{
			mAttrVal ["crit"] =  crit ;
		}
		
		
		if (defyCrit !=0) 
		{
			mAttrVal ["defyCrit"] =  defyCrit ;
		}
		
		
		if (hit !=0 ) 
		{
			mAttrVal ["hit"] =  hit ;
		}
		
		
		if (dodge != 0   )
		{
			mAttrVal ["dodge"] =  dodge ;
		}
		
		
		if (speed != 0)
		{
			mAttrVal ["speed"]  =  speed ;
		}

		
		if (castHurtRate != 0)
		{
			mAttrVal ["castHurtRate"]  =  castHurtRate ;
		}
		
		
		if (hurtRate !=0)
		{
			mAttrVal ["hurtRate"]  =  hurtRate ;
		}
		
		
		if (PVPCastHurtRate != 0) 
		{
			mAttrVal ["PVPCastHurtRate"]  =  PVPCastHurtRate ;
		}

		
		if (PVPHurtRate != 0) 
		{
			mAttrVal ["PVPHurtRate"] = PVPHurtRate ;
		}
		
		
		if (attackRate != 0) 
		{
			mAttrVal ["attackRate"]  =  attackRate ;
		}
		
		if (hpRate != 0) 
		{
			mAttrVal ["hpRate"]  =  hpRate ;
		}
		
		if (armorRate !=0) 
		{
			mAttrVal ["armorRate"] =  armorRate ;
		}
		
		if (magicArmorRate != 0)
		{
			mAttrVal ["magicArmorRate"] = magicArmorRate ;
		}
		
		if (beCureRate != 0)
		{
			mAttrVal ["beCureRate"]  =  beCureRate ;
		}
		
		if (holyHurt != 0) 
		{
			mAttrVal ["holyHurt"]  =  holyHurt ;
		}
		
		if (holyArmor != 0)
		{
			mAttrVal ["holyArmor"]  =  holyArmor ;
		}
		return mAttrVal ;
	}

	
	/// <summary>
	/// 算法：如果符文id为4001则他的下阶id为4002
	/// 根据符文id取下阶符文key
	/// </summary>
	/// <returns>下阶符文Id</returns>
	public int GetNextStepRuneKeyFormat()
	{
		return runeId +  1;
	}
	
	/// <summary>
	/// 取得相应物品
	/// </summary>
	/// <returns>The cost item.</returns>
	public KnapsackItem GetCostItem(int t)
	{
		KnapsackItem tmpCost = null ;
		// The loop variable shadows the costInfo property. The first item of the matching type is
		// returned, or null when none matches.
		foreach (KnapsackItem costInfo in costInfo)
		{
			if (costInfo.GetItemType()  == t)
			{
				tmpCost = costInfo ;
				break ;
			}
			
		}
	
		return tmpCost ;
	}
}
