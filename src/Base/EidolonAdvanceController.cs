/*
 * Drives the star-upgrade (advance) tab for either the player's hero or a single eidolon, choosing
 * between them with PromoteController.IsHero() throughout. Init loads the tab prefab if needed,
 * then InitStart binds all widgets by name in the Init_ helpers before Default_Refresh fills them,
 * so the helpers must run before any refresh. Default_Refresh recomputes the max-star state, the
 * current stats with next-star growth, what the next star unlocks, the cost items and the stone
 * count, and caches whether the costs are covered. OnAdvance checks level, battle, max-star and
 * cost rules, then sends one promote request at a time, guarded by isCanAdvance. The success
 * handlers update the managers, broadcast old and new stats, and call Default_Refresh again.
 */
namespace Base {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 英灵-升星界面
	/// </summary>
	public class EidolonAdvanceController {
		/// <summary>
		/// Serves both as the control name checked under the behavior and as the asset name
		/// instantiated when that control is absent.
		/// </summary>
		private const string TAB_PREFAB_NAME = "eidolon_info_advance_tab_content";

		// 清理foreachParent
		private GameObject ClearObJParent;

		/// <summary>
		/// These public widget fields are assigned by name in the Init_ helpers during Init; they
		/// are not usable before Init has run.
		/// </summary>
		public BJLanguageTextPair noPathTip;
		public UILabel stoneNumText;
		public UISprite advanceStoneIcon;
		public UISlider advanceSlider;
		public UILabel advanceSliderLab;
		public GameObject advanceBtn;
		public UILabel advanceBtnText;
		public GameObject noPathObj;

		// 消耗信息(在Mid界面)
		private GameObject mAdvaceCostInfo;

		// 英灵信息顶部(在Mid界面)
		private GameObject mEidolonInfo_AdvanceTop;

		// 提升英灵品阶，升星引导按钮
		public GameObject canAdvaceTipIcon_;

		public UISprite btnSprite;

		// 获得物品标题
		public BJLanguageTextPair advanceGetPathTitle;

		// 装备获取途径预设
		public GameObject getItemObj_;

		// 装备获取途径预设的实例
		public GameObject getItem_;

		// 父控制器
		private PromoteController mParentController;

		// 升星消耗配置
		private EidolonAdvanceStarConfig eidolonAdvanceStarConfig_;

		// 配置对象
		private EidolonConfig config;

		// 英灵ID
		private int mEidolonID;

		// 父Behavior
		public LSharpBehavior mBehavior;

		// 拥有魂晶数量
		private float hasStone;

		// 魂晶ID
		private int stoneId;

		/// <summary>
		///  获取道具图标
		/// </summary>
		private KnapsackIconView mIconView;

		// 是否插入跳转回调Click方法
		private bool mIsAddClick;

		// 升级到最大等级后物体
		private GameObject mAdvance_CompleteParent;

		private GameObject mNextStar_UpBtn;

		// 升级所需经验
		private UILabel mNeedCostLabel;

		// 属性最大物品界面
		private GameObject mMaxPropObj;

		// 升星强化背包物品父节点
		private GameObject mStrengthenInfo_Parent;

		// 英灵达到最大阶数标题
		private UILabel mMaxTitle;

		// 英灵达到最大属性描述
		private UILabel mMaxProp_Tip;

		// 英雄即将进阶界面信息
		private HeroInfo mOldHeroInfo;

		private GameObject mEidolonInfoGainBtn;
		private UILabel mEidolonInfoGainLabel;

		// 阶数消耗物品是否足够
		private bool mStarUpgradeCostEnough = false;

		// 英灵阶数是否已达最大
		private bool mStarMax;

		// AdvanceContent物体
		private GameObject mAdvanceContent_Parent;

		// 溢价魔纳获取界面
		private GameObject mSoulStoneGetPath_Parent;

		// 升星最大界面
		private GameObject mMaxStarObj;

		// 兑换魂晶按钮
		private GameObject megnaEntranceBtn;
		private GameObject megnaEntrance;
		private UILabel megnaEntranceLabel;

		private UISprite mTBg;

		private bool mIsStoneEnough;
		private bool mIsCoinEnough;

		// 显示技能物品父节点
		private GameObject mSkillItemParent;

		/// <summary>
		/// 技能解锁技能物体
		/// </summary>
		private GameObject mSkillItem;

		/// <summary>
		/// 天赋解锁天赋物体
		/// </summary>
		private GameObject mTalentItem;

		/// <summary>
		/// 天赋解锁天赋父节点
		/// </summary>
		private GameObject mTalentItemParent;

		/// <summary>
		/// 技能解锁技能图标
		/// </summary>
		private UISprite mSkillItemIcon;

		/// <summary>
		/// 天赋解锁天赋图标
		/// </summary>
		private UISprite mTalentItemIcon;

		/// <summary>
		/// 技能解锁技能名字
		/// </summary>
		private UILabel mSkillItemName;

		/// <summary>
		/// 天赋解锁天赋名字
		/// </summary>
		private UILabel mTalentItemName;

		private UILabel mUnlockSkillTitle;

		private UILabel mUnlockNone;

		/// <summary>
		/// HP标题
		/// </summary>
		private UILabel mProp_HP_title;

		/// <summary>
		/// ATK标题
		/// </summary>
		private UILabel mProp_ATK_title;

		/// <summary>
		/// DEF标题
		/// </summary>
		private UILabel mProp_DEF_title;

		/// <summary>
		/// MagDEF标题
		/// </summary>
		private UILabel mProp_MagDEF_title;

		/// <summary>
		/// HP值
		/// </summary>
		private UILabel mProp_HP_val;

		/// <summary>
		/// ATK值
		/// </summary>
		private UILabel mProp_ATK_val;

		/// <summary>
		/// DEF值
		/// </summary>
		private UILabel mProp_DEF_val;

		/// <summary>
		/// MagDEF值
		/// </summary>
		private UILabel mProp_MagDEF_val;

		/// <summary>
		/// 速度
		/// </summary>
		private UILabel mProp_Speed_title;

		/// <summary>
		/// 速度值
		/// </summary>
		private UILabel mProp_Speed_val;

		/// <summary>
		/// 消耗物品父节点
		/// </summary>
		private GameObject mCostItem_parent;

		/// <summary>
		/// 带下划线物体
		/// </summary>
		private GameObject mCenterObj;

		/// <summary>
		/// 消耗锁对应背景
		/// </summary>
		private GameObject mCostItem_Bg;

		/// <summary>
		/// 消耗锁对应图标
		/// </summary>
		private GameObject mCostItem_Icon;

		/// <summary>
		/// 消耗道具物体
		/// </summary>
		private GameObject mCostItemObj;


		/// <summary>
		/// 升级消耗魂石
		/// </summary>
		private GameObject mCostItem_SoulStone;


		// 挑战
		private GameObject mHeroChallenge;

		/// <summary>
		/// 消耗数量
		/// </summary>
		private UILabel mCostItem_Num;

		/// <summary>
		/// 英灵进阶（升星）-当英灵阶次达到最大之后。 卡片右侧需要提升属性的部分
		/// </summary>
		private UILabel mEidolonAdvanceConsumeCostItemvalLabel;


		// 等级限制
		private UILabel mLevelLimitTitle;
		private UILabel mLevelLimitValue;

