/*
 * Controls one stage node on the story map. Create clones the node prefab under a parent, binds a
 * controller and calls Init, which copies the content fields, draws the title, stars, unlock hint
 * and elite or boss markers, and one frame later fills the monster icon and the reward box state.
 * A click on an open node must pass CheckCanClick, covering the main-line task, hero level or
 * chapter unlock, before the registered callback gets the node; nodes that are not open lose their
 * click handler. SetSelect toggles a highlight effect, and a successful box reward request updates
 * the sprite and the record.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;
using SystemDelegate;
using UnityEngine;

namespace Base
{
	public class StoryUIItemController
	{
		protected const string STAR_FORMAT = "csx|";
		protected const string STAR_EMPTY = "kxx|";
		protected const string STORY_INDEX_FORMAT = "{0}-{1}";
		protected const string STAR_SPRITE_NAME = "fuben_star1-2";

		protected const int BOSS_ONE = 1;
		protected const int BOSS_TWO = 2;
		protected const int BOSS_THREE = 3;

		protected StoryUIItemContent mItemContent;
		protected bool mIsOpen;
		protected int mStarNum;
		protected int mType;
		protected StoryUIConfig mConfig;
		protected StoryUIInfo mStoryInfo;

		protected LSharpBehavior mBehavior;
		protected GameObject mGameObject;
		protected GameObject mSelectObj;
		protected UILabel mStoryTitle;
		protected UILabel mUnlockDescLabel;
		protected GameObject mBoxRewardObj;
		protected GameObject mBoxRewardSpriteObj;
		protected GameObject mEliteObj;
		protected GameObject mBossObj;
		protected UILabel mStarTxt;
		protected GameObject mBossIcon;
		protected GameObject storyIconParent;
		protected GameObject nodeObj;
		protected int mLimitHeroLevel;
		protected int mIndex;

		private GameObject effectObj = null;
		private GameObject curItemeEffect = null;

		protected GoDelegate clickItemCallback;

		/// <summary>
		/// Tip keys by index: 0 takes the required hero level as a format argument, and 1 is shown
		/// when a type 2 stage's chapter is locked.
		/// </summary>
		protected string[] mTipKey = { "hero_promote_notEnough", "please_pass_ordinary" };

		public StoryUIItemController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mGameObject = mBehavior.gameObject;
			mStoryTitle = mBehavior.GetLabel ("story_name");
			mSelectObj = mBehavior.GetCtrl ("story_current");
			mUnlockDescLabel = mBehavior.GetLabel ("story_tip");
			mBoxRewardObj = mBehavior.GetCtrl ("story_item_reward_box");
			mBoxRewardObj.SetActive (false);
			mBoxRewardSpriteObj = mBehavior.GetCtrl ("story_item_reward_box2");
			mEliteObj = mBehavior.GetCtrl ("story_elite");
			mBossObj = mBehavior.GetCtrl ("story_boss");
			mStarTxt = mBehavior.GetLabel ("story_star");
			mBossIcon = mBehavior.GetCtrl ("story_icon");
			storyIconParent = mBehavior.GetCtrl ("story_icon_parent");
			nodeObj = mBehavior.GetCtrl ("story_node_obj");
			// SetUnOpen clears this again for nodes that are not open.
			UIEventListener.Get (nodeObj).onClick = OnClickItem;
		}

		/// <summary>
		/// The prefab is switched on only while cloning, so the clone starts active, then switched
		/// back off; Init runs on the clone.
		/// </summary>
		public static StoryUIItemController Create (StoryUIItemContent itemContent)
		{
			itemContent.prefab.SetActive (true);
			GameObject itemParent = NGUITools.AddChild (itemContent.parent, itemContent.prefab);
			StoryUIItemController controller = BaseBehavior.GetControllerObj<StoryUIItemController> (itemParent);
			itemContent.prefab.SetActive (false);
			controller.Init (itemContent);
			return controller;
		}

		public StoryUIConfig GetConfig ()
		{
			return mConfig;
		}

		public StoryUIInfo GetInfo ()
		{
			return mStoryInfo;
		}

		public void AddClickItemDel (GoDelegate callback)
		{
			clickItemCallback = callback;
		}

		public int GetStoryId ()
		{
			return mConfig.GetStoryId ();
		}

		public void Init (StoryUIItemContent itemContent)
		{
			mItemContent = itemContent;
			mConfig = itemContent.config;
			mType = itemContent.type;
			mIsOpen = itemContent.isOpen;
			mStoryInfo = itemContent.info;
			mIndex = itemContent.index;
			mLimitHeroLevel = itemContent.limitLevel;
			// No record means zero stars.
			mStarNum = itemContent.info == null ? 0 : itemContent.info.GetStoryStarNum ();
			Refresh ();
			mGameObject.name = mConfig.GetStoryId ().ToString ();
			// Enemy count 2 shows the elite marker and 3 the boss marker; other values show
			// neither.
			mEliteObj.SetActive (mConfig.GetEnemyNum () == 2);
			mBossObj.SetActive (mConfig.GetEnemyNum () == 3);
			// The icon coroutine starts only if the node is active in the hierarchy.
			if (mBehavior.gameObject.activeInHierarchy) {
				mBehavior.StartCoroutine (RefreshIconView ());
			}
		}

		private IEnumerator RefreshIconView ()
		{
			// Waits one frame, then shows the stage monster on the icon view found on the icon's
			// parent.
			yield return 0;
			KnapsackIconView view = mBossIcon.transform.parent.GetComponent<KnapsackIconView>();
			view.Refresh (mConfig.GetMonsterId (), 1, true);
			if (mStoryInfo != null) {
				// The box shows box_can_open with its animation while the record allows it, and
				// box_opened otherwise. The glow effect is created once, at render-queue offset -2
				// from the box sprite.
				if (mStoryInfo.CanGetBox ()) {
					mBoxRewardSpriteObj.GetComponent<UISprite> ().spriteName = "box_can_open";
					mBoxRewardSpriteObj.GetComponent<Animation>().Play();

					if (effectObj == null) {
						effectObj = AssetBundleLoad.Instance.CreateGameObject ("star_box_effect");
						effectObj.transform.SetParent (mBoxRewardObj.transform);
						effectObj.transform.localPosition = Vector3.zero;
						effectObj.transform.localScale = Vector3.one;
						WidgetRenderQueueModifier.AddIfNull(effectObj, mBoxRewardSpriteObj.GetComponent<UIWidget>(), -2);
					}
				} else {
					mBoxRewardSpriteObj.GetComponent<UISprite>().spriteName = "box_opened";
				}
			}
		}

		public void Destroy ()
		{
			Object.DestroyImmediate (mGameObject);
		}

		/// <summary>
		/// Draws the localized name, then the stars or the locked state. The unlock hint is shown
		/// only for stages that have an unlock key and no record. The box is hidden here.
		/// </summary>
		protected void Refresh ()
		{
			mStoryTitle.text = LanguageManager.GetInstance ().GetText (mConfig.GetName ());
			if (mIsOpen) {
				SetOpen ();
			} else {
				SetUnOpen ();
			}
			if (mConfig.GetUnlockKey () != string.Empty) {
				if (mStoryInfo != null) {
					mUnlockDescLabel.gameObject.SetActive(false);
				} else {
					mUnlockDescLabel.text = LanguageManager.GetInstance().GetText (mConfig.GetUnlockKey ());
				}
			} else {
				mUnlockDescLabel.gameObject.SetActive(false);
			}
			mBoxRewardObj.SetActive (false);
		}

		protected void OnStoryReward (GameObject go)
		{

		}

		protected void SendRewardBoxCommand ()
		{
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_GET_STORY_AWARD, GetStoryBoxSuccess);
			cmd.AddField ("storyId", mConfig.GetStoryId ());
			SocketManager.GetInstance ().Send (cmd);
		}

		/// <summary>
		/// Applies the reward, sets the record's box state to 1 so CanGetBox turns false, and
		/// resets the sprite, animation, rotation and effect.
		/// </summary>
		private void GetStoryBoxSuccess (JsonValue json)
		{
			RewardManager.GetInstance ().ProcessCurrency (json, true, false);
			mStoryInfo.SetGetBoxState(1);
			mBoxRewardSpriteObj.GetComponent<UISprite> ().spriteName = "box_opened";
			mBoxRewardSpriteObj.GetComponent<Animation> ().Stop ();
			mBoxRewardSpriteObj.transform.localRotation = Quaternion.Euler (0, 0, 0);
			if (effectObj != null) {
				Object.Destroy(effectObj);
			}
		}

		public GameObject GetGameObject ()
		{
			return mGameObject;
		}

		public void OnClickItem (GameObject go)
		{
			if (CheckCanClick ()) {
				if (clickItemCallback != null) {
					clickItemCallback (mGameObject);
				}
			}
		}

		public void SetSelect (bool flag)
		{
			if (mSelectObj != null) {
				mSelectObj.SetActive (flag);
			}
			if (flag) {
				// Each true call creates a highlight effect under the icon parent at render-queue
				// offset 3 from the icon; false destroys the current one.
				curItemeEffect = AssetBundleLoad.Instance.CreateGameObject ("story_node_effect");
				WidgetRenderQueueModifier.AddIfNull(curItemeEffect, mBossIcon.GetComponent<UIWidget>(), 3);
				curItemeEffect.transform.SetParent (storyIconParent.transform);
				curItemeEffect.transform.localPosition = Vector3.zero;
				curItemeEffect.transform.localScale = Vector3.one;
			} else {
				if (curItemeEffect != null) {
					Object.Destroy(curItemeEffect);
				}
			}
		}

		protected void SetOpen ()
		{
			mStarTxt.text = string.Empty;
			if (mStarNum > 0) {
				for (int i = 0; i < mStarNum; i++) {
					mStarTxt.text += STAR_FORMAT;
				}
			} else {
				// Zero stars hides the star label. Otherwise it writes STAR_FORMAT per star and
				// then STAR_EMPTY up to three, so 1 star gives one STAR_FORMAT and two STAR_EMPTY.
				mStarTxt.gameObject.SetActive (false);
				return;
			}
			mStarTxt.text += BJUtility.CreateStar (3 - mStarNum, STAR_EMPTY);
		}

		protected void SetUnOpen ()
		{
			UIEventListener.Get (nodeObj).onClick = null;
		}

		/// <summary>
		/// Confirm handler for the main-line prompt: it sets the task tip flag and calls
		/// CloseAllUI.
		/// </summary>
		private void yesB (GameObject go)
		{
			MainTaskTipController.isShowPoint = true;
			UIManager.GetInstance ().CloseAllUI (true, true);
		}

		protected bool CheckCanClick ()
		{
			// If this node is the latest open type 1 stage and has a main-line id, it can be
			// entered only while that task is current; otherwise a confirm dialog appears whose
			// confirm closes all UI.
			if (StoryUIManager.GetInstance ().GetLastOpenStoryConfig (1).GetStoryId () == mConfig.GetStoryId ()) {
				if (mConfig.GetMainLineId () != 0) {
					if (MainTaskManager.GetInstance ().GetCurrentTaskId () != mConfig.GetMainLineId ()) {
						string s = LanguageManager.GetInstance().GetText("NeedToMainLineTaskString");
						TalraTo.ConfirmDlg.CreateConfirm (yesB, null, s);
						return false;
					}
				}
			}
			// The default rule is the hero level limit. Type 2 stages replace it with the unlock
			// state of the same chapter in type 1 and use tip 1 when it is locked.
			bool canClick = mLimitHeroLevel <= HeroManager.GetInstance ().GetLevel ();
			int tipIndex = 0;
			if (mConfig.GetStoryType() == 2) {
				canClick = StoryUIManager.GetInstance ().HasUnlockChapter (mConfig.GetChapterId (), 1, true);
				tipIndex = canClick ? tipIndex : 1;
			}
			if (!canClick) {
				ShowTip (tipIndex);
			}
			return canClick;
		}

		protected void ShowTip (int index)
		{
			if (index == 0) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText(mTipKey[index]), mLimitHeroLevel), true);
			} else {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(mTipKey[index]), true);
			}
		}

		/// <summary>
		/// Names the stage that must be cleared. If this chapter is locked in type 1, that is its
		/// last type 1 stage; if the previous chapter is locked in type 2, its last type 2 stage;
		/// otherwise the result is empty.
		/// </summary>
		protected string GetOpenConditonStoryName ()
		{
			int chapterId = mConfig.GetChapterId ();
			bool isUnlocked = StoryUIManager.GetInstance ().HasUnlockChapter (chapterId, 1, true);
			if (!isUnlocked) {
				return StoryUIManager.GetInstance().GetLastStoryName(chapterId, 1);
			}

			isUnlocked = StoryUIManager.GetInstance ().HasUnlockChapter (chapterId - 1, 2, true);
			if (!isUnlocked) {
				return StoryUIManager.GetInstance().GetLastStoryName(chapterId - 1, 2);
			}
			return string.Empty;
		}
	}
}
