/*
 * Builds and runs the shadow-island battle victory panel. Create loads the prefab under the UI
 * anchor, gets the controller and calls Init. Init stores the scene handler, resolves labels, star
 * sprites and button texts, and wires confirm and back. RefreshInfo reads "addScore" to count up
 * the coin label, "unlockStory.starNum" to light stars, and "rewardExps" together with the current
 * battle agents to build experience headers. While building those headers it updates HeroManager
 * and EidolonManager state. Confirm opens the shadow-island main page when a handler was given;
 * otherwise confirm and back both return to the previous scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;
using Base;

namespace BattleUI{
	public class ShadowBattleWinEndController {
		protected const string BATTLEEND_PATH = "shadow_battle_win_panel";

		protected const string BATTLE_HEADER_ITEM = "header_item";

		protected const string BATTLE_UI_CONFIRM = "battle_ui_confirm";
		protected const string BATTLE_UI_NEXT= "battle_ui_next";
		protected const string BATTLE_UI_BACK = "battle_ui_back_to_city";
		protected const string BATTLE_CONFIRM_BTN = "confirm_btn";
		protected const string BATTLE_NEXT_BTN = "next_btn";
		protected const string BATTLE_BACK_BTN = "back_btn";

		public GameObject gameObject;
		protected LSharpBehavior mBehaviour;
		protected ShadowIsLandBattleSceneHandler mHandler;
		protected UIComponent mRoot;
		protected string[] mTipKey = new string[]{
			"mainTask_finally",
			"guild_function_condition"
		};
		/// <summary>
		/// Slot order set in Init: 0 back, 1 next, 2 confirm.
		/// </summary>
		protected BJLanguageTextPair [] mButtons = new BJLanguageTextPair[3];
		protected const string STAR_NAME = "xingxingwin1";
		protected BJLanguageTextPair mRewardTip;
		protected GameObject mRewardContainer;
		protected UIGrid mMemberContainer;
		protected UILabel mCoinNum;
		protected KnapsackItemController[] mRewardCtrls= new KnapsackItemController[6];
		protected GameObject mPrefabHeader;
		/// <summary>
		/// Sprites star_1 to star_3, kept at indices 0 to 2.
		/// </summary>
		protected UISprite[] mStars = new UISprite[3];

		public ShadowBattleWinEndController (LSharpBehavior behavior){
			mBehaviour = behavior;
		}
		public ShadowBattleWinEndController (){

		}
		public static ShadowBattleWinEndController Create(ShadowIsLandBattleSceneHandler handler){
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject (BATTLEEND_PATH);
			NGUIUtility.SetParent (panelObj, UIManager.GetInstance().GetUIAnchor ());
			ShadowBattleWinEndController instance = LSharpBehavior.GetControllerObj<ShadowBattleWinEndController>(panelObj);
			instance.Init (panelObj,handler);
			return instance;
		}
		/// <summary>
		/// Clears the reduction navigation path before returning to the previous scene.
		/// </summary>
		public virtual void OnBack(GameObject o){
			ReductionManager.GetInstance ().SetReductNaviPath (null);
			BaseBattleSceneHandler.BackPreScene ();
		}
		/// <summary>
		/// With a handler, it closes all UI, opens a one-entry page path to the shadow-island main
		/// page, disables all cameras including the current 3D one, and switches to main-scene
		/// music.
		/// </summary>
		public virtual void OnConfirm(GameObject o){
			if (mHandler != null) {
				JsonValue pagePath = JsonValue.Array ();
				pagePath.Add (ShadowIslandMainInfoController.GUI_PATH);
				UIManager.GetInstance().CloseAllUI(false, true);
				NavigationManager.Instance.OpenPage (pagePath);
				CameraManager.GetInstance ().EnableAllCameras (false);
				CameraManager.GetInstance ().GetCurCamera3D ().enabled = false;
				AudioManager.GetInstance().ChangeToMainScenceMusic();
			} else {
				BaseBattleSceneHandler.BackPreScene ();
			}
		}
		/// <summary>
		/// Requires mBehaviour to be set, as the one-argument constructor does, because every
		/// control is resolved through it.
		/// </summary>
		protected virtual void Init(GameObject obj,ShadowIsLandBattleSceneHandler handler){
			gameObject = obj;
			mHandler = handler;
			
			mRewardTip = mBehaviour.GetTextPair ("battle_is_reward_tip");
			mRewardContainer = mBehaviour.GetCtrl ("battle_rewards");
			mMemberContainer = mBehaviour.GetGrid ("battle_headers");
			mPrefabHeader = mBehaviour.GetCtrl (BATTLE_HEADER_ITEM);
			mCoinNum = mBehaviour.GetLabel ("coin_num_label");
			for (int i = 0; i < 3; i++) {
				mStars [i] = mBehaviour.GetSprite (string.Format ("star_{0}", i + 1));
			}
			mButtons [0] = mBehaviour.GetTextPair(BATTLE_UI_BACK);
			mButtons [1] = mBehaviour.GetTextPair (BATTLE_UI_NEXT);
			mButtons [2] = mBehaviour.GetTextPair (BATTLE_UI_CONFIRM);

			GameObject confirm = mBehaviour.GetCtrl (BATTLE_CONFIRM_BTN);
			GameObject next = mBehaviour.GetCtrl (BATTLE_NEXT_BTN);
			GameObject back = mBehaviour.GetCtrl (BATTLE_BACK_BTN);
			UIEventListener.Get(confirm).onClick = OnConfirm;
			UIEventListener.Get(back).onClick = OnBack;
			RefreshButtonTips();
		}
		public void RefreshInfo(JsonValue json,StoryUIConfig storyConfig = null){
			RefreshCoin (json.Get ("addScore").GetInt ());
			RewardInfo rewardInfo = new RewardInfo (json);
			if (rewardInfo != null) {

			}
			// "unlockStory" is optional. Stars change only when it is present and not JSON null.
			JsonValue unLock = json.Get ("unlockStory");
			if (unLock != null && !unLock.IsNull ()) {
				int starNum = unLock.Get ("starNum").GetInt ();
				RefreshStar (starNum);
			}
			RefreshBattleMemberInfo (json);
		}
		/// <summary>
		/// Items of type 1001 or 1002 do not take a slot. Their offset goes to the coin counter
		/// instead, and the other items fill slots in order. With no coin item the counter is set
		/// to 0. Each coin item starts its own count-up coroutine.
		/// </summary>
		protected void RefreshRewards(List<KnapsackItem> items){
			bool isRefreshMoney = false;
			for (int i = 0; i < 6; i++) {
				GameObject rewardObj = mBehaviour.GetCtrl (string.Format ("reward_item_{0}", i));
				mRewardCtrls[i] = LSharpBehavior.GetControllerObj<KnapsackItemController> (rewardObj);
			}

			int index = 0;
			foreach (KnapsackItem i in items) {
				if (i.GetItemType () == 1001 ||i.GetItemType () == 1002) {
					RefreshCoin (i.GetOffset ());
					isRefreshMoney = true;
				} else {
					mRewardCtrls [index].Refresh (i, false,false);
					index++;
				}
			}
			if (!isRefreshMoney) {
				RefreshCoin (0);
			}
		}

		/// <summary>
		/// Shows the first starNum sprites with the win star. starNum must be between 0 and 3.
		/// </summary>
		protected void RefreshStar(int starNum){
			for (int index = 0; index < starNum; index++) {
				mStars [index].spriteName = STAR_NAME;
				mStars [index].gameObject.SetActive (true);
			}
		}
		protected void RefreshCoin(int num){
			// A zero sets the text at once. The coroutine still starts, but its loop ends
			// immediately because 0 < 0 is false.
			if (num == 0) {
				mCoinNum.text = string.Format ("+{0}", num);
			}
			mBehaviour.StartCoroutine (coinAdd (num));
		}
		/// <summary>
		/// Counts the label up by a fixed step each frame. The step is num/50+1, raised by one when
		/// it is 0 or a multiple of 5 (which covers multiples of 10). Example: num=230 gives 4+1=5,
		/// which becomes 6. The label shows +0, +6 and so on up to +228, then 234 is clamped to
		/// +230, taking 40 frames. A num of 0 or less leaves the label unchanged.
		/// </summary>
		private IEnumerator coinAdd(int num){
			int frameNum = 50;
			int increaseNum = num / frameNum+1;
			if (increaseNum == 0 || increaseNum%10 == 0 || increaseNum%5==0) {
				increaseNum++;
			}
			int textNum = 0;
			for (int i = 0; textNum < num; i++) {
				textNum = i * increaseNum;
				if (textNum>num) {
					textNum = num;
				}
				mCoinNum.text = string.Format ("+{0}", textNum);
				yield return 1;
			}
		}

		/// <summary>
		/// Uses the view agents of the non-reverted side.
		/// </summary>
		protected void RefreshBattleMemberInfo(JsonValue json)
		{
			int heroExp = 0;
			int eidolonExp = 0;
			JsonValue addExps = json.Get ("rewardExps");
			if (addExps != null && !addExps.IsNull ()) {
				heroExp = JsonUtility.GetInt (addExps, "heroExp", 0);
				eidolonExp = JsonUtility.GetInt (addExps, "eidolonExp", 0);
			}

			// Exp defaults to 0 when "rewardExps" is missing. It is read from the side
			// TBBattleContext reports as not reverted.
			bool isPlayerSide = !TBBattleContext.GetInstance().IsRevert();
			List<TBDViewAgent> agentList = TBViewBattleData.GetInstance().playerModel.GetAllViewAgent(isPlayerSide);
			foreach(TBDViewAgent viewAgent in agentList){
				AgentProxy agentProxy = viewAgent.GetAgentProxy ();
				int modelId = agentProxy.GetModelId();
				if(agentProxy.GetAgentInfo().IsHero())
				{
					float oldExpPercent = 0.0f;
					int oldLevel = 0;
					// If HeroManager already reports a level-up, the old level and exp come from
					// its stored old hero info and no exp is added. Otherwise the current values
					// are captured first and heroExp is added after, so it is not applied twice.
					if(HeroManager.GetInstance().IsUpgradeLevel())
					{
						HeroInfo oldHeroInfo = HeroManager.GetInstance().GetOldHeroInfo();
						oldLevel = oldHeroInfo.GetLevel();
						oldExpPercent = HeroManager.GetInstance().GetExpPercent(oldHeroInfo.GetExp(), oldLevel);			
					}
					else
					{
						oldExpPercent = HeroManager.GetInstance().GetCurrentExpPercent();			
						oldLevel = HeroManager.GetInstance().GetLevel();	
						HeroManager.GetInstance().AddHeroExp(heroExp);		
					}
					int newLevel = HeroManager.GetInstance().GetLevel();
					float newExpPercent = HeroManager.GetInstance().GetCurrentExpPercent();
					// Adds the level gain to the fraction so the header can animate across levels.
					// Example: old 0.8 at level 10, new 0.3 at level 11, gives 1.3.
					newExpPercent = newExpPercent + (newLevel - oldLevel);
					BattleHeaderItemController.Create(mPrefabHeader, mMemberContainer.gameObject
						, PlayerInfo.GetInstance().GetIcon(), newLevel, heroExp, oldExpPercent, newExpPercent, false, true);
				}
				else
				{
					float oldExpPercent = EidolonManager.GetInstance().GetCurrentEidolonExpPercent (modelId);			
					int oldLevel = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId).GetLevel();	
					// Replaces the eidolon's stored info with the server entry before the new
					// level and percent are read.
					AddEidolonExp(modelId, json, eidolonExp);
					int newLevel = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId).GetLevel();
					float newExpPercent = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(modelId);
					newExpPercent = newExpPercent + (newLevel - oldLevel);
					// A NaN old percent forces both values to 1, so the header shows a full bar.
					if (float.IsNaN (oldExpPercent)) {
						oldExpPercent = 1;
						newExpPercent = 1;
					}
					BattleHeaderItemController.Create(mPrefabHeader, mMemberContainer.gameObject
						, modelId, newLevel, eidolonExp, oldExpPercent, newExpPercent, false,false);
				}
			}
			mMemberContainer.Reposition();
		}

		/// <summary>
		/// Replaces the manager's entry for eidolonId with a new EidolonInfo built from the first
		/// matching object in json "eidolons". With no match, the manager is left as it was.
		/// </summary>
		protected void AddEidolonExp(int eidolonId,JsonValue json,int addEidolonExp){
			EidolonInfo eidolon =  EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
			JsonValue eidolons = json.Get ("eidolons");
			if (!eidolons.IsNull ()) {
				JsonValue item = null;
				for (int i = 0; i < eidolons.GetLength (); i++) {
					item = eidolons.Get (i);
					if (item.Get ("eidolonId").GetInt () == eidolonId) {
						eidolon = new EidolonInfo ();
						eidolon.Init (item);
						EidolonManager.GetInstance().AddEidolonInfo(eidolon);
						break;
					}
				}
			}
		}

		protected void OnEnd(){
			mRoot.End ();
		}

		/// <summary>
		/// Refreshes the reward tip and all three button texts.
		/// </summary>
		protected void RefreshButtonTips(){
			mRewardTip.Refresh ();
			foreach (BJLanguageTextPair i in mButtons) {
				i.Refresh ();
			}
		}
	}

}