		/// <summary>
		/// Gate that lets only one advance request be in flight; cleared just before sending and
		/// set back by the failure callback, by SuccessPromote, by the eidolon info panel's close
		/// callback, or by Init.
		/// </summary>
		private bool isCanAdvance = true;

		// 消耗道具不足文字颜色
		Color ItemNoEnoughColor = Color.red;
		// 消耗道具足够文字颜色
		Color ItemEnoughColor = Color.white;

		// 当前阶次所解锁技能集
		private List<SkillConfig> containSkillList = new List<SkillConfig>();
		// 当前阶次所解锁天赋集
		private List<EidolonGiftInfo> containTalentList = new List<EidolonGiftInfo>();

		/// <summary>
		/// Marks the guide as not ready for this behavior's object; Init flips it back to ready
		/// only after every widget is bound and refreshed.
		/// </summary>
		public EidolonAdvanceController(LSharpBehavior behavior) {
			mBehavior = behavior;
			GuidePause.SetReady(mBehavior.gameObject, false);
		}

		/// <summary>
		/// 初始化身份卡升星功能
		/// </summary>
		/// <param name="eidolonId">Eidolon identifier.</param>
		/// <param name="advanceObj">Advance object.</param>
		/// <param name="parentcontroller">Parentcontroller.</param>
		public static EidolonAdvanceController Create(int eidolonId, GameObject advanceObj, PromoteController parentcontroller) {
			// The controller object comes from the behavior on advanceObj; Init is called on every
			// Create, so repeat calls rebind and refresh the same controller.
			EidolonAdvanceController controller = BaseBehavior.GetControllerObj<EidolonAdvanceController>(advanceObj);
			controller.Init(eidolonId, parentcontroller);
			// An id of 0 still runs the full Init before the panel is hidden, so the widgets stay
			// bound for a later Default_Refresh.
			if (eidolonId == 0) {
				advanceObj.SetActive(false); 
			}
			return controller;
		}

		/// <summary>
		/// Binds the container objects used by the view toggles, then runs all Init_ helpers and
		/// one full refresh; the get-path panel is hidden afterward so the tab opens on the advance
		/// content.
		/// </summary>
		private void InitStart() {
			mAdvanceContent_Parent = mBehavior.GetCtrl("EidolonInfo_AdvanceContent_Obj");
			mAdvaceCostInfo = mBehavior.GetCtrl("EidolonAdvanceCostInfo");
			mEidolonInfo_AdvanceTop = mBehavior.GetCtrl("EidolonInfo_AdvanceTop_Obj");
			mSoulStoneGetPath_Parent = mBehavior.GetCtrl("EidolonInfo_AdvanceMid_Obj");
			mMaxPropObj = mBehavior.GetCtrl("NS_UpgradeMore_Obj");
			mAdvance_CompleteParent = mBehavior.GetCtrl("up_lv_max_obj");
			ClearObJParent = mBehavior.GetCtrl("ClearObJParent");
			mTBg = mBehavior.GetSprite("T_Sprite_Bg");

			Default_Init();
			Default_Refresh(mEidolonID);//数据和UI是在Init以后才有效的
			mSoulStoneGetPath_Parent.SetActive(false);

		}

		/// <summary>
		/// Order matters only in that all these run before any Refresh_ method, since the refreshes
		/// dereference the widgets they assign; Init_MegnaEntranceStone also needs
		/// mParentController to be set already.
		/// </summary>
		private void Default_Init() {
			Init_PropMax();
			Init_MaxPropInfo();//英灵达到进阶最大值后,属性显示;
			Init_MaxProp_CostInfo();//英灵达到进阶最大值后左下角消耗情况
			Init_MaxProp_SoulStoneInfo();//英灵达到进阶最大值后的魂石情况
			Init_PropInfoAndSkill();//App进阶以后需要提升的属性和技能;
			Init_GetPath_();
			Init_Soaring();
			Init_KnapsackIcon();
			Init_MegnaEntranceStone();
		}

		/// <summary>
		/// App进阶以后需要提升的属性和技能。
		/// </summary>
		private void Init_PropInfoAndSkill() {
			// 技能解锁技能父节点:用的通用父节点(天赋也会挂在他的下面)
			mSkillItemParent = mBehavior.GetCtrl("skillItemObj");
			// 技能物体控件
			mSkillItem = mBehavior.GetCtrl("Skill_ItemIcon_Sprite");
			// 获取天赋共用物体
			mTalentItem = mBehavior.GetCtrl("Talent_ItemIcon_Sprite");
			// 获取天赋共用父亲
			mTalentItemParent = mSkillItemParent;
			// 技能解锁技能图标
			mSkillItemIcon = mBehavior.GetSprite("Skill_ItemIcon_Sprite");
			// 天赋解锁技能图标
			mTalentItemIcon = mBehavior.GetSprite("Talent_ItemIcon_Sprite");
			// 技能解锁技能名字
			mSkillItemName = mBehavior.GetLabel("skill_name_label");
			// 天赋解锁天赋名字
			mTalentItemName = mBehavior.GetLabel("talent_name_label");
			// 技能解锁标题
			mUnlockSkillTitle = mBehavior.GetLabel("skill_unlock_title");
			// 无解锁
			mUnlockNone = mBehavior.GetLabel("skill_unlock_none");
			// HP标题
			mProp_HP_title = mBehavior.GetLabel("Prop_HP_title");
			// ATK标题
			mProp_ATK_title = mBehavior.GetLabel("Prop_ATK_title");
			// DEF标题
			mProp_DEF_title = mBehavior.GetLabel("Prop_DEF_title");
			// MagDEF标题
			mProp_MagDEF_title = mBehavior.GetLabel("Prop_MagDEF_title");
			// HP值
			mProp_HP_val = mBehavior.GetLabel("Prop_HP_value");
			// ATK值
			mProp_ATK_val = mBehavior.GetLabel("Prop_ATK_value");
			// DEF值
			mProp_DEF_val = mBehavior.GetLabel("Prop_DEF_value");
			// MagDEF值
			mProp_MagDEF_val = mBehavior.GetLabel("Prop_MagDEF_value");

			// 速度标题
			mProp_Speed_title = mBehavior.GetLabel("Prop_Speed_title");
			// 速度属性值
			mProp_Speed_val = mBehavior.GetLabel("Prop_Speed_value");

			// Both templates stay hidden; the refresh methods clone them into the shared grid, and
			// each clone is activated individually.
			mSkillItem.SetActive(false);
			mTalentItem.SetActive(false);

			// 翻译
			mProp_HP_title.text = LanguageManager.GetInstance().GetText("prop_hp");
			// Titles are localized once here; only the values are rewritten on each refresh.
			mProp_ATK_title.text = LanguageManager.GetInstance().GetText("prop_atk");
			mProp_DEF_title.text = LanguageManager.GetInstance().GetText("prop_def");
			mProp_Speed_title.text = LanguageManager.GetInstance().GetText("prop_speed");
			mProp_MagDEF_title.text = LanguageManager.GetInstance().GetText("prop_magic_def");
			mUnlockSkillTitle.text = LanguageManager.GetInstance().GetText("next_star_unlock_skill");
			mUnlockNone.text = LanguageManager.GetInstance().GetText("rob_none");
		}

