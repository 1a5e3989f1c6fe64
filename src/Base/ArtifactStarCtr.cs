/*
 * Drives the star-up tab for one artifact: current stats with the gain at the next star, the
 * assist rate, two skills and the upgrade cost. Create attaches to an existing object and calls
 * Init. On first use Init builds the tab content under the behavior and binds its controls once
 * through InitStart, then refreshes properties, cost and skills. InitProp compares the config for
 * the current star with the one for star+1; a missing next config means top star, which shows the
 * max marker. OnStar checks the cost locally and sends ARTIFACT_STAR_UP; the success handler
 * updates the managers, redraws through Init and calls refreshParent.
 */
using System.Runtime.CompilerServices;
using Base;
using UnityEngine;

namespace Base
{
	public class ArtifactStarCtr
	{
		/// <summary>
		/// Only stores the behavior; controls are bound later in InitStart, once the tab content
		/// exists.
		/// </summary>
		public ArtifactStarCtr(LSharpBehavior behavior)
		{
			this.mBehavior = behavior;
		}

		public string mArtifactUid
		{
			get;
			set;
		}

		public SystemDelegate.VoidDelegate refreshParent
		{
			get;
			set;
		}

		/// <summary>
		/// Init runs before the empty-uid check, so the parent callback is set in both cases; an
		/// empty uid only hides the object.
		/// </summary>
		public static ArtifactStarCtr Create(string artifactUid, GameObject preObj, SystemDelegate.VoidDelegate refreshParent)
		{
			ArtifactStarCtr controllerObj = BaseBehavior.GetControllerObj<ArtifactStarCtr>(preObj);
			controllerObj.refreshParent = refreshParent;
			controllerObj.Init(artifactUid);
			if (artifactUid == string.Empty)
			{
				preObj.SetActive(false);
			}
			return controllerObj;
		}

		public void Init(string id)
		{
			this.mArtifactUid = id;
			// Nothing is drawn when the uid has no artifact. The tab content is not built in that
			// case either, so a later Init with a valid uid builds it.
			ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(this.mArtifactUid);
			if (artifactInfo == null)
			{
				return;
			}
			// The tab content is created only when no child with that name is recorded yet.
			// RecordUI registers its controls so the GetCtrl and GetLabel lookups in InitStart can
			// find them, which means InitStart runs once per content instance.
			if (this.mBehavior.GetCtrl("b_w_satr_tab_content") == null)
			{
				GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("b_w_satr_tab_content");
				NGUIUtility.SetParent(gameObject, this.mBehavior.gameObject);
				this.mBehavior.RecordUI(gameObject.transform, true);
				this.mBehavior.SetTabDepth();
				this.InitStart();
			}
			this.InitProp(artifactInfo);
			this.InitSkill(artifactInfo);
		}

		/// <summary>
		/// Caches every label and control of the tab and wires the star button and both cost icons.
		/// It must run after the content is recorded; later refreshes only write to these cached
		/// fields.
		/// </summary>
		private void InitStart()
		{
			this.starPropTitle = this.mBehavior.GetLabel("b_w_star_prop_title");
			this.starPropTitle.text = LanguageManager.GetInstance().GetText("b_w_star_prop_title");
			this.skillTitle = this.mBehavior.GetLabel("b_w_skill_title");
			this.skillTitle.text = LanguageManager.GetInstance().GetText("b_w_skill_title");
			this.costTitle = this.mBehavior.GetLabel("b_w_cost_title");
			this.costTitle.text = LanguageManager.GetInstance().GetText("b_w_cost_title");
			this.conversionName = this.mBehavior.GetLabel("conversionName");
			this.conversionValue = this.mBehavior.GetLabel("conversionValue");
			this.conversionNext = this.mBehavior.GetLabel("conversionNextValue");
			this.starBtnLab = this.mBehavior.GetLabel("upgradeStarLab");
			this.costCoinLab = this.mBehavior.GetLabel("costCoinLab");
			this.costItemLab1 = this.mBehavior.GetLabel("costItemLab1");
			this.costItemLab2 = this.mBehavior.GetLabel("costItemLab2");
			this.costIconView1 = this.mBehavior.GetCtrl("costItem1").GetComponent<KnapsackIconView>();
			this.costIconView2 = this.mBehavior.GetCtrl("costItem2").GetComponent<KnapsackIconView>();
			this.skill1 = this.mBehavior.GetCtrl("skill1");
			this.skill2 = this.mBehavior.GetCtrl("skill2");
			this.starBtn = this.mBehavior.GetCtrl("upgradeStarBtn");
			this.costParent = this.mBehavior.GetCtrl("costItemParent");
			this.propItem = this.mBehavior.GetCtrl("prop_item_obj");
			this.propParent = this.mBehavior.GetCtrl("prop_table");
			this.costObj = this.mBehavior.GetCtrl("costObj");
			this.maxObj = this.mBehavior.GetCtrl("max_pic");
			this.starBtnLab.text = LanguageManager.GetInstance().GetText("star_up_btn");
			this.conversionName.text = LanguageManager.GetInstance().GetText("artifact_cur_star_rate");
			UIEventListener.Get(this.starBtn).onClick = new UIEventListener.VoidDelegate(this.OnStar);
			UIEventListener.Get(this.costIconView1.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnPath);
			UIEventListener.Get(this.costIconView2.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnPath);
		}

