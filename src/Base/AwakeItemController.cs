/*
 * Drives one awakening row of the panel: it shows the current awake level and the cost of the next
 * level, and sends awake requests to an AwakeController. A tap sends one level at the cost shown.
 * Holding the button ticks OnPressStart repeatedly, stacking extra levels and summing their costs
 * while the player can pay and the level cap allows. Releasing sends the stacked levels in one
 * command and refreshes the row after a delay. RefreshInfo broadcasts "awake_tip_change", which
 * every row hears through SetTip, so each row updates its button sprite when its own id is named.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Base{
    public class AwakeItemController
    {
		public BJLanguageTextPair awakeLevelLabel_;
		public UILabel awakeCostLabelPrimary_;
		public UILabel awakeCostLabelSenior_;
		public GameObject awakeBtn_;
		public UILabel maxLevelLabel;
		public GameObject awakeSprite_;
		public GameObject costObjPrimary;
		public GameObject costObjSenior;
        public UISprite awakeCostIconPrimary;
        public UISprite awakeCostIconSenior;

		private LSharpBehavior behavior_;

		private Dictionary<int, JsonValue> awakeItemDic_ = new Dictionary<int, JsonValue>();

		private BJLanguageTextPair itemNameLabel;

        private UILabel addLevel;
        private GameObject tipsIcon;
        private UIGrid costGrid;

        private AwakeInfo info_;
		private AwakeType awake_;
        private AwakeConfig config_;
        private AwakeController awakeController_;

        /// <summary>
        /// Cost of the next single level, as set by RefreshInfo; a tap sends these values, and they
        /// are zero at max level.
        /// </summary>
        private int costNumPrimary;
        private int costNumSenior;
        private bool isPress = false;
        /// <summary>
        /// Set when a release has already sent a stacked command, so the click that follows the
        /// release is swallowed once in OnAwakeTarget.
        /// </summary>
        private bool skipClick = false;
        private Timer timer;
        /// <summary>
        /// Running totals for a long press; they are reset to zero on every release.
        /// </summary>
        private int costNumTotlePrimary;
        private int costNumTotleSenior;
        /// <summary>
        /// The next extra level a long press will try to add; it starts at 1, so awakeNum - 1
        /// levels are stacked at any moment.
        /// </summary>
        private int awakeNum = 1;
        private const float AFTER_TIME = 1f;
        private const float REPEAT_TIME = 0.1f;
        private GameObject effectParent;

        private int mAwakeId;

        public AwakeItemController(LSharpBehavior behavior)
        {
			behavior_ = behavior;
			awakeLevelLabel_ = behavior_.GetTextPair("awake_item_level_label");

			awakeCostIconPrimary = behavior_.GetSprite("awake_item_cost_stone_sprite_primary");
			awakeCostLabelPrimary_ = behavior_.GetLabel("awake_item_cost_stone_label_primary");
			awakeCostIconSenior = behavior_.GetSprite("awake_item_cost_stone_sprite_senior");
			awakeCostLabelSenior_ = behavior_.GetLabel("awake_item_cost_stone_label_senior");
            
			awakeBtn_ = behavior_.GetCtrl("awake_item_awake_btn");
			awakeSprite_ = behavior_.GetCtrl("awake_item_sprite");
			maxLevelLabel = behavior_.GetLabel("awake_item_max_level_label");
			costObjPrimary = behavior_.GetCtrl("awake_cost_obj_primary");
			costObjSenior = behavior_.GetCtrl("awake_cost_obj_senior");
			itemNameLabel = behavior_.GetTextPair("awake_item_info_name_label");
            addLevel = behavior_.GetLabel("awake_item_add_level");
            effectParent = behavior_.GetCtrl("awake_effect");
            costGrid = behavior_.GetGrid("cost_grid");
            tipsIcon = behavior_.GetCtrl("awake_item_tips");
            // The tips icon starts hidden, and nothing else here shows it again.
            tipsIcon.SetActive(false);

			UIEventListener.Get(awakeBtn_).onClick = OnAwakeTarget;
			UIEventListener.Get(awakeSprite_).onClick = OnAwakeDetail;

            UIEventListener.Get(awakeBtn_).onPress = OnPressItem;
			
            // Every row listens to the same broadcast, and SetTip filters by mAwakeId, so each row
            // reacts only to its own id.
            EventNotificationCenter.GetInstance().AddListener<int>("awake_tip_change", SetTip);
		}

        /// <summary>
        /// Called with tip true on press and false on release. isPress flips on each call, and
        /// while it is true the timer keeps calling OnPressStart. On release, if any levels were
        /// stacked, they go out in one command. skipClick then stops the click that comes with the
        /// same release from sending a second, single-level request.
        /// </summary>
        public void OnPressItem(GameObject go, bool tip)
        {
            if (!isPress)
            {
                isPress = true;
                skipClick = false;
                // A new timer is made on each press, driven by AFTER_TIME and REPEAT_TIME; the
                // release branch below stops it.
                timer = Timer.Create(behavior_.gameObject, OnPressStart, AFTER_TIME, REPEAT_TIME);
                timer.StartTimer();
            }
            else
            {
                isPress = false;
            }

            if (!tip)
            {
                timer.StopTimer();
                addLevel.gameObject.SetActive(false);
				// awakeNum > 1 means at least one tick added a level. For example, after three
				// good ticks awakeNum is 4, so 3 levels are sent at the summed cost.
				if (awakeNum > 1)
				{
					awakeController_.SendAwakeCommand(awake_, info_, costNumTotlePrimary, costNumTotleSenior, awakeNum - 1, false, CreateAwakeEffect);
					skipClick = true;
				}
                costNumTotlePrimary = 0;
                costNumTotleSenior = 0;
                awakeNum = 1;
                // RefreshInfo runs AFTER_TIME later and not at once, so the labels keep showing
                // the pressed totals until then.
                behavior_.StartCoroutine(DelayRef());
            }
        }

        /// <summary>
        /// Waits AFTER_TIME seconds on the behaviour's coroutine, then restores the normal
        /// single-level display.
        /// </summary>
        IEnumerator DelayRef()
        {
            yield return new WaitForSeconds(AFTER_TIME);
            OnPressFinish();
        }

        public void CreateEffect()
        {
            GameObject effect = AssetBundleLoad.Instance.CreateGameObject("awake_itemBg_sprite_effect");
			// Parents the effect to the parent of the item sprite, so it sits beside the icon and
			// not under it.
			NGUIUtility.SetParent(effect, awakeSprite_.transform.parent.gameObject);
        }

        void CreateAwakeEffect()
        {
            GameObject effect = AssetBundleLoad.Instance.CreateGameObject("jinengdianji_effect");
            effect.transform.SetParent(effectParent.transform);
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// One long-press tick. It looks up the config for the level awakeNum above the current one
        /// and adds that level's material cost to the totals. If the backpack can't cover the new
        /// totals, or the level would pass the eidolon's level (or the hero's, when the id has no
        /// eidolon info), the cost is taken back and awakeNum is lowered. The awakeNum++ at the end
        /// then leaves the count where it was. A null config means max level was passed, so nothing
        /// changes and the press simply stops growing.
        /// </summary>
        void OnPressStart(float time)
        {
			if (isPress)
            {
                AwakeConfig config = AwakeManager.GetInstance().GetAwakeCostMoney(info_.GetAwakeLevel((int)awake_) + awakeNum, (int)awake_);
                if (config != null)
                {
                    List<KnapsackItem> cost = config.GetCostJson();

                    // Index 0 is the primary material cost and index 1 the senior one, as returned
                    // by AwakeManager.GetAwakeMaterialNum.
                    int[] material = AwakeManager.GetInstance().GetAwakeMaterialNum(cost);
                    int primaryCost = material[0];
                    int seniorCost = material[1];

                    costNumTotlePrimary += primaryCost;
                    costNumTotleSenior += seniorCost;

                    if (!KnapsackManager.GetInstance().IsAwakeCoinEnough(costNumTotlePrimary, costNumTotleSenior))
                    {
                        costNumTotlePrimary -= primaryCost;
                        costNumTotleSenior -= seniorCost;
                        awakeNum--;
                    }
                        
                    //满足了主角或者亲卫队的等级才可以提升
                    if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(awakeController_.GetCurEidolonId()) != null)
                    {
                        EidolonInfo eidInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(awakeController_.GetCurEidolonId());
                        if (eidInfo.GetLevel() < info_.GetAwakeLevel((int)awake_) + awakeNum)
                        {
                            costNumTotlePrimary -= primaryCost;
                            costNumTotleSenior -= seniorCost;
                            awakeNum--;
                        }
                    }
                    else if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < info_.GetAwakeLevel((int)awake_) + awakeNum)
                    {
                        costNumTotlePrimary -= primaryCost;
                        costNumTotleSenior -= seniorCost;
                        awakeNum--;
                    }

                    // Both cost slots are shown only once a senior cost has built up.
                    // RefreshPrimary and RefreshSenior write the single-level cost here, and
                    // RefreshPress overwrites the labels with the totals right after.
                    if (costNumTotleSenior > 0)
                    {
                        costObjPrimary.SetActive(true);
						costObjSenior.SetActive(true);
                        RefreshPrimary(cost);
                        RefreshSenior(cost);
                    }
                    costGrid.Reposition();
                    RefreshPress();
                    // Incremented after RefreshPress, so "+N" shows the levels stacked so far. For
                    // example, the first good tick shows "+1" and leaves awakeNum at 2.
                    awakeNum++;
                }
            }
        }

        void RefreshPress()
        {
            addLevel.gameObject.SetActive(true);
            addLevel.text = "+" + awakeNum;
            awakeCostLabelPrimary_.text = costNumTotlePrimary.ToString();
			awakeCostLabelSenior_.text = costNumTotleSenior.ToString();
        }

        void OnPressFinish()
        {
            RefreshInfo();
        }

		/// <summary>
		/// Sets up a row for the eidolon currently selected in awakeController. The info comes from
		/// AwakeManager by that eidolon id, and id is kept for tip matching. timce picks which
		/// level getter InitItemText reads (0 attack, 1 HP, 2 armor, 3 magic armor).
		/// </summary>
		public void Init(AwakeType awake, AwakeController awakeController, int timce, int id)
        {
            addLevel.gameObject.SetActive(false);
            awakeController_ = awakeController;
			awake_ = awake;
			mAwakeId = id;
			info_ = AwakeManager.GetInstance().GetCurItemDic(awakeController_.GetCurEidolonId());
            InitItemText(timce);
            string keyText = LanguageManager.GetInstance().GetText(awake.ToString());
            itemNameLabel.Refresh(keyText);
			SetTip(id);
        }

		/// <summary>
		/// Sets up a row without a controller: id serves both as the AwakeManager key for the info
		/// and as the tip id, and awakeController_ keeps whatever it held before.
		/// </summary>
		public void Init(AwakeType awake, int id, int timce, int awakeId)
		{
			addLevel.gameObject.SetActive(false);
			awake_ = awake;
			mAwakeId = id;
			info_ = AwakeManager.GetInstance().GetCurItemDic(id);
			InitItemText(timce);
			string keyText = LanguageManager.GetInstance().GetText(awake.ToString());
			itemNameLabel.Refresh(keyText);
			SetTip(id);
		}

		/// <summary>
		/// A tap sends exactly one level at the cost RefreshInfo last set. It is skipped once right
		/// after a long press has already sent its command.
		/// </summary>
		private void OnAwakeTarget(GameObject go)
        {
			if (skipClick)
			{
				skipClick = false;
				return;
			}
			awakeController_.SendAwakeCommand(awake_, info_, costNumPrimary, costNumSenior, 1, true, CreateAwakeEffect);
        }

		private void OnAwakeDetail(GameObject go)
        {
			AwakeInfoPanelController.Create(awake_, info_);
        }

        private void InitItemText(int timce)
        {
			KnapsackIconView iconView = awakeSprite_.GetComponent<KnapsackIconView>();
			iconView.Refresh((int)awake_, false);

			int level = 0;
			switch (timce)
			{
			case 0:
				level = info_.GetAttackLevel ();
				break;
			case 2:
				level = info_.GetArmoLevel ();
				break;
			case 1:
				level = info_.GetHPLevel();
				break;
			case 3:
				level = info_.GetMagicArmorLevel();
				break;
			}
			    
            RefreshInfo();
        }

        /// <summary>
        /// Rebuilds the row from info_. The config for level + 1 gives the next cost, and a missing
        /// config is taken as max level: the cost grid is hidden and both costs are zeroed.
        /// Otherwise a two-entry cost shows both slots. A one-entry cost shows only the slot
        /// matching its item type (3004 primary, 3006 senior). Any slot with a zero cost is hidden
        /// at the end.
        /// </summary>
        private void RefreshInfo()
        {
			awakeLevelLabel_.Refresh(info_.GetAwakeLevel((int)awake_).ToString());

			config_ = AwakeManager.GetInstance().GetAwakeCostMoney(info_.GetAwakeLevel((int)awake_) + 1, (int)awake_);
            if (config_ == null)
            {
				costGrid.gameObject.SetActive(false);
				maxLevelLabel.gameObject.SetActive(true);
                maxLevelLabel.text = LanguageManager.GetInstance().GetText("awake_max_level_text");
				costNumPrimary = 0;
				costNumSenior = 0;
                return;
            }

            //为了可以重复Refresh, 先隐藏，出现再显示。代码不能展现策划喜感
            costGrid.gameObject.SetActive(true);
            maxLevelLabel.gameObject.SetActive(false);
            List<KnapsackItem> cost = config_.GetCostJson();
			if (cost.Count == 2)
			{
				costObjPrimary.SetActive(true);
				costObjSenior.SetActive(true);
				RefreshPrimary(cost);
				RefreshSenior(cost);
			}
			if (cost.Count == 1)
			{
				// A single cost entry of any other type leaves both costs as they were from the
				// last refresh.
				if (cost[0].GetItemType() == 3004)
				{
					costObjPrimary.SetActive(true);
					costObjSenior.SetActive(false);
					RefreshPrimary(cost);
					costNumSenior = 0;
				}
				if (cost[0].GetItemType() == 3006)
				{
					costObjPrimary.SetActive(false);
					costObjSenior.SetActive(true);
					RefreshSenior(cost);
					costNumPrimary = 0;
				}
			}
			if (costNumSenior == 0)
			{
				costObjSenior.SetActive(false);
			}
			if (costNumPrimary == 0)
			{
				costObjPrimary.SetActive(false);
			}

            costGrid.Reposition();
            // Lets every row, including this one, re-run SetTip for this info's id.
            EventNotificationCenter.GetInstance().Broadcast("awake_tip_change", info_.GetId());
        }

		/// <summary>
		/// Takes the first cost entry. Callers pass a list whose first entry is the primary
		/// material.
		/// </summary>
		private void RefreshPrimary(List<KnapsackItem> cost)
		{
			costNumPrimary = cost[0].GetOffset();
			awakeCostLabelPrimary_.text = costNumPrimary.ToString();
			awakeCostIconPrimary.spriteName = cost[0].GetItemType().ToString();
		}

		/// <summary>
		/// Takes the last entry, so with a one-entry list it reads the same item as RefreshPrimary;
		/// RefreshInfo calls it then only when that item is of type 3004's senior counterpart,
		/// 3006.
		/// </summary>
		private void RefreshSenior(List<KnapsackItem> cost)
		{
			costNumSenior = cost[cost.Count - 1].GetOffset();
			awakeCostLabelSenior_.text = costNumSenior.ToString();
			awakeCostIconSenior.spriteName = cost[cost.Count - 1].GetItemType().ToString();
		}
			
		/// <summary>
		/// Called after an awake result to swap in the new info and redraw without re-reading
		/// AwakeManager.
		/// </summary>
		public void RefreshAwakeInfo(AwakeInfo newInfo, AwakeType awake, AwakeController awakeController, int id)
        {
            info_ = newInfo;
            awakeController_ = awakeController;
			awake_ = awake;
			mAwakeId = id;
            RefreshInfo();
        }

        /// <summary>
        /// Picks the bright or grey plus sprite depending on whether info_ reports that this awake
        /// type can be raised. It does nothing for ids of other rows or once the button reference
        /// is gone.
        /// </summary>
        public void SetTip(int id)
        {
			if (awakeBtn_ == null)
                return;
			if (mAwakeId == id)
			{
				if (info_.isCanUp((int)awake_))
				{
					awakeBtn_.GetComponent<UISprite>().spriteName = "common_jia";
				}
				else
				{
					awakeBtn_.GetComponent<UISprite>().spriteName = "common_jiahuise";
				}
			}
        }
    }
	

}