		/// <summary>
		/// 进阶开始界面 初始化 
		/// </summary>
		void Init_PropMax() {
			// mMaxProp_Tip is rewritten on every refresh by Refresh_GrowthStar_NowStar_PropInfo,
			// either with the max text or with the next star's level requirement.
			mMaxProp_Tip = mBehavior.GetLabel("None_Max_Config_Obj");
			mMaxTitle = mBehavior.GetLabel("upgrade_tab_text_1");
			mMaxTitle.text = LanguageManager.GetInstance().GetText("achieve_33_title");
		}

		/// <summary>
		/// 英灵达到进阶最大值后,属性显示;
		/// </summary>
		void Init_MaxPropInfo() {
		}

		/// <summary>
		/// 英灵达到进阶最大值后左下角消耗情况
		/// </summary>
		void Init_MaxProp_CostInfo() {
			// Besides cost labels, this also binds the advance button, the tip icon and the
			// hero-challenge block that Refresh_GrowthStar_CostItems swaps in when a battle is
			// required.
			mNeedCostLabel = mBehavior.GetLabel("eidolon_next_consume_num_text");
			mStrengthenInfo_Parent = mBehavior.GetCtrl("eidolon_advance_consume_mStrengthen_obj");
			mNextStar_UpBtn = mBehavior.GetCtrl("Next_Lv_Consume_Obj");
			advanceBtn = mBehavior.GetCtrl("eidolon_info_advance_button");
			advanceBtnText = mBehavior.GetLabel("eidolon_info_advace_btn_text");
			btnSprite = mBehavior.GetSprite("EidolonInfo_AdvanceBtnBg_Sprite");
			canAdvaceTipIcon_ = mBehavior.GetCtrl("eidolon_info_advance_tip_icon");
			mNeedCostLabel.text = LanguageManager.GetInstance().GetText("advance_need_cost");

			mCenterObj = mBehavior.GetCtrl("Center_title");
			mHeroChallenge = mBehavior.GetCtrl("HeroChallenge");

			mLevelLimitTitle = mBehavior.GetLabel("hero_challenge_level_limit_label");
			mLevelLimitValue = mBehavior.GetLabel("hero_challenge_level_limit_value");

			mLevelLimitTitle.text = LanguageManager.GetInstance().GetText("advance_hero_challenge_title");

			// The whole advance flow starts from this click handler.
			UIEventListener.Get(advanceBtn).onClick = OnAdvance;
		}

		/// <summary>
		/// 英灵达到进阶最大值后的魂石情况
		/// </summary>
		void Init_MaxProp_SoulStoneInfo() {
			advanceStoneIcon = mBehavior.GetSprite("eidolon_info_advance_stone_icon");
			advanceSlider = mBehavior.GetSlider("eidolon_info_advance_stone_slider");
			advanceSliderLab = mBehavior.GetLabel("eidolon_info_advance_val_label");
			mEidolonInfoGainBtn = mBehavior.GetCtrl("eidolon_info_gain_button");
			mEidolonInfoGainLabel = mBehavior.GetLabel("eidoloninfo_gain_btn_bg_label");

			stoneNumText = mBehavior.GetLabel("eidolon_info_stone_num_text");
			// Uses mEidolonID, so Init must set it before InitStart; when the id equals the player
			// hero's character id, the label uses the item 3005 name text instead of the generic
			// stone text.
			stoneNumText.text = mEidolonID != HeroManager.GetInstance().GetHeroInfo().GetCharactorId()
				                    ? LanguageManager.GetInstance().GetText("eidolon_advance_stone_num_text")
				                    : LanguageManager.GetInstance().GetText("knapsack_item_3005");
			mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_advance_btn_gain");
			stoneNumText.alpha = 0.8f;
			// The gain button toggles between the advance content and the stone get-path list; see
			// OnChangeDefaultAndGetPath.
			UIEventListener.Get(mEidolonInfoGainBtn).onClick = OnChangeDefaultAndGetPath;
		}

		/// <summary>
		/// 升星进阶界面初始化  不同升星界面
		/// </summary>
		void Init_GetPath_() {
			// 获得渠道父节点
			getItemObj_ = mBehavior.GetCtrl("eidolon_info_stone_get_grid");
			// 渠道物体实例
			getItem_ = mBehavior.GetCtrl("eidolon_info_get_item");
			// 无渠道物体
			noPathObj = mBehavior.GetCtrl("eidolon_info_has_no_path_obj");
			// 无升星石
			noPathTip = mBehavior.GetTextPair("eidolon_info_has_no_path_label");
			// 升星所需获得物品描述文字
			advanceGetPathTitle = mBehavior.GetTextPair("EidolonInfo_AdvanceMidTitle_Label");

			advanceGetPathTitle.Refresh();

			// This KnapsackIconView shows the stone icon; Refresh_StoneIcon refreshes it with a
			// different Refresh overload for the hero and for an eidolon.
			mIconView = mBehavior.GetCtrl("eidolon_info_advance_stone_icon_obj").GetComponent<KnapsackIconView>();
		}


		/// <summary>
		/// 升星界面
		/// </summary>
		private void Init_Soaring() {
			// Starts hidden; Refresh_MaxStar shows it once mStarMax is true.
			mMaxStarObj = mBehavior.GetCtrl("max_pic");
			mMaxStarObj.SetActive(false);
		}

		/// <summary>
		/// 道具图标生成
		/// </summary>
		void Init_KnapsackIcon() {
			// 以前的没删 
			mCostItem_Bg = mBehavior.GetCtrl("eidolon_advance_consume_icon_nature");
			mCostItem_Num = mBehavior.GetLabel("eidolon_advance_consume_num");
			mCostItem_Icon = mBehavior.GetCtrl("eidolon_advance_consume_icon");

			// 新增图标图标
			mCostItemObj = mBehavior.GetCtrl("eidolon_advance_consume_icon_obj");
			mCostItem_parent = mBehavior.GetCtrl("costItemParent");
			mCostItem_SoulStone = mBehavior.GetCtrl("eidolon_advance_strone");

			// Template for cost icons; Refresh_GrowthStar_CostItems clones it under
			// mCostItem_parent with NGUITools.AddChild and activates each clone.
			mCostItemObj.SetActive(false);
		}


		/// <summary>
		/// 魂石兑换入口
		/// </summary>
		void Init_MegnaEntranceStone() {
			megnaEntrance = mBehavior.GetCtrl("megnaEntrance");
			megnaEntranceLabel = mBehavior.GetLabel("megnaTxt");
			megnaEntranceBtn = mBehavior.GetCtrl("megnaEntranceBtn");
			// Clicks are taken on megnaEntrance while visibility is set on megnaEntranceBtn; the
			// exchange entry is hidden for the hero, and Refresh_MaxStar also hides it at max
			// star.
			UIEventListener.Get(megnaEntrance).onClick = OnMegnaPanel;
			megnaEntranceLabel.text = LanguageManager.GetInstance().GetText("megna_exchange_entrance_label");
			// Calls mParentController, which Init assigns before InitStart runs.
			megnaEntranceBtn.SetActive(!mParentController.IsHero());
		}

