/*
 * Controls one formation slot in the arena embattle view. Create clones a template under a parent,
 * activates it and returns its controller. A slot is filled in one of two ways. Init takes an id
 * for the player's own team: ids below 100 draw the hero from HeroManager, and ids above 70000
 * draw an eidolon from EidolonManager. InitTarget reads an opponent entry from server JSON. Both
 * routes end in SetBg, which switches between the filled look and the empty placeholder. getNature
 * turns a nature code into an element sprite name.
 */
using UnityEngine;


namespace Base
{
	/// <summary>
	/// 竞技场伊多芒Item
	/// </summary>
	public class ArenaEidolonItem
	{
		private LSharpBehavior mBehavior;
		private UILabel level;
		private UISprite property;
		private GameObject content;
		private GameObject bg1;
		private GameObject bg2;
		private KnapsackIconView view_;
		private BJLanguageTextPair notHaveText;
		protected UILabel iconStar_;
		
		public ArenaEidolonItem(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			level = mBehavior.GetLabel("arena_eidolonlevel_label");
			property = mBehavior.GetSprite("arena_eidolonproperty_label");
			content = mBehavior.GetCtrl("arena_eidoloncontent_go");
			iconStar_ = mBehavior.GetLabel("arena_eidolon_star_label");
			notHaveText = mBehavior.GetTextPair("not_have_label");
			bg1 = mBehavior.GetCtrl("arena_eidolonitembg_sprite");
			bg2 = mBehavior.GetCtrl("arena_eidolonitembg_sprite1");
			view_ = content.GetComponent<KnapsackIconView>();
		}
		
		public static ArenaEidolonItem Create(GameObject preItem, GameObject parent)
		{
			GameObject go = NGUITools.AddChild(parent, preItem);
			go.SetActive(true);
			ArenaEidolonItem item = BaseBehavior.GetControllerObj<ArenaEidolonItem>(go);
			return item;
		}
		
		public void Start()
		{
		}

		/// <summary>
		/// 根据ID初始化主角或精灵
		/// </summary>
		/// <param name="eidolonId">Eidolon identifier.</param>
		public void Init(int eidolonId)
		{
			// Examples: Init(5) fills the hero; Init(70001) fills an eidolon; Init(150) runs
			// neither but still calls SetBg(true), so the content shows whatever it last held;
			// Init(0) or a negative id shows the empty slot.
			if (eidolonId > 0)
			{
				if (eidolonId < 100)
				{
					InitHeroItem();
				}
				else if (eidolonId > 70000)
				{
					InitEidolonItem(eidolonId);
				}
				SetBg(true);
			}
			else
			{
				SetBg(false);
			}
		}

		/// <summary>
		/// Inits the enemy target.
		/// </summary>
		/// <param name="eidolonId">Eidolon identifier.</param>
		/// <param name="enemyInfo">Enemy info.</param>
		public void InitTarget(int eidolonId, JsonValue enemyInfo)
		{
			BJDebug.LogCR("eidolonId = " + eidolonId);
			if (eidolonId != 0)
			{
				// Scans every enemy entry for a matching charactorId; if several match, the last
				// one wins, and if none match, the widgets keep their previous values.
				for(int i = 0; i < enemyInfo.GetLength(); i++)
				{
					JsonValue json = enemyInfo.Get(i);
					if (eidolonId == json.Get("charactorId").GetInt())
					{
						int runesLvl = json.Get("runesLevel").GetInt();
						view_.Refresh(json.Get("icon").GetInt(), runesLvl, false);
						
						
						level.text = json.Get("level").ToString();
						property.gameObject.SetActive(true);
						property.spriteName = getNature(json.Get("nature").GetInt());
						iconStar_.gameObject.SetActive(true);
						iconStar_.text = BJUtility.CreateQualityStarMini(json.Get("star").GetInt());
					}
				}
			}
			// Any nonzero id gets the filled background, even when no enemy entry matched.
			SetBg(!(eidolonId == 0));
		}
		
		/// <summary>
		/// Inits the player item.
		/// </summary>
		public void InitHeroItem()
		{
			// Unlike the eidolon and target paths, the property sprite's object is not activated
			// here. The labels are set before the view_ check, so they still update when the icon
			// view is missing.
			iconStar_.gameObject.SetActive(true);
			HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();

			iconStar_.text = BJUtility.CreateQualityStarMini(heroInfo.GetStar());
			property.spriteName = getNature(heroInfo.GetNature());
			level.text = heroInfo.GetLevel().ToString() ;
			if (view_ == null)
			{
				BJDebug.LogCR("bug icon Id" + PlayerInfo.GetInstance().GetIcon());
				return;
			}
			view_.Refresh(heroInfo.GetCharactorId(), false);
		}
		
		public void InitEidolonItem(int eidolonId)
		{
			if (view_ == null)
			{
				return;
			}
			
			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
			
			// The icon is refreshed before eidolonInfo is read, using the raw id and the
			// two-argument Refresh.
			view_.Refresh(eidolonId, false);
			iconStar_.gameObject.SetActive(true);
			iconStar_.text = BJUtility.CreateQualityStarMini(eidolonInfo.GetStar());
			level.text = eidolonInfo.GetLevel().ToString();
			// Each filled eidolon slot passes its own battle combat to
			// ArenaManager.SetTotalFightting.
			ArenaManager.GetInstance().SetTotalFightting(eidolonInfo.GetBattleCombat());
			
			property.gameObject.SetActive(true);
			property.spriteName = getNature(EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetNature());
		}

		public string getNature(int nature)
		{
			// Codes 0 to 5 map to element sprites; any other code returns an empty string as the
			// sprite name.
			switch (nature)
			{
			case 0:
				return "nature_all_eidolon";
			case 1:
				return "nature_water_eidolon";
			case 2:
				return "nature_fire_eidolon";
			case 3:
				return "nature_wood_eidolon";
			case 4:
				return "nature_bare_eidolon";
			case 5:
				return "nature_dark_eidolon";
			}
			return string.Empty;
		}
		
		public GameObject gameObject
		{
			get
			{
				return mBehavior.gameObject;
			}
		}
		
		/// <summary>
		/// 设置背景图
		/// </summary>
		/// <param name="isNormal"></param>
		private void SetBg(bool isNormal)
		{
			// true shows the content and bg1 and hides bg2; false does the reverse and refreshes
			// the placeholder text. bg1, bg2 and notHaveText are null-checked, so these lookups
			// may be absent.
			if (isNormal)
			{
				content.gameObject.SetActive(true);
				if(bg1 != null)
				{
					bg1.SetActive(true);
				}
				if(bg2 != null)
				{
					bg2.SetActive(false);
				}
			}
			else
			{
				content.gameObject.SetActive(false);
				if(bg1 != null)
				{
					bg1.SetActive(false);
				}
				if(bg2 != null)
				{
					bg2.SetActive(true);
				}
				if (notHaveText != null)
				{
					notHaveText.Refresh();
				}
			}
		}
	}
}
