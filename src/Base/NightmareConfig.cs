/*
 * Holds one nightmare stage read from a JSON config object. The constructor reads every field
 * once, and the getters return them. Name and description are localized on each call, the scene
 * number maps to a battle scene name, and the monster id resolves through MonsterManager. The
 * index is the one value set after construction, by the caller.
 */
using System.Collections.Generic;

namespace Base
{
	public class NightmareConfig 
	{
		private int storyId_;
		private int storyType_;
		private int storyLevel_;
		
		private string name_;
		private string desc_;
		private int levelLimit_;
		private int monsterId_;
		private int suggestCombat_;
		private int heroExp_;
		private int eidolonExp_;
		private RewardInfo dropInfo_;
		private int costPp_;
		private int costTeamPp_;
		private int faildCostPp_;
		private int dailyCount_;
		private int scene_;
		private List<KnapsackItem> mDropItems;
		const int DEFAULT_ID = 70001;

		/// <summary>
		/// storyLevel_ comes from the "levelType" key. Drop info is built from the whole object,
		/// while "showDropInfo" is a string holding JSON that is parsed a second time into knapsack
		/// items.
		/// </summary>
		public NightmareConfig(JsonValue json)
		{
			storyId_ = json.Get("storyId").GetInt();
			storyType_ = json.Get("storyType").GetInt();
			storyLevel_ = json.Get("levelType").GetInt();
			
			name_ = json.Get("name").GetString();
			desc_ = json.Get("desc").GetString();
			levelLimit_ = json.Get("levelLimit").GetInt();
			suggestCombat_ = json.Get("suggestCombat").GetInt();
			heroExp_ = json.Get("heroExp").GetInt();
			eidolonExp_ = json.Get("eidolonExp").GetInt();
			dropInfo_ = new RewardInfo(json);
			costPp_ = json.Get("costPp").GetInt();
			costTeamPp_ = json.Get("costTeamPp").GetInt();
			faildCostPp_ = json.Get("faildCostPp").GetInt();
			dailyCount_ = json.Get("dailyCount").GetInt();
            monsterId_ = json.Get("monsterId").GetInt();
			scene_ = json.Get("scene").GetInt();
			JsonValue dropJson = JsonUtility.ToObjectFromJS( json.Get("showDropInfo").GetString() );
			mDropItems = KnapsackItem.GetKnapsackItems( dropJson );
		}

		private const string DARK_NAME = "battle_nightmare_dark";
		private const string LIGHE_NAME = "battle_nightmare_light";
		private const string WATER_NAME = "battle_nightmare_water";
		private const string FIRE_NAME = "battle_nightmare_fire";
		private const string WOOD_NAME = "battle_nightmare_wood";
		
		/// <summary>
		/// Scene values 1 to 5 map to water, fire, wood, light and dark; scene_ = 3, for example,
		/// gives the wood scene. Any other value, 0 included, keeps the water default.
		/// </summary>
		public string GetSceneName()
		{
			string name = WATER_NAME;
			switch (scene_)
			{
			case 1:
				name = WATER_NAME;
				break;
			case 2:
				name = FIRE_NAME;
				break;
			case 3:
				name = WOOD_NAME;
				break;
			case 4:
				name = LIGHE_NAME;
				break;
			case 5:
				name = DARK_NAME;
				break;
			default:
				break;
			}
			return name;
		}
		
		private int index_;
		public void SetIndex( int index ) {
			index_ = index;
		}
		
		public int GetIndex() {
			return index_;
		}
		
		public int GetStoryId()
		{
			return storyId_;
		}
		
		public int GetStoryType()
		{
			return storyType_;
		}
		
		public int GetStoryLevel()
		{
			return storyLevel_;
		}
		
		/// <summary>
		/// The key is localized at call time, so a language change shows up without rebuilding the
		/// config.
		/// </summary>
		public string GetName()
		{
			return LanguageManager.GetInstance().GetText( name_ );
		}
		
		public string GetDesc()
		{
			return LanguageManager.GetInstance().GetText( desc_ );
		}
		
		public int GetOpenLevel()
		{
			return levelLimit_;
		}
		
		
		/// <summary>
		/// Returns the monster config's connect id rather than monsterId_ itself, and DEFAULT_ID
		/// when MonsterManager has no config for that id.
		/// </summary>
		public int GetMonsterId()
		{
			MonsterConfig config = MonsterManager.GetInstance().GetMonsterMapById( monsterId_ );
			if( config != null ) {
				return config.GetConnectId();
			}
			return DEFAULT_ID;
		}
		
		
		public int GetSuggestCombat()
		{
			return suggestCombat_;
		}
		
		public int GetHeroExp()
		{
			return heroExp_;
		}
		
		public int GetEidolonExp()
		{
			return eidolonExp_;
		}
		
		public RewardInfo GetDropInfo()
		{
			return dropInfo_;
		}
		
		public List<KnapsackItem> GetShowDropInfo()
		{
			return mDropItems;
		}
		
		public int GetCostPp()
		{
			return costPp_;
		}
		
		public int GetCostTeamPp()
		{
			return costTeamPp_;
		}
		
		public int GetFaildCostPp()
		{
			return faildCostPp_;
		}
		
		
		
		public int GetDailyCount()
		{
			return dailyCount_;
		}
	}
}