		/// <summary>
		/// Full rebuild for the given id, called at init and after each successful advance; it
		/// always resets the toggle to the advance-content view.
		/// </summary>
		public void Default_Refresh(int id) {
			mEidolonID = id;
			mIsChange = true;
			mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_advance_btn_gain");
			mAdvanceContent_Parent.SetActive(true);
			mSoulStoneGetPath_Parent.SetActive(false);
			// Same position and background height as the return branch of
			// OnChangeDefaultAndGetPath, so both paths give the same layout.
			megnaEntranceBtn.transform.localPosition = new Vector3(-274.6f, -204f, 0f);
			mTBg.height = 488;
			// The hero is compared with the hero max star and an eidolon with the eidolon max
			// star; mStarMax drives Refresh_MaxStar right below.
			bool isHero = mParentController.IsHero();
			if (isHero) {
				mStarMax = (HeroManager.GetInstance().GetHeroInfo().GetStar() >= GlobalConfig.GetInstance().GetHeroMaxStar());
			} else {
				mStarMax = (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID).GetStar() >= GlobalConfig.GetInstance().GetEidolonMaxStar());
			}
			// Visibility is set first, so later steps only fill content inside whatever remains
			// shown.
			Refresh_MaxStar();
			Refresh_GrowthStar_NowStar_PropInfo(isHero);
			// Cleared once here and not inside the two unlock methods, because skills and talents
			// are cloned into the same grid and must add to each other's entries.
			ClearChild(mSkillItemParent);
			// The skill pass runs before the talent pass; the talent pass looks at
			// containSkillList to decide whether the "none" label is shown.
			Refresh_GrowthStar_NextStar_UnlockSkill(isHero);
			Refresh_GrowthStar_NextStar_UnlockTalent(isHero);
			// This sets mStarUpgradeCostEnough, which Refresh_Tip reads through CanAdvance, so it
			// has to run before Refresh_Tip.
			Refresh_GrowthStar_CostItems(isHero);
			Refresh_MaxProp_PropsInfo();
			Refresh_MaxProp_CostItems();
			Refresh_StoneIcon();
			Refresh_StoneNum();
			Refresh_Tip();

		}

		/// <summary>
		/// App进阶以后需要提升的属性和技能。下一阶解锁技能
		/// </summary>
		private void Refresh_GrowthStar_NextStar_UnlockSkill(bool isHero) {
			// 1.查找当前阶次和下个阶次
			int currentStar = 0;
			// Reads the current star from the hero or from the eidolon record; the next star is
			// that value plus one.
			if (isHero) {
				HeroInfo heroinfo = HeroManager.GetInstance().GetHeroInfo();
				currentStar = heroinfo.GetStar();
			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				currentStar = eidolonInfo.GetStar();
			}

			// 2.如果阶次达到最大,则获得最大技能
			if (currentStar == GlobalConfig.GetInstance().GetEidolonMaxStar()) {
				mUnlockNone.gameObject.SetActive(true);
				mSkillItemParent.SetActive(false);
				return;

			}
			// 3.若未达最大，则当前所有技能
			Dictionary<int, BattleSkill> skillList;
			if (isHero) {
				HeroInfo heroinfo = HeroManager.GetInstance().GetHeroInfo();
				skillList = heroinfo.GetSkillList();
			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				skillList = eidolonInfo.GetSkills();
			}
			containSkillList.Clear();
			// Example: at star 3 only skills whose unlock star is 4 are collected; skills unlocked
			// at earlier or later stars are skipped.
			int maxStar = currentStar + 1;
			foreach (KeyValuePair<int, BattleSkill> iter in skillList) {
				int skillId = iter.Key;
				SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(skillId);
				// Each key of the skill map is looked up in SkillManager, so every key is expected
				// to have a skill config.
				if (skillConfig.GetUnlockStar() == maxStar) {
					containSkillList.Add(skillConfig);
				}
			}
			if (containTalentList.Count == 0 && containSkillList.Count == 0) {
				mUnlockNone.gameObject.SetActive(true);
				mSkillItemParent.SetActive(false);
			}
			// 4.展示当前技能
			if (containSkillList.Count != 0) {
				mUnlockNone.gameObject.SetActive(false);
				mSkillItemParent.SetActive(true);
				for (int i = 0; i < containSkillList.Count; ++i) {
					// 图标
					IconUtility.SetSkillIcons(mSkillItemIcon.gameObject, containSkillList[i].GetID(), false);
					// 名字
					mSkillItemName.text = LanguageManager.GetInstance().GetText(containSkillList[i].GetName());
					// The template's icon and name are set just before cloning, so each clone
					// carries the values of its own skill while the template itself stays hidden.
					GameObject newGameObject = GameObject.Instantiate(mSkillItem);
					// Stripping "(Clone)" keeps the clone's name equal to the template name, in
					// case lookups by name happen later.
					newGameObject.name = newGameObject.name.Replace("(Clone)", string.Empty);
					newGameObject.SetActive(true);
					NGUIUtility.SetParent(newGameObject, mSkillItemParent);
				}
				// Immediate layout of the entries added so far; the talent pass adds its own
				// entries and repositions the same grid again.
				mSkillItemParent.GetComponent<UIGrid>().Reposition();
			}

		}

		/// <summary>
		/// 虽然也是技能的父级节点，但是由于华丽更换为天赋，故得天赋用最初技能的父级节点
		/// </summary>
		/// <param name="isHero"></param>
		private void Refresh_GrowthStar_NextStar_UnlockTalent(bool isHero) {
			// Same shape as the skill pass, but it selects talents by asking each gift whether it
			// opens at the current star.
			int currentStar = 0;
			if (isHero) {
				HeroInfo heroinfo = HeroManager.GetInstance().GetHeroInfo();
				currentStar = heroinfo.GetStar();
			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				currentStar = eidolonInfo.GetStar();
			}

			// 2.如果阶次达到最大,则获得最大技能
			if (currentStar == GlobalConfig.GetInstance().GetEidolonMaxStar()) {
				mUnlockNone.gameObject.SetActive(true);
				mSkillItemParent.SetActive(false);
				return;

			}
			// 3.天赋
			Dictionary<int, EidolonGiftInfo> talentMaps;
			if (isHero) {
				var hero = HeroManager.GetInstance().GetHeroInfo();
				talentMaps = hero.GetGiftInfo();
			} else {
				var eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				talentMaps = eidolon.GetGiftInfo();
			}
			containTalentList.Clear();
			int maxStar = currentStar + 1;
			foreach (var data in talentMaps.Values) {
				// The current star, not currentStar + 1, is passed; GetWillOpen decides for itself
				// which gifts open at the next step.
				if (data.GetWillOpen(currentStar)) {
					containTalentList.Add(data);
				}
			}
			if (containTalentList.Count == 0 && containSkillList.Count == 0) {
				mUnlockNone.gameObject.SetActive(true);
				mTalentItemParent.SetActive(false);
			}
			if (containTalentList.Count != 0) {
				mUnlockNone.gameObject.SetActive(false);
				mTalentItemParent.SetActive(true);
				for (int i = 0; i < containTalentList.Count; ++i) {
					// 图标
					IconUtility.SetTalentIcons(mTalentItemIcon.gameObject, containTalentList[i].GetGiftType(), false);
					// The talent name comes from the gift prop config at level 1 for the gift
					// type, since only the type is used here.
					var propConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(containTalentList[i].GetGiftType(), 1);
					// 名字
					mTalentItemName.text = LanguageManager.GetInstance().GetText(propConfig.GetNmaeKey());
					GameObject newGameObject = GameObject.Instantiate(mTalentItem);
					newGameObject.name = newGameObject.name.Replace("(Clone)", string.Empty);
					newGameObject.SetActive(true);
					NGUIUtility.SetParent(newGameObject, mTalentItemParent);
				}
				// Grid for skills and talents together; it is repositioned once more after the
				// talent clones are attached.
				mTalentItemParent.GetComponent<UIGrid>().Reposition();
			}
		}