		/// <summary>
		/// Either cost icon opens the acquisition-path panel for the item it currently shows.
		/// </summary>
		private void OnPath(GameObject go)
		{
			GetPathPanelController.Create(go.GetComponent<KnapsackIconView>().GetItemType());
		}

		private void InitProp(ArtifactInfo info)
		{
			// Current and next star configs; nextStarConfig is null at the top star.
			ArtifactStarConfig artifactStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star);
			ArtifactStarConfig nextStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star + 1);
			// listProp holds four rows in a fixed order: attack, hp, armor, magic armor. Each row
			// is created on the first call and updated in place afterwards, so refreshes don't add
			// rows.
			if (this.listProp[0] == null)
			{
				// The last argument is the gain at the next star. For example, a current attack of
				// 120 and a next attack of 150 show 30. At the top star it is empty.
				this.listProp[0] = ShowPropItemNext.Create(this.propItem, this.propParent, BattlePropEnum.attack.ToString(), artifactStarConfig.attack.ToString(), (nextStarConfig != null) ? (nextStarConfig.attack - artifactStarConfig.attack).ToString() : string.Empty);
			}
			else
			{
				this.listProp[0].Init(BattlePropEnum.attack.ToString(), artifactStarConfig.attack.ToString(), (nextStarConfig != null) ? (nextStarConfig.attack - artifactStarConfig.attack).ToString() : string.Empty);
			}
			if (this.listProp[1] == null)
			{
				this.listProp[1] = ShowPropItemNext.Create(this.propItem, this.propParent, BattlePropEnum.hp.ToString(), artifactStarConfig.hp.ToString(), (nextStarConfig != null) ? (nextStarConfig.hp - artifactStarConfig.hp).ToString() : string.Empty);
			}
			else
			{
				this.listProp[1].Init(BattlePropEnum.hp.ToString(), artifactStarConfig.hp.ToString(), (nextStarConfig != null) ? (nextStarConfig.hp - artifactStarConfig.hp).ToString() : string.Empty);
			}
			if (this.listProp[2] == null)
			{
				this.listProp[2] = ShowPropItemNext.Create(this.propItem, this.propParent, BattlePropEnum.armor.ToString(), artifactStarConfig.armor.ToString(), (nextStarConfig != null) ? (nextStarConfig.armor - artifactStarConfig.armor).ToString() : string.Empty);
			}
			else
			{
				this.listProp[2].Init(BattlePropEnum.armor.ToString(), artifactStarConfig.armor.ToString(), (nextStarConfig != null) ? (nextStarConfig.armor - artifactStarConfig.armor).ToString() : string.Empty);
			}
			if (this.listProp[3] == null)
			{
				this.listProp[3] = ShowPropItemNext.Create(this.propItem, this.propParent, BattlePropEnum.magicArmor.ToString(), artifactStarConfig.magicArmor.ToString(), (nextStarConfig != null) ? (nextStarConfig.magicArmor - artifactStarConfig.magicArmor).ToString() : string.Empty);
			}
			else
			{
				this.listProp[3].Init(BattlePropEnum.magicArmor.ToString(), artifactStarConfig.magicArmor.ToString(), (nextStarConfig != null) ? (nextStarConfig.magicArmor - artifactStarConfig.magicArmor).ToString() : string.Empty);
			}
			// Both values go through ConverseRate with base 1000. The next-star text is the
			// difference prefixed with a plus sign, or empty at the top star.
			this.conversionValue.text = BattleExtraProp.ConverseRate(artifactStarConfig.assistRate, 1000f);
			this.conversionNext.text = ((nextStarConfig != null) ? ("+" + BattleExtraProp.ConverseRate(nextStarConfig.assistRate - artifactStarConfig.assistRate, 1000f)) : string.Empty);
			// The cost comes from the next star's config, since that config describes the upgrade.
			this.InitCost(nextStarConfig);
		}

		public void InitSkill(ArtifactInfo info)
		{
			ArtifactConfig artifactConfigById = EidolonManager.GetInstance().GetArtifactConfigById(info.id);
			ArtifactStarConfig artifactStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(info.id, info.star);
			// Skill objects and their view controllers are created once and reused, so Init can
			// run after every star-up.
			if (this.norSkill == null)
			{
				this.norSkill = new BattleSkill();
			}
			if (this.mainSkill == null)
			{
				this.mainSkill = new BattleSkill();
			}
			// Skill levels come from the current star config; the middle argument is always 0
			// here.
			this.norSkill.Init(artifactConfigById.normalSkillId, 0, artifactStarConfig.normalSkillLevel);
			if (this.norSkillctr == null)
			{
				this.norSkillctr = SkillItemController.Create(this.skill1, this.norSkill, false, true);
				// Only the normal skill hides its level, both when created and when refreshed.
				this.norSkillctr.HideLv();
			}
			else
			{
				this.norSkillctr.RefreshSkill(this.norSkill);
				this.norSkillctr.HideLv();
			}
			this.mainSkill.Init(artifactConfigById.mainSkillId, 0, artifactStarConfig.mainSkillLevel);
			if (this.mainSkillctr == null)
			{
				this.mainSkillctr = SkillItemController.Create(this.skill2, this.mainSkill, false, true);
			}
			else
			{
				this.mainSkillctr.RefreshSkill(this.mainSkill);
			}
		}

		/// <summary>
		/// A null next config means the artifact is at the top star, so the cost block is hidden
		/// and the max marker is shown.
		/// </summary>
		public void InitCost(ArtifactStarConfig next)
		{
			if (next != null)
			{
				this.costObj.SetActive(true);
				this.maxObj.SetActive(false);
				int costItemCount = 0;
				foreach (KnapsackItem knapsackItem in next.costInfo)
				{
					// The item whose type is 1001 fills the coin label and skips the counter, so
					// costItemCount counts only the other items.
					if (knapsackItem.GetItemType() == 1001)
					{
						this.costCoinLab.text = knapsackItem.GetOffset().ToString();
						continue;
					}
					else if (costItemCount == 0)
					{
						// The first counted item fills slot one; every later one goes to slot two.
						this.costIconView1.Refresh(knapsackItem.GetItemType(), false);
						// The text shows owned/needed, for example 3/5. The label turns red when
						// the needed amount exceeds the owned amount.
						this.costItemLab1.text = KnapsackManager.GetInstance().GetItemNum(knapsackItem.GetItemType()) + "/" + knapsackItem.GetOffset();
						if (knapsackItem.GetOffset() > KnapsackManager.GetInstance().GetItemNum(knapsackItem.GetItemType()))
						{
							this.costItemLab1.color = Color.red;
						}
						else
						{
							this.costItemLab1.color = Color.white;
						}
					}
					else
					{
						this.costIconView2.Refresh(knapsackItem.GetItemType(), false);
						this.costItemLab2.text = KnapsackManager.GetInstance().GetItemNum(knapsackItem.GetItemType()) + "/" + knapsackItem.GetOffset();
						if (knapsackItem.GetOffset() > KnapsackManager.GetInstance().GetItemNum(knapsackItem.GetItemType()))
						{
							this.costItemLab2.color = Color.red;
						}
						else
						{
							this.costItemLab2.color = Color.white;
						}
					}
					costItemCount++;
				}
				// Icons are shown to match how many items were placed: none, only the first, or
				// both.
				if (costItemCount == 0)
				{
					this.costIconView1.gameObject.SetActive(false);
					this.costIconView2.gameObject.SetActive(false);
				}
				else if (costItemCount == 1)
				{
					this.costIconView1.gameObject.SetActive(true);
					this.costIconView2.gameObject.SetActive(false);
				}
				else
				{
					this.costIconView1.gameObject.SetActive(true);
					this.costIconView2.gameObject.SetActive(true);
				}
			}
			else
			{
				this.costObj.SetActive(false);
				this.maxObj.SetActive(true);
			}
			// Lays out the cost grid again after icons were shown or hidden.
			this.costParent.GetComponent<UIGrid>().repositionNow = true;
		}

		public void OnStar(GameObject go)
		{
			// Checks locally before sending. No next star config shows a max-star tip, and any
			// cost item not in stock shows a shortage tip; only otherwise is the request sent.
			ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(this.mArtifactUid);
			ArtifactStarConfig artifactStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(artifactInfo.id, artifactInfo.star + 1);
			if (artifactStarConfig == null)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("starmaxlevel_label"), true);
				return;
			}
			foreach (KnapsackItem knapsackItem in artifactStarConfig.costInfo)
			{
				if (!KnapsackManager.GetInstance().IsItemEnough(knapsackItem))
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"), true);
					return;
				}
			}
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ARTIFACT_STAR_UP, new SystemDelegate.NetDelegate(this.SuccessStar), new SystemDelegate.NetDelegate(this.FailStar));
			socketNetCommand.AddField("id", this.mArtifactUid);
			SocketManager.GetInstance().Send(socketNetCommand);
		}

		private void SuccessStar(JsonValue json)
		{
			// Applies currency changes from the reply, then replaces the stored artifact. Only one
			// of eidolon or hero is updated: hero is read only when there is no eidolon key.
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
			if (json.HasKey("eidolon"))
			{
				EidolonInfo eidolonInfo = new EidolonInfo();
				eidolonInfo.Init(json.Get("eidolon"));
				EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo);
			}
			else if (json.HasKey("hero"))
			{
				HeroInfo heroInfo = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
			}
			// Redraws from the updated manager data, then lets the owner refresh its own view.
			this.Init(this.mArtifactUid);
			if (this.refreshParent != null)
			{
				this.refreshParent.Invoke();
			}
		}

		private void FailStar(JsonValue json)
		{
		}

		/// <summary>
		/// Name used both to find the existing tab content and to load its prefab.
		/// </summary>
		private const string TAB_PREFAB_NAME = "b_w_satr_tab_content";

		public int maxStar = 20;

		private UILabel starPropTitle;

		private UILabel skillTitle;

		private UILabel costTitle;

		private UILabel conversionName;

		private UILabel conversionValue;

		private UILabel conversionNext;

		private UILabel starBtnLab;

		private UILabel costCoinLab;

		private UILabel costItemLab1;

		private UILabel costItemLab2;

		private GameObject starBtn;

		private GameObject costParent;

		private GameObject propItem;

		private GameObject propParent;

		private GameObject costObj;

		private GameObject maxObj;

		private GameObject skill1;

		private GameObject skill2;

		private KnapsackIconView costIconView1;

		private KnapsackIconView costIconView2;

		private BattleSkill norSkill;

		private SkillItemController norSkillctr;

		private BattleSkill mainSkill;

		private SkillItemController mainSkillctr;

		/// <summary>
		/// Four property rows, indexed as in InitProp; each stays null until first drawn.
		/// </summary>
		private ShowPropItemNext[] listProp = new ShowPropItemNext[4];

		private LSharpBehavior mBehavior;
	}
}
