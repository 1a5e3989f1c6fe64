/*
 * Drives the hero star-promotion tab: star text, progress points and slider, growth props, cost
 * items, the battle wait countdown and the promote button. The constructor binds controls, then
 * RefreshInfo reloads the promote BLL from HeroDataManager and redraws every part; SetBtnTips runs
 * last because it reads that BLL. Clicking promote either opens the strength panel when a battle
 * is needed, or sends the promote request directly and refreshes from the reply. While a wait time
 * runs, the button is rewired to a paid clear-wait request, and it is rewired back when the wait
 * ends. Point, prop and cost widgets are cached and reused across refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SystemDelegate;

namespace Base
{
	public class HeroPromotingController
	{
		private const string MIRROR_PROP = "hero_promote_mir_prop_";
		public UILabel starLab;
		public UIGrid ponitsGrid;
		public GameObject pointItem;
		public UISlider progressSlider;
		public UISprite promoteStarIcon;
		public GameObject propParent;
		public GameObject propItem;
		public GameObject costItem;
		public GameObject costParent;
		public UITable promotTable;
		public GameObject mirrorObj;

		//信息角落Label
		public UILabel lvLimitVal;
		public UILabel mirTopLvLabel;
		public UILabel mirStarLabel;
		public UILabel mirLvLabel;

		//突破按钮
		public UIButton battlePromote;

		/// <summary>
		/// Starts empty so ProgressPoints can tell whether point widgets already exist.
		/// </summary>
		private HeroPromotingPointItem[] points = new HeroPromotingPointItem[0];
		/// <summary>
		/// Growth prop widgets keyed by advance prop type, reused on later refreshes.
		/// </summary>
		private Dictionary<int, HeroPromotingGrowthProp> mPropList = new Dictionary<int, HeroPromotingGrowthProp>();
		/// <summary>
		/// Cost item widgets keyed by item type, reused on later refreshes.
		/// </summary>
		private Dictionary<int, KnapsackItemController> mCostItemMap = new Dictionary<int, KnapsackItemController>();

		private HeroPromoteBLL mPromoteBLL;

		private const string PROP_DESC = "hero_star_prop_desc_{0}_{1}";
		/// <summary>
		/// Sprite name pattern for the next star; next star 3 gives hero_star_3.
		/// </summary>
		private const string PROMOTE_STAR_ICON = "hero_star_{0}";

		private Coroutine mWishDownCorountine;

		private const int PROP_ICON_Big_SIZE = 120;
		private const int PROP_ICON_SMALL_SIZE = 70;
		private const float PROGRESS_OFFSET = 0.05f;
		private const float PROGRESS_ANIM_SPEED = 2.0f;
		/// <summary>
		/// Steps per star. Outside the promoted-not-max state the point row holds one more than
		/// this, so 6 points.
		/// </summary>
		private const int PROMOT_STEP_COUNT = 5;
		/// <summary>
		/// Hero info captured just before the direct promote request, compared with the reply in
		/// SuccessPromote.
		/// </summary>
		private HeroInfo mOldHeroInfo;

		private UILabel battleRemainTime;
		private UILabel battleBtnLab;

		private GameObject mBattleActiveGo;
		private GameObject mBattleUnactiveGo;
		private UILabel mBattleUnactiveBtnLab;

		private HeroPromoteWishDialog mPromoteWish;
		private LSharpBehavior mBehavior;
		private Animation mUpStarAnim;
		private bool mIsMaxStar = false;
		private GameObject mUpStarEffect;
		public BJLanguageTextPair[] texts = new BJLanguageTextPair[3];
		private UILabel mHeroInfoPromotingProgressPR;

		/// <summary>
		/// Order matters: RefreshInfo sets mPromoteBLL, which SetBtnTips then reads.
		/// </summary>
		public HeroPromotingController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			InitModel();
			ListenerEvent();
			BJUtility.RefreshTextPair(texts);
			RefreshInfo();
			SetBtnTips();		    
		}

		private void InitModel()
		{
			starLab = mBehavior.GetLabel("HeroInfo_Promoting_progress_star_lab");
			ponitsGrid = mBehavior.GetGrid("HeroInfo_Promoting_progress_point_parent");
			progressSlider = mBehavior.GetSlider("HeroInfo_Promoting_progress_slider");
			promoteStarIcon = mBehavior.GetSprite("HeroInfo_Promoting_progress_point_over");
			pointItem = mBehavior.GetCtrl("Promoting_progress_item");
			propItem = mBehavior.GetCtrl("HeroInfo_Promoting_progress_propItem");
			propParent = mBehavior.GetCtrl("HeroInfo_Promoting_progress_props");
			costItem = mBehavior.GetCtrl("HeroInfo_Promoting_costItem");
			costParent = mBehavior.GetCtrl("HeroInfo_PromotingMoney");

			//信息角落
			mirrorObj = mBehavior.GetCtrl("HeroInfo_Promoting_mirror_obj");
			lvLimitVal = mBehavior.GetLabel("HeroInfo_PromotingLvLimit_Val");
			mirTopLvLabel = mBehavior.GetLabel("HeroInfo_PromotingTopLvLimit_Val");
			mirStarLabel = mBehavior.GetLabel("HeroInfo_PromotingMirStartLv");
			mirLvLabel = mBehavior.GetLabel("HeroInfo_PromotingMirLvLabel");

			battlePromote = mBehavior.GetButton("HeroInfo_Promoting_Btn");
			mBattleActiveGo = mBehavior.GetCtrl("HeroInfo_PromotingBtnBg_Sprite");
			mBattleUnactiveGo = mBehavior.GetCtrl("HeroInfo_PromotingBtn_unactive");
			battleRemainTime = mBehavior.GetLabel("HeroInfo_PromoteWaitTime_Label");
			battleBtnLab = mBehavior.GetLabel("HeroInfo_PromotingBtn_Label");
			mBattleUnactiveBtnLab = mBehavior.GetLabel("HeroInfo_PromotingBtn_unactive_Label");

			texts[0] = mBehavior.GetTextPair("HeroInfo_PromotingPR_Label");
			texts[1] = mBehavior.GetTextPair("HeroInfo_Promoting_LvLimit");
			texts[2] = mBehavior.GetTextPair("HeroInfo_PromoteWaitTimePR_Label");

			mHeroInfoPromotingProgressPR = mBehavior.GetLabel("HeroInfo_Promoting_progress_PR");
			// The progress prefix label takes its text from the language table under its own
			// control name.
			mHeroInfoPromotingProgressPR.text = LanguageManager.GetInstance().GetText("HeroInfo_Promoting_progress_PR");
		}

		private void ListenerEvent()
		{
			// SetBtnTips runs again on each hero_tip_change broadcast; OnDestroy removes it.
			EventNotificationCenter.GetInstance().AddListener("hero_tip_change", SetBtnTips);
			UIEventListener.Get(battlePromote.gameObject).onClick = OnBattlePromote;
		}

		/// <summary>
		/// Activates the given object before taking its controller.
		/// </summary>
		public static HeroPromotingController Create(GameObject promoting)
		{

			promoting.SetActive(true);
			HeroPromotingController controller = BaseBehavior.GetControllerObj<HeroPromotingController>(promoting);
			return controller;
		}

		/// <summary>
		/// Reloads the BLL first because every following step reads it. The remaining steps redraw
		/// texts, progress, costs, timers and layout.
		/// </summary>
		public void RefreshInfo()
		{
			mPromoteBLL = HeroDataManager.GetInstance().GetHeroPromoteBLL();
			RefreshTextInfo();
			RefreshPromoteProgress();
			RefreshCostInfo();

			RefreshRemainTime();
			RefreshLayOut();
		}

		/// <summary>
		/// The mirror block shows only in the promoted-not-max state. When no battle is needed,
		/// both button labels show the promote text.
		/// </summary>
		private void RefreshLayOut()
		{
			mirrorObj.SetActive(mPromoteBLL.IsPromotedNotMaxStar());

			if (mPromoteBLL.IsNeedBattle())
			{
			}
			else
			{
				battleBtnLab.text = LanguageManager.GetInstance().GetText("hero_info_panel_promote_btn");
				mBattleUnactiveBtnLab.text = LanguageManager.GetInstance().GetText("hero_info_panel_promote_btn");
			}

		}

		private void RefreshTextInfo()
		{
			starLab.text = mPromoteBLL.GetCurStarStr();
			lvLimitVal.text = "Lv " + mPromoteBLL.GetLvLimit();
			mirTopLvLabel.text = "Lv " + mPromoteBLL.GetMirrorLevelLimit();
			mirStarLabel.text = BJUtility.CreateQualityStarMini(mPromoteBLL.GetCurStar());
			// Mirror level is the hero level capped at the mirror limit. With limit 40, level 45
			// shows 40 and level 30 shows 30.
			int mirrorLevel = 0;
			if (HeroManager.GetInstance().GetLevel() <= mPromoteBLL.GetMirrorLevelLimit())
			{
				mirrorLevel = HeroManager.GetInstance().GetLevel();
			}
			else
			{
				mirrorLevel = mPromoteBLL.GetMirrorLevelLimit();
			}
			mirLvLabel.text = mirrorLevel.ToString();
			promoteStarIcon.spriteName = string.Format(PROMOTE_STAR_ICON, mPromoteBLL.GetNextStar());
		}

		private void RefreshPromoteProgress()
		{
			// When the star is not in the promoted-not-max state, a set of 6 points is shown,
			// reusing the points from earlier calls and creating only the missing ones.
			if (!mPromoteBLL.IsPromotedNotMaxStar())
			{
				HeroPromotingPointItem[] oldPoints = points;
				points = new HeroPromotingPointItem[PROMOT_STEP_COUNT + 1];
				for (int i = 0; i < PROMOT_STEP_COUNT + 1; i++)
				{
					HeroPromotingPointItem pointItem = i < oldPoints.Length ? oldPoints[i] : HeroPromotingPointItem.Create(ponitsGrid.gameObject, this.pointItem);
					pointItem.RefreshData(mPromoteBLL, i);
					points[i] = pointItem;
				}
				ponitsGrid.Reposition();

			}
			else
			{
				ProgressPoints();
				ProgressSliderVal();
				ProgressProp();
			}
		}

		/// <summary>
		/// When points already exist, they are refreshed and the slider is set to 0.8, which
		/// ProgressSliderVal may then overwrite. Otherwise NeedPromoteCount points are created.
		/// </summary>
		private void ProgressPoints()
		{
			if (points.Length > 0)
			{
				for (int i = 0; i < points.Length; i++)
				{
					points[i].RefreshData(mPromoteBLL, i);
				}
				progressSlider.value = 0.8f;
			}
			else
			{
				points = new HeroPromotingPointItem[mPromoteBLL.NeedPromoteCount()];
				for (int i = 0; i < mPromoteBLL.NeedPromoteCount(); i++)
				{
					HeroPromotingPointItem pointItem = HeroPromotingPointItem.Create(ponitsGrid.gameObject, this.pointItem);
					pointItem.RefreshData(mPromoteBLL, i);
					points[i] = pointItem;
				}
			}
			ponitsGrid.Reposition();
		}

		/// <summary>
		/// Applies the step progress only when it is above 0, so a progress of 0 keeps the slider
		/// where ProgressPoints left it.
		/// </summary>
		private void ProgressSliderVal()
		{
			if (mPromoteBLL.GetCurStarStepProgress() > 0)
			{

				progressSlider.value = mPromoteBLL.GetCurStarStepProgress();
			}
		}

		/// <summary>
		/// Keeps one widget per advance prop type. A config whose type is already mapped refreshes
		/// the existing widget, so when two configs share a type, the later one's data is what
		/// shows.
		/// </summary>
		private void ProgressProp()
		{
			for (int i = 0; i < mPromoteBLL.GetCurStarAdvList().Length; i++)
			{
				HeroAdvanceStarConfig config = mPromoteBLL.GetCurStarAdvList()[i];
				if (mPropList.ContainsKey(config.GetAdvancePropType()))
				{
					mPropList[config.GetAdvancePropType()].RefreshData(config);
				}
				else
				{
					HeroPromotingGrowthProp prop = HeroPromotingGrowthProp.Create(propParent, propItem);
					prop.RefreshData(config);
					mPropList[config.GetAdvancePropType()] = prop;
				}
			}
			propParent.GetComponent<UIGrid>().Reposition();
			MarkAdv();

		}

		/// <summary>
		/// Walks the widgets in dictionary order, hiding the sign on each advanced one until the
		/// first not-yet-advanced widget gets the current sign. The loop stops there and leaves
		/// later widgets untouched.
		/// </summary>
		private void MarkAdv()
		{
			foreach (HeroPromotingGrowthProp item in mPropList.Values)
			{
				if (item.IsAdved())
				{
					item.HideSign();
					continue;
				}
				item.ShowCurSign();
				break;
			}
		}

		/// <summary>
		/// Wish data is refreshed before either timer reads it.
		/// </summary>
		private void RefreshRemainTime()
		{
			mPromoteBLL.RefreshWishData();
			RefreshWaitBattleTime();
			RefreshWishTime();
		}

		private void RefreshWaitBattleTime()
		{
			if (mPromoteBLL.IsNeedWaitBattleTime())
			{
				NeedWaitBattleTime();
			}
			else
			{
				NotNeedWaitBattleTime();
			}
		}

		private void RefreshWishTime()
		{
			if (mPromoteBLL.IsWishing())
			{

				WishingTime();
			}
			else
			{
				NoWish();
			}
		}

		/// <summary>
		/// Runs the BLL's wish countdown on the behaviour, with RefreshWishText and NoWish as its
		/// callbacks.
		/// </summary>
		private void WishingTime()
		{
			mBehavior.StartCoroutine(mPromoteBLL.WishTimeCountDown(RefreshWishText, NoWish));
		}

		private void NoWish()
		{
		}

		private void RefreshWishText()
		{
			System.TimeSpan span = new TimeSpan(0, 0, int.Parse(mPromoteBLL.GetBattleWishRemainTime().ToString()));
		}

		/// <summary>
		/// Formats minutes and seconds as two-digit mm:ss; 125 seconds gives 02:05. Hours are not
		/// part of the output, so 3725 seconds also gives 02:05.
		/// </summary>
		private string ConvertTimeSpan(TimeSpan ts)
		{
			string minut = ts.Minutes < 10 ? "0" + ts.Minutes : ts.Minutes.ToString();
			string seconds = ts.Seconds < 10 ? "0" + ts.Seconds : ts.Seconds.ToString();

			return minut + ":" + seconds;
		}

		/// <summary>
		/// Shows the remaining-time label and starts the BLL countdown, with RefreshRemainText and
		/// NotNeedWaitBattleTime as callbacks. It puts the wait text on both button labels and
		/// rebinds the click to OnClearWaitTime.
		/// </summary>
		private void NeedWaitBattleTime()
		{
           SetBtnTips();
			battleRemainTime.gameObject.SetActive(true);

			mBehavior.StartCoroutine(mPromoteBLL.BattleTimeCountDown(RefreshRemainText, NotNeedWaitBattleTime));
			battleBtnLab.text = LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.heroInfo_PromotingWaitBtn_Label.ToString());
			mBattleUnactiveBtnLab.text = battleBtnLab.text;
			battlePromote.state = UIButtonColor.State.Normal;
			battlePromote.gameObject.GetComponent<UITable>().repositionNow = true;

			UIEventListener.Get(battlePromote.gameObject).onClick = OnClearWaitTime;
		}

		/// <summary>
		/// Opens a cost dialog using the BLL's clear-wait cost number and type; confirming sends
		/// the clear-wait request.
		/// </summary>
		private void OnClearWaitTime(GameObject go)
		{
			CostDialogController
			.Create(LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.heroInfo_Promote_Clear_Wait_Time.ToString()), mPromoteBLL.GetClearWaitCostNum(), OnNetClearWaitTime, mPromoteBLL.GetClearWaitCostType())
			.SetAutoClose(true);
		}

		private void OnNetClearWaitTime(GameObject go)
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_HERO_PROMOTE_CLEAR_WAIT_TIME, SuccessClearWait, FailClearWait);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// Credits currency from the reply, sets NextOpenTime to 0 in the stored advance-star info
		/// and restores the normal button.
		/// </summary>
		private void SuccessClearWait(JsonValue json)
		{
			RewardInfo reward = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(reward, true, false);
			HeroManager.GetInstance().GetAdvanceStarInfo().NextOpenTime = 0;
			NotNeedWaitBattleTime();
		}

		public void FailClearWait(JsonValue json)
		{

		}

		/// <summary>
		/// Hides the remaining-time label, restores the promote text and rebinds the click to
		/// OnBattlePromote, undoing what NeedWaitBattleTime set.
		/// </summary>
		public void NotNeedWaitBattleTime()
		{
            SetBtnTips();
			battleRemainTime.gameObject.SetActive(false);
			battleBtnLab.text = LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.heroInfo_PromotingBtn_Label.ToString());
			mBattleUnactiveBtnLab.text = battleBtnLab.text;
			UIEventListener.Get(battlePromote.gameObject).onClick = OnBattlePromote;
		}

		/// <summary>
		/// Converts the BLL's remaining seconds to a TimeSpan through its string form and shows it
		/// as mm:ss.
		/// </summary>
		private void RefreshRemainText()
		{
			System.TimeSpan span = new TimeSpan(0, 0, int.Parse(mPromoteBLL.GetBattleRemainTime().ToString()));
			battleRemainTime.text = ConvertTimeSpan(span);
		}

		private void ShowItemInfo()
		{
			int curStep = mPromoteBLL.GetCurStarStep();
		}

		/// <summary>
		/// For each cost item, reuses the widget mapped to its item type, or creates one and takes
		/// its controller from the new object. In both cases the small atlas is applied afterwards.
		/// </summary>
		private void RefreshCostInfo()
		{
			for (int i = 0; i < mPromoteBLL.GetCostItem().Length; i++)
			{
				int itemType = mPromoteBLL.GetCostItem()[i].GetItemType();
				if (mCostItemMap.ContainsKey(itemType))
				{
					mCostItemMap[itemType].Refresh(mPromoteBLL.GetCostItem()[i], false, false);
				}
				else
				{
					GameObject costGo = KnapsackItemController.Create(costItem, costParent, mPromoteBLL.GetCostItem()[i], false, false);
					mCostItemMap[itemType] = BaseBehavior.GetControllerObj<KnapsackItemController>(costGo);
				}
				mCostItemMap[itemType].RefreshSmallAtlas();
			}
			
			costParent.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Returns true and shows a tip when the BLL blocks promotion. The tip is the not-enough
		/// message for item 1001 when coin is short, otherwise the BLL's own tip.
		/// </summary>
		private bool IsCanNotPromote()
		{
			if (mPromoteBLL.IsCanNotPromote())
			{
				if (!mPromoteBLL.IsEnoughCoin())
				{
					BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(1001, true), true);
					return true;
				}

				string tip = mPromoteBLL.GetNotPromoteTipStr();
				BasicWidgetFactory.GetInstance().CreateWeakTip(tip,true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// While a wish is running, only a tip is shown. Otherwise the wish dialog opens with
		/// RefreshWishTime as its callback, so a successful wish redraws the wish timer state.
		/// </summary>
		private void OnOpenWishInfo(GameObject go)
		{
			if (mPromoteBLL.IsWishing())
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("wishing_desc"), true);
				return;
			}
			else
			{
				mPromoteWish = HeroPromoteWishDialog.Create();
				mPromoteWish.Init(RefreshWishTime); 
			}
		}

		/// <summary>
		/// Blocked attempts stop at IsCanNotPromote. When a battle is needed, the strength panel
		/// opens and sends its own request; otherwise the promote request is sent from here.
		/// </summary>
		private void OnBattlePromote(GameObject go)
		{
			if (IsCanNotPromote())
			{
				return;
			}
			if (mPromoteBLL.IsNeedBattle())
			{
				
				 HeroPromoteStrenthController.Create();
			}
			else
			{
				OnBattleCommand();
			}
		}

		/// <summary>
		/// The old hero info is stored before sending so the reply can be compared with it.
		/// </summary>
		private void OnBattleCommand()
		{
			mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_HERO_PROMOTE, SuccessPromote);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// Currency is credited first, and a reply with needBattle above 0 goes no further here.
		/// Otherwise the new hero info is built, old and new battle JSON are broadcast, the hero is
		/// updated, the eidolon refresh is broadcast and the tab is redrawn.
		/// </summary>
		private void SuccessPromote(JsonValue jsonData)
		{
			GetRewardInfo(jsonData);
			if (jsonData.Get("needBattle").GetInt() > 0)
			{
			}
			else
			{
				HeroInfo newHeroInfo = new HeroInfo(jsonData);
				EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleJson(), newHeroInfo.GetBattleJson());
				HeroManager.GetInstance().HeroInfoPropChange(newHeroInfo);
                EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
				RefreshInfo();
			}
		}

		private void GetRewardInfo(JsonValue jsonData)
		{
			RewardInfo rewardInfo = new RewardInfo(jsonData);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);
		}

		private void TurnToBattle(JsonValue battleParam)
		{
		}

		private BattlePlayerScene GetBattleSceneParam(JsonValue battleParam)
		{
			HeroImproveBattleSceneHandler.Wrap(battleParam, mPromoteBLL.IsAdvStarBattle(), mPromoteBLL.GetCurBattleProp(), mPromoteBLL.GetCurStar(), mPromoteBLL.GetNextStar());
			string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.heroAdvanceStarBattle, battleParam);
			return new BattlePlayerScene(battleParam, sceneName);
		}

        /// <summary>
        /// Returns when no behaviour is bound. During a wait countdown the active look is forced;
        /// otherwise HeroDataManager.IsPromote decides it.
        /// </summary>
        private void SetBtnTips()
        {
            if(mBehavior == null)
            {
                return;
            }
            //倒计时中
            if(mPromoteBLL.IsNeedWaitBattleTime())
            {
                mBattleActiveGo.SetActive(true);
                mBattleUnactiveGo.SetActive(false);
                return;
            }
            ChangeBattleBtnState(HeroDataManager.GetInstance().IsPromote());
        }

        /// <summary>
        /// Shows exactly one of the active and inactive button objects.
        /// </summary>
        private void ChangeBattleBtnState(bool isActive)
        {
            mBattleActiveGo.SetActive(isActive);
            mBattleUnactiveGo.SetActive(!isActive);
        }

		/// <summary>
		/// Removes the hero_tip_change listener so broadcasts stop reaching this controller, then
		/// clears both widget caches.
		/// </summary>
		public void OnDestroy()
		{
            EventNotificationCenter.GetInstance().RemoveListener("hero_tip_change", SetBtnTips);
			mPropList.Clear();
			mCostItemMap.Clear();
		}
	}
}