		/// <summary>
		/// 获取升星魂石获得渠道
		/// </summary>
		void GetPathInfo() {
			// 获得魂石ID
			EidolonConfig ec = EidolonManager.GetInstance().GetEidolonConfig(mEidolonID);
			// 清理
			BJUtility.ClearChild(getItemObj_);
			// The grid is emptied and the no-path hint hidden before any early return, so a stale
			// list never shows.
			noPathObj.SetActive(false);

			// A missing eidolon config returns with an empty list and no hint; the player hero's
			// id skips this check because it uses a fixed item instead.
			if (ec == null && mEidolonID != HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
				return;
			}

			NavigationData nd;
			// Eidolons look up navigation for their own stone item; the hero uses item 3005, the
			// same item the hero branches of Refresh_StoneIcon and Refresh_StoneNum use.
			if (mEidolonID != HeroManager.GetInstance().GetHeroInfo().GetCharactorId()) {
				// 从配置中获取魂石获取渠道
				nd = NavigationDataManager.instance.GetNavDataConfig(ec.GetStone());
			} else {
				// 从配置中获取魂石获取渠道
				nd = NavigationDataManager.instance.GetNavDataConfig(3005);
			}

			// A null entry and an empty guide list are treated alike: only the no-path hint is
			// shown.
			if (nd == null || nd.guideIds.Count == 0) {
				noPathObj.SetActive(true);
				// 翻译
				noPathTip.Refresh();
				return;
			}

			Dictionary<int, NavigationStepData> navSteps = NavigationDataManager.instance.GetNavPathLst();
			// One get-path entry is created per guide id, in list order; each id is expected to be
			// a key of the navigation path dictionary.
			foreach (int guideId in nd.guideIds) {
				EidolonRuneMatGetItemController.Create(getItemObj_, getItem_, guideId, navSteps[guideId], null);
			}
			// Sets a flag so the grid lays the new entries out on its own update instead of right
			// now.
			getItemObj_.GetComponent<UIGrid>().repositionNow = true;

		}

		// 当父节点下子节点发生销毁或增加的时候，由于U3D延时销毁的原因，而此时又没有具体操作将父节点中函数数量及时减少，故长生异常
		// 临时加入方案：首先将父节点中子节点接收到另外一个父节点中，之后对另外一个父节点中发生自我销毁
		private void ClearChild(GameObject obj) {
			// The count is captured first and the loop always takes index 0, because SetParent
			// removes that child from this parent at once and the next child shifts to index 0.
			int childNum = obj.transform.childCount;
			for (int i = 0; i < childNum; ++i) {
				//此处已存在父节点赋予【一次】
				obj.transform.GetChild(0).gameObject.SetActive(true);
				// After the move, this parent's childCount drops immediately, so a later
				// UIGrid.Reposition only sees the new items, while the moved ones are destroyed
				// from ClearObJParent.
				obj.transform.GetChild(0).SetParent(ClearObJParent.transform);
			}
			BJUtility.ClearChild(ClearObJParent);
		}

