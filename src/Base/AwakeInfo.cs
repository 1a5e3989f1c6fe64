/*
 * Holds one awake state parsed from a server JSON object: the awake level of each type from
 * battlePropAwake, the battle prop values from battleProp, and the owner. The owner is an eidolon
 * id, or the hero's character id when eidolonId is null. isCanUp and isCoinEnough combine those
 * levels with the owner's level and the cost table to decide whether the next awake level can be
 * bought.
 */
namespace Base
{
	public class AwakeInfo
	{
		private int attackLevel_;
		private int hpLevel_;
		private int armoLevel_;
		private int magicAttackLevel_;
		private int magicArmorLevel_;
		private int attack_;
		private int armor_;
		private int hp_;
		private int magicAttack_;
		private int magicArmor_;
		JsonValue mJson;
		int typeCount;
		int id_;
		bool mIsHero;
		bool isTipOpen;

		public AwakeInfo(JsonValue jsonData)
		{
			var json = jsonData.Get("battlePropAwake"); 
			mJson = jsonData;
			
			// Counts the entries in battlePropAwake; GetCount returns this number.
			typeCount = json.GetLength();

			attackLevel_ = json.Get("attackLevel").GetInt();
			hpLevel_ = json.Get("hpLevel").GetInt();
			armoLevel_ = json.Get("armorLevel").GetInt();
			magicAttackLevel_ = json.Get("magicAttackLevel").GetInt();
			magicArmorLevel_ = json.Get("magicArmorLevel").GetInt();

			var jsonprop = jsonData.Get("battleProp");


			attack_ = jsonprop.Get("attack").GetInt();
			armor_ = jsonprop.Get("armor").GetInt();
			hp_ = jsonprop.Get("hp").GetInt();
			magicAttack_ = jsonprop.Get("magicAttack").GetInt();
			magicArmor_ = jsonprop.Get("magicArmor").GetInt();

			// A null eidolonId marks the hero, and isCanUp then skips the eidolon lookup.
			if(!mJson.Get("eidolonId").IsNull())
			{
				id_ = mJson.Get("eidolonId").GetInt();
			}
			else
			{
				mIsHero = true;
				id_ = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
			}
		}

		/// <summary>
		/// Maps type codes 1 to attack, 2 to hp, 3 to armor and 4 to magic armor; any other code
		/// yields 0.
		/// </summary>
		public int GetAwakeLevel(int type)
		{
			switch (type)
			{
				case 1:
				{
					return GetAttackLevel();
				}
				case 3:
				{
					return GetArmoLevel();
				}
				case 2:
				{
					return GetHPLevel();
				}
				case 4:
				{
					return GetMagicArmorLevel();
				}
			}
			return 0;
		}

		public int GetAttackLevel()
		{
			return attackLevel_;
		}
		
		public int GetHPLevel()
		{
			return hpLevel_;
		}
		
		public int GetArmoLevel()
		{
			return armoLevel_;
		}

		public int GetMagicAttackLevel()
		{
			return magicAttackLevel_;
		}
		
		public int GetMagicArmorLevel()
		{
			return magicArmorLevel_;
		}

		public int GetAttack()
		{
			return attack_;
		}
		
		public int GetHP()
		{
			return hp_;
		}
		
		public int GetArmo()
		{
			return armor_;
		}

		public int GetMagicAttack()
		{
			return magicAttack_;
		}
		
		public int GetMagicArmor()
		{
			return magicArmor_;
		}

		public int GetCount()
		{
			return typeCount;
		}

		public int GetId()
		{
			return id_;
		}

		public bool IsTipOpen()
		{
			return isTipOpen;
		}

		/// <summary>
		/// Requires the owner's level to be above the current awake level of type, then enough
		/// stock for the next level. An eidolon id with no info found falls back to the hero's
		/// level. Example: at level 20 with hp awake level 19 the check goes on to cost; at level
		/// 19 it returns false.
		/// </summary>
		public bool isCanUp(int type)
		{
			int needLevel = 0;
			EidolonInfo tempInfo = null;

			if(!mIsHero)
			{
				tempInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(id_);
			}

			if(tempInfo != null)
			{
				needLevel = tempInfo.GetLevel();
				if(needLevel > GetAwakeLevel(type))
				{
					return isCoinEnough(type);
				}
			}
			else
			{
				needLevel = HeroManager.GetInstance().GetLevel();
				if(needLevel > GetAwakeLevel(type))
				{
					return isCoinEnough(type);
				}
			}
			return false;
		}

		public bool isCoinEnough(int type)
		{
			// Costs come from the config for the next level, so awake level 3 reads the level 4
			// entry. Index 0 of the material counts is primary and index 1 is senior.
			AwakeConfig config = AwakeManager.GetInstance().GetAwakeCostMoney(GetAwakeLevel(type) + 1, type);
			var itemList = config.GetCostJson();
			int costPrimary = AwakeManager.GetInstance().GetAwakeMaterialNum(itemList)[0];
			int costSenior = AwakeManager.GetInstance().GetAwakeMaterialNum(itemList)[1];
			bool isCostEnough = KnapsackManager.GetInstance().IsAwakeCoinEnough(costPrimary, costSenior);
			return isCostEnough;
		}
	}
}