		/// <summary>
		/// 升星时的属性值变化情况
		/// </summary>
		/// <param name="isHero"></param>
		private void Refresh_GrowthStar_NowStar_PropInfo(bool isHero) {
			// HP，ATK,DEF,MagDEF,速度
			string mProp_HP_str = string.Empty;
			string mProp_ATK_str = string.Empty;
			string mProp_DEF_str = string.Empty;
			string mProp_MagDEF_str = string.Empty;
			string mProp_Speed_str = string.Empty;
			// Both branches build the same strings from the current battle props plus the growth
			// for the next star, taken at the current level and star.
			if (isHero) {
				HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
				int hpGrowth = HeroManager.GetInstance().GetStarHPGrowth(heroInfo.GetCharactorId(), heroInfo.GetLevel(), heroInfo.GetStar());
				int atkGrowth = HeroManager.GetInstance().GetStarATKGrowth(heroInfo.GetCharactorId(), heroInfo.GetLevel(), heroInfo.GetStar());
				int defGrowth = HeroManager.GetInstance().GetStarDEFGrowth(heroInfo.GetCharactorId(), heroInfo.GetLevel(), heroInfo.GetStar());
				int magdefGrowth = HeroManager.GetInstance().GetStarMagDEFGrowth(heroInfo.GetCharactorId(), heroInfo.GetLevel(), heroInfo.GetStar());
				int speedGrowth = HeroManager.GetInstance().GetStarSpeedGrowth(heroInfo.GetCharactorId(), heroInfo.GetLevel(), heroInfo.GetStar());
				int hp = heroInfo.GetBattleProp().GetHp();
				int atk = heroInfo.GetBattleProp().GetAttack();
				int def = heroInfo.GetBattleProp().GetArmor();
				int magdef = heroInfo.GetBattleProp().GetMagicArmor();
				int speed = heroInfo.GetBattleProp().GetSpeed();
				// Example: hp 1200 and growth 150 give "1200[00FF00]+150", where the NGUI color
				// tag shows the "+150" part in green.
				mProp_HP_str = hp + "[00FF00]+" + hpGrowth;
				mProp_ATK_str = atk + "[00FF00]+" + atkGrowth;
				mProp_DEF_str = def + "[00FF00]+" + defGrowth;
				mProp_MagDEF_str = magdef + "[00FF00]+" + magdefGrowth;
				mProp_Speed_str = speed + "[00FF00]+" + speedGrowth;
				if (heroInfo.GetStar() >= GlobalConfig.GetInstance().GetHeroMaxStar()) {
					mMaxProp_Tip.text = LanguageManager.GetInstance().GetText("eidolon_prop_ismax");
				} else {
					mMaxProp_Tip.text = LanguageManager.GetInstance().GetText("star_upgrader_desc");
				}

			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				int hpGrowth = EidolonManager.GetInstance().GetStarHPGrowth(eidolonInfo.GetEidolonID(), eidolonInfo.GetLevel(), eidolonInfo.GetStar());
				int atkGrowth = EidolonManager.GetInstance().GetStarATKGrowth(eidolonInfo.GetEidolonID(), eidolonInfo.GetLevel(), eidolonInfo.GetStar());
				int defGrowth = EidolonManager.GetInstance().GetStarDEFGrowth(eidolonInfo.GetEidolonID(), eidolonInfo.GetLevel(), eidolonInfo.GetStar());
				int magdefGrowth = EidolonManager.GetInstance().GetStarMagDEFGrowth(eidolonInfo.GetEidolonID(), eidolonInfo.GetLevel(), eidolonInfo.GetStar());
				int speedGrowth = EidolonManager.GetInstance().GetStarSpeedGrowth(eidolonInfo.GetEidolonID(), eidolonInfo.GetLevel(), eidolonInfo.GetStar());
				int hp = eidolonInfo.GetBattleProp().GetHp();
				int atk = eidolonInfo.GetBattleProp().GetAttack();
				int def = eidolonInfo.GetBattleProp().GetArmor();
				int magdef = eidolonInfo.GetBattleProp().GetMagicArmor();
				int speed = eidolonInfo.GetBattleProp().GetSpeed();
				mProp_HP_str = hp + "[00FF00]+" + hpGrowth;
				mProp_ATK_str = atk + "[00FF00]+" + atkGrowth;
				mProp_DEF_str = def + "[00FF00]+" + defGrowth;
				mProp_MagDEF_str = magdef + "[00FF00]+" + magdefGrowth;
				mProp_Speed_str = speed + "[00FF00]+" + speedGrowth;

				if (eidolonInfo.GetStar() >= GlobalConfig.GetInstance().GetEidolonMaxStar()) {
					mMaxProp_Tip.text = LanguageManager.GetInstance().GetText("eidolon_prop_ismax");
				} else {
					// Below the max star, the tip shows the next star's level limit, read from the
					// config keyed by the eidolon id and star + 1.
					var EidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
					var eidolonAdvanceStarConfig =
						EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mEidolonID, EidolonInfo.GetStar() + 1));
					mMaxProp_Tip.text = string.Format(LanguageManager.GetInstance().GetText("talent_intervalLv"), eidolonAdvanceStarConfig.GetLevelLimit());
				}
			}
			mProp_HP_val.text = string.Format(mProp_HP_str);
			mProp_ATK_val.text = string.Format(mProp_ATK_str);
			mProp_DEF_val.text = string.Format(mProp_DEF_str);
			mProp_MagDEF_val.text = string.Format(mProp_MagDEF_str);
			mProp_Speed_val.text = string.Format(mProp_Speed_str);

		}

		//当前英灵升星所需物品
		private void Refresh_GrowthStar_CostItems(bool isHero) {
			// Reset first so that every early return below (no next config, or a hero battle)
			// leaves costs reported as not enough.
			mStarUpgradeCostEnough = false;

			List<KnapsackItem> items;
			// For the hero, a null next-star config returns before any widget is toggled, so the
			// previous layout stays as it was.
			if (isHero) {
				HeroAdvanceStarConfig hasc = HeroManager.GetInstance().GetNextStarAdvanceConfig();
				if (hasc == null) {
					return;
				}
				items = hasc.GetCostInfo();

				// When the next hero star needs a battle, the cost list is swapped for the
				// challenge block showing the level limit, and the button text becomes the
				// challenge label.
				if (HeroWaitToChallenge()) {
					mCenterObj.SetActive(false);
					mCostItem_parent.SetActive(false);
					mHeroChallenge.SetActive(true);
					HeroInfo hi = HeroManager.GetInstance().GetHeroInfo();
					// The level limit comes from the config for the current star + 1, the same
					// star that GetNextStarAdvanceConfig covers.
					int limit = HeroManager.GetInstance().GetAdvanceStarConfigByKey(mEidolonID, hi.GetStar() + 1).GetLevelLimit();
					mLevelLimitValue.text = string.Format(LanguageManager.GetInstance().GetText("skill_level_txt"), limit);
					advanceBtnText.text = LanguageManager.GetInstance().GetText("grapple_battle_challege");
					return;
				} else {
					mCenterObj.SetActive(true);
					mCostItem_parent.SetActive(true);
					mHeroChallenge.SetActive(false);
				}
			} else {
				mCenterObj.SetActive(true);
				mCostItem_parent.SetActive(true);
				mHeroChallenge.SetActive(false);
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				EidolonAdvanceStarConfig eidolonAdvanceStarConfig =
					EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mEidolonID, eidolonInfo.GetStar() + 1));

				if (eidolonAdvanceStarConfig == null) {
					return;
				}
				items = eidolonAdvanceStarConfig.GetCostInfo();
			}
			advanceBtnText.text = LanguageManager.GetInstance().GetText("star_up_btn");
			// Old cost icons are moved away with ClearChild so the Reposition at the end lays out
			// only this refresh's items.
			ClearChild(mCostItem_parent);
			int costOkNum = 0;
			for (int i = 0; i < items.Count; ++i) {
				KnapsackItem item = items[i];
				// A null group leaves itemGroupId at 0, so the item is drawn without the stone
				// marker.
				KnapsackGroup temp = KnapsackManager.GetInstance().GetGroupId(item.GetItemType());
				int itemGroupId = 0;
				if (temp != null) {
					itemGroupId = temp.id;
				}
				GameObject itemNewGameObject = NGUITools.AddChild(mCostItem_parent, mCostItemObj);
				itemNewGameObject.SetActive(true);
				KnapsackIconView iconView = itemNewGameObject.GetComponent<KnapsackIconView>();
				// Each icon is refreshed with quantity 1; the required amount is written into the
				// label separately below.
				iconView.Refresh(item.GetItemType(), 1, true);
				//如果是魂石魂晶
				GameObject soulStoneObj = iconView.GetCtrl("eidolon_advance_strone");
				// Only items whose group id is 7001 get the stone marker and the background sprite
				// of the cloned item.
				soulStoneObj.SetActive(itemGroupId == 7001);
				itemNewGameObject.GetComponent<UISprite>().enabled = itemGroupId == 7001;
				UILabel label = iconView.GetLabel("eidolon_advance_consume_num");
				label.text = item.GetOffset() + "";
				// Each item is checked on its own; the label turns white when the bag holds enough
				// and red when it does not.
				if (KnapsackManager.GetInstance().IsItemEnough(item)) {
					++costOkNum;
					label.color = ItemEnoughColor;
				} else {
					label.color = ItemNoEnoughColor;
				}
			}
			// All items must pass; an empty cost list gives 0 == 0 and counts as enough.
			if (costOkNum == items.Count) {
				mStarUpgradeCostEnough = true;
			}
			mCostItem_parent.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// True only when a next-star hero config exists and it requires a battle; a missing config
		/// means no battle.
		/// </summary>
		bool HeroWaitToChallenge() {
			HeroInfo hi = HeroManager.GetInstance().GetHeroInfo();
			HeroAdvanceStarConfig hasc = HeroManager.GetInstance().GetNextStarAdvanceConfig();
			if (hasc == null) {
				return false;
			}
			return hasc.IsNeedBattle();
		}

		void Refresh_MaxProp_PropsInfo() {

		}

		/// <summary>
		/// 英灵达到最大属性时所需物品
		/// </summary>
		void Refresh_MaxProp_CostItems() {

		}

		/// <summary>
		/// 当前魂石图标
		/// </summary>
		void Refresh_StoneIcon() {

			// The hero always shows item 3005, using the Refresh overload without a count; an
			// eidolon shows its configured stone with count 1.
			if (mParentController.IsHero()) {
				mIconView.Refresh(3005, false);
			} else {
				EidolonConfig ec = EidolonManager.GetInstance().GetEidolonConfig(mEidolonID);
				mIconView.Refresh(ec.GetStone(), 1, false);
			}
		}

		/// <summary>
		/// 当前魂石数量
		/// </summary>
		void Refresh_StoneNum() {
			// needNum of -1 marks "no requirement found": no next config, or the next config does
			// not list the stone.
			float curNum = 0;
			float needNum = 0;
			if (mParentController.IsHero()) {
				HeroAdvanceStarConfig hasc = HeroManager.GetInstance().GetNextStarAdvanceConfig();
				if (hasc != null) {
					curNum = KnapsackManager.GetInstance().GetItemNum(3005);
					KnapsackItem item = hasc.GetCostItem(3005);
					if (item != null) {
						needNum = item.GetOffset();
					} else {
						needNum = -1;
					}
				} else {
					needNum = -1;
				}

			} else {
				EidolonConfig ec = EidolonManager.GetInstance().GetEidolonConfig(mEidolonID);
				EidolonInfo edInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				EidolonAdvanceStarConfig ezsc =
					EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mEidolonID, edInfo.GetStar() + 1));

				curNum = KnapsackManager.GetInstance().GetItemNum(ec.GetStone());
				if (ezsc == null) {
					needNum = -1;
				} else {
					KnapsackItem item = ezsc.GetCostItem(ec.GetStone());
					if (item != null) {
						needNum = item.GetOffset();
					} else {
						needNum = -1;
					}
				}
			}

			// With no requirement, the label shows the owned count against "-" and the slider is
			// full.
			if (needNum == -1) {
				advanceSliderLab.text = string.Format(LanguageManager.GetInstance().GetText("basic_exp_value_format"), curNum, "-");
				advanceSlider.value = 1;
			} else {
				advanceSliderLab.text = string.Format(LanguageManager.GetInstance().GetText("basic_exp_value_format"), curNum, needNum);
				// Example: 30 owned and 50 needed give the value 0.6 and a label built from 30 and
				// 50.
				advanceSlider.value = curNum / needNum;
			}

		}

		/// <summary>
		/// 设置UI可见性：升级超过最大等级
		/// </summary>
		void Refresh_MaxStar() {
			// At max star only the max picture shows; the cost info, the top info and the exchange
			// entry are hidden.
			mMaxStarObj.SetActive(mStarMax);
			mAdvaceCostInfo.SetActive(!mStarMax);
			mEidolonInfo_AdvanceTop.SetActive(!mStarMax);
			// The exchange entry needs both conditions: not at max star, and not the hero.
			megnaEntranceBtn.SetActive(!mStarMax && !mParentController.IsHero());
		}

		/// <summary>
		/// 英灵升星是否提示
		/// </summary>
		void Refresh_Tip() {
			// The tip icon mirrors CanAdvance, so it depends on mStarUpgradeCostEnough from the
			// last cost refresh.
			canAdvaceTipIcon_.SetActive(CanAdvance());
		}

		private void OnMegnaPanel(GameObject noUse) {
			// The exchange id is 7000 plus the last three digits of the eidolon id; for example id
			// 1023 gives 7023.
			MegnaStoneExchangeController.Create(7000 + mEidolonID % 1000, this);
		}
		/// <summary>
		/// True while the advance content is shown, false while the stone get-path list is shown;
		/// Init and Default_Refresh reset it to true.
		/// </summary>
		private bool mIsChange = true;

		/// <summary>
		/// 获得魔纳的方式
		/// </summary>
		/// <param name="go">Go.</param>
		void OnChangeDefaultAndGetPath(GameObject go) {
			// Each click flips the view; the label switches between the gain text and the return
			// text.
			mIsChange = !mIsChange;
			if (mIsChange) {
				mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_advance_btn_gain");
				mAdvanceContent_Parent.SetActive(true);
				// Returning calls Refresh_MaxStar again so the max-star and cost blocks follow
				// mStarMax rather than staying as the get-path view left them.
				Refresh_MaxStar();
				mSoulStoneGetPath_Parent.SetActive(false);
				megnaEntranceBtn.transform.localPosition = new Vector3(-274.6f, -204f, 0f);
				mTBg.height = 488;
			} else {
				mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("basic_return");
				mAdvanceContent_Parent.SetActive(false);
				mMaxStarObj.SetActive(false);
				mSoulStoneGetPath_Parent.SetActive(true);
				megnaEntranceBtn.transform.localPosition = new Vector3(-274.6f, 178f, 0f);
				mTBg.height = 862;
				// The path list is rebuilt each time the get-path view opens, so it reflects the
				// current configs.
				GetPathInfo();
			}

		}

		/// <summary>
		/// Entry point used by Create; it can be called again to rebind to a new id and parent, and
		/// it resets all view and request flags.
		/// </summary>
		public void Init(int eidolonId, PromoteController parentcontroller) {

			GuidePause.SetReady(mBehavior.gameObject, false);
			// The tab prefab is loaded only when its control is not already under the behavior, so
			// repeat Inits reuse the same instance.
			if (mBehavior.GetCtrl(TAB_PREFAB_NAME) == null) {
				GameObject base_obj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
				NGUIUtility.SetParent(base_obj, mBehavior.gameObject);
				// The new instance is recorded with the behavior and the tab depth set before
				// InitStart looks its controls up by name.
				mBehavior.RecordUI(base_obj.transform, true);
				mBehavior.SetTabDepth();
			}

			mEidolonID = eidolonId;
			// Must be set before InitStart, because Init_MegnaEntranceStone and Default_Refresh
			// call IsHero on it.
			mParentController = parentcontroller;
			mIsChange = true;
			mIsAddClick = false;
			isCanAdvance = true;
			InitStart();
			// Readiness is restored only after all widgets are bound and refreshed.
			GuidePause.SetReady(mBehavior.gameObject, true);
		}

		public void OnDestroy() {
		}

		/// <summary>
		/// 判断当前英灵进阶是否成功
		/// 升星材料足够 等级够
		/// </summary>
		/// <returns><c>true</c> if this instance can advance; otherwise, <c>false</c>.</returns>
		private bool CanAdvance() {
			// Uses the flag cached by the last Refresh_GrowthStar_CostItems instead of checking
			// the bag again.
			if (!mStarUpgradeCostEnough) {
				return false;
			}
			// Beyond costs, the next-star config must exist, the star must be below the max and
			// the level must reach the config's level limit.
			if (mParentController.IsHero()) {
				HeroAdvanceStarConfig hasc = HeroManager.GetInstance().GetNextStarAdvanceConfig();
				if (hasc == null) {
					return false;
				}
				HeroInfo hi = HeroManager.GetInstance().GetHeroInfo();
				if (hi.GetStar() >= GlobalConfig.GetInstance().GetHeroMaxStar()) {
					return false;
				}
				if (hi.GetLevel() < hasc.GetLevelLimit()) {
					return false;
				}
			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				EidolonAdvanceStarConfig eidolonAdvanceStarConfig =
					EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mEidolonID, eidolonInfo.GetStar() + 1));
				if (eidolonAdvanceStarConfig == null) {
					return false;
				}
				// In the eidolon branch, the max-star case also shows a weak tip besides returning
				// false.
				if (eidolonInfo.GetStar() >= GlobalConfig.GetInstance().GetEidolonMaxStar()) {
					// 已是最高品阶
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_advace_max_tip"), true);
					return false;
				}
				if (eidolonInfo.GetLevel() < eidolonAdvanceStarConfig.GetLevelLimit()) {

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 点击 “进阶”按钮 响应函数
		/// </summary>
		/// <param name="go">Go.</param>
		public void OnAdvance(GameObject go) {
			// Checks run in order and stop at the first failure: level limit, then battle
			// requirement or max star for the hero, then costs; each failure shows one tip.
			if (mParentController.IsHero()) {
				HeroAdvanceStarConfig hasc = HeroManager.GetInstance().GetNextStarAdvanceConfig();
				HeroInfo hi = HeroManager.GetInstance().GetHeroInfo();
				// Example: with level 35 and a limit of 40, the tip is the localized prefix
				// followed by "40", and nothing is sent.
				if (hasc != null && hi.GetLevel() < hasc.GetLevelLimit()) {
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Unit_Shop_Detail_limitPR") + hasc.GetLevelLimit(), true);
					return;
				}
				// 需要战胜先锋兵团
				if (hasc != null && hasc.IsNeedBattle()) {
					// A required battle opens the strength controller instead of sending a promote
					// request, before the max-star and cost checks.
					HeroPromoteStrenthController.Create();
					return;
				} else if (hi.GetStar() >= GlobalConfig.GetInstance().GetHeroMaxStar()) {
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("hero_promote_maxLv"), true);
					return;
				}
			} else {
				EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);
				EidolonAdvanceStarConfig eidolonAdvanceStarConfig =
					EidolonManager.GetInstance().GetEidolonAdvanceStarConfig(HeroAdvanceStarConfig.FormatKey(mEidolonID, eidolonInfo.GetStar() + 1));
				if (eidolonAdvanceStarConfig != null && eidolonInfo.GetLevel() < eidolonAdvanceStarConfig.GetLevelLimit()) {

					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("Unit_Shop_Detail_limitPR") + eidolonAdvanceStarConfig.GetLevelLimit(), true);
					return;
				}
				if (eidolonInfo.GetStar() >= GlobalConfig.GetInstance().GetEidolonMaxStar()) {
					// 已是最高品阶
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_advace_max_tip"), true);
					return;
				}
			}
			// Costs are checked last, so level and battle tips take priority over the "not enough"
			// tip.
			if (!mStarUpgradeCostEnough) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("coin_or_goods_not_enough_tip"), true);
				return;
			}

			// Only one request is sent while isCanAdvance is false; repeated clicks in that window
			// do nothing.
			if (isCanAdvance) {
				isCanAdvance = false;
				if (mParentController.IsHero()) {
					SendHeroAdvanceCommand();
				} else {
					SendAdvanceCommand(mEidolonID);
				}
			}
		}

		/// <summary>
		///  2.1、协议
		/// </summary>
		void SendHeroAdvanceCommand() {
			// The current hero info is stored before sending, so SuccessPromote can broadcast the
			// old battle stats next to the new ones.
			mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
			HeroManager.GetInstance().mOldAdvInfo = mOldHeroInfo;
			// The failure callback only unlocks the button; no UI is refreshed on failure.
			SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_HERO_PROMOTE, SuccessPromote, (json) => {
				isCanAdvance = true;
			});
			// The request carries the player's gpId field only.
			command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			SocketManager.GetInstance().Send(command);
		}

		/// <summary>
		/// 2.1成功回调
		/// </summary>
		/// <param name="jsonData">Json data.</param>
		void SuccessPromote(JsonValue jsonData) {
			// Currency in the reply is processed first, before the stat broadcast and any UI
			// rebuild.
			RewardInfo rewardInfo = new RewardInfo(jsonData);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);
			AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/up_star");
			// When the reply reports a needed battle, only the currency step and the final refresh
			// and unlock run.
			if (jsonData.Get("needBattle").GetInt() > 0) {
			} else {
				// The new hero info is built from the reply, broadcast together with the stored
				// old stats, and then handed to HeroManager before the refresh.
				HeroInfo hi = new HeroInfo(jsonData);
				EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleJson(), hi.GetBattleJson());
				HeroManager.GetInstance().HeroInfoPropChange(hi);
				EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
				Default_Refresh(mEidolonID);

				// Opens the hero info panel after the tab has been rebuilt with the new stats.
				EidolonInfoController.HeroCreate(false);
			}
			// Runs on both paths, followed by the unlock, so the tab is rebuilt and clickable
			// again after any success reply.
			Default_Refresh(mEidolonID);
			isCanAdvance = true;
		}

		/// <summary>
		/// 点击进阶按钮 协议推送
		/// </summary>
		/// <param name="mEidolonId"></param>
		public void SendAdvanceCommand(int mEidolonId) {
			// Unlike the hero path, success keeps the button locked until the eidolon info panel
			// is closed; failure unlocks it at once.
			SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EIDOLON_ADVANCESTAR, AdvanceStarSuccess, (json) => {
				isCanAdvance = true;
			});
			command.AddField("eidolonId", mEidolonId);
			SocketManager.GetInstance().Send(command);
		}

		/// <summary>
		/// 进阶成功回调
		/// </summary>
		/// <param name="json">Json.</param>
		public void AdvanceStarSuccess(JsonValue json) {
			// This controller is not a component, so the coroutine runs on the behavior that owns
			// its UI.
			mBehavior.StartCoroutine(AdvanceStarSuccessBak(json));
		}

		private IEnumerator AdvanceStarSuccessBak(JsonValue json) {
			AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/up_star");
			// The old record is read before AddEidolonInfo replaces it, so the broadcast can carry
			// both old and new stats.
			EidolonInfo oldInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonID);

			RewardManager.GetInstance().ProcessCurrency(json, true);
			//刷新下前面界面
			EidolonInfo info = new EidolonInfo();
			info.Init(json.Get("eidolon"));
			EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", oldInfo.GetBattleProp().GetPropJson(), info.GetBattleProp().GetPropJson());
			mIsAddClick = true;
			// Yielding a non-null value resumes the coroutine on the next frame, after the
			// broadcast handlers have run.
			yield return 1;
			// Read before AddEidolonInfo on the next line, so the stored props are still the
			// pre-advance ones.
			EidolonAdvanceInfoController.originBattlePropInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(info.GetEidolonID()).GetBattleProp();
			EidolonManager.GetInstance().AddEidolonInfo(info);

			// A fresh eidolon info panel is created and shown with the upgraded record.
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject("base_eidolon_info_panel");
			EidolonInfoController infoCtl = BaseBehavior.GetControllerObj<EidolonInfoController>(obj);
			//将升星后的英灵刷新
			infoCtl.RefreshEidolonInfoNow(info.GetEidolonID(), true);
			// The advance button unlocks only when this panel is closed.
			infoCtl.closeEidolonCallBack =
				() => {
					isCanAdvance = true;
				};
			//英灵进阶父界面进阶更新
			mParentController.SetAdvaceStar(info);
			// The parent screen gets the new star and fight data before the broadcasts and the
			// tab's own refresh.
			mParentController.RefreshEidolonFightting(info);
			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
			EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", info.GetEidolonID());
			// Rebuilds this tab from the records just updated in EidolonManager.
			Default_Refresh(mEidolonID);
		}

		/// <summary>
		/// Returns the id last set by Init or Default_Refresh.
		/// </summary>
		public int GetEidolonId() {
			return mEidolonID;
		}
	}
}
