/*
 * Builds the achievement tab's scrolling list in a computed order. Init sets the key prefix, holds
 * the guide back, stores GetInfo in the inherited mGetInfoDel and calls InitInfo. InitInfo sorts,
 * sets mCount, and then shows or refreshes the list through inherited methods. AchievementItemSort
 * turns the manager's show map into ordered ids in mIndexList, and OnInitItem uses that list to
 * map each row index to its config. GetInfo and RefreshItem rebuild the list after clearing the
 * lists that sorting appends to.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class AchievementController : TaskBaseController
	{
		private List<AchievementItemController> mAchievementItem = new List<AchievementItemController>();

		private const string TAB_PREFAB_NAME = "AchievementPanel";

		private const string ACHIEVE = "achieve";

		AchievementConfig mConfig;
		AchievementInfo mInfo;
		NavigationStepData mData;

		private List<string> mStrList = new List<string>();
		private List<int> mIndexList = new List<int>();

		TaskUIController mCtrl;

		GameObject BaseTaskKnapsackItem;

		public AchievementController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			BaseTaskKnapsackItem = mBehavior.GetCtrl("BaseTaskKnapsackItem");
		}

		public void Init(TaskUIController uiCtrl)
		{
			mCtrl = uiCtrl;
			mKeyPrefix = ACHIEVE;
			// The guide stays not-ready until the list's item animation finishes and GoToGuide
			// runs; if itemParent has no UIListItemAnim, nothing here marks it ready.
			GuidePause.SetReady(mBehavior.gameObject, false);

			InitModel ();

			mGetInfoDel = GetInfo;
			contentObj.SetActive(true);
            InitInfo (false);
		}

		public void GetInfo(JsonValue json)
		{
			contentObj.SetActive(true);

			AchievementManager.GetInstance().DisposeAchievementInfo(json);

			RefreshItem (false);
		}

		void InitInfo (bool isRefresh = false)
		{
			AchievementItemSort (); //进行排序
			mCount = AchievementManager.GetInstance().GetAchieveShowMapCount();

			if (isRefresh) {
				RefreshEndlessItem ();
			} else {
				ShowItem ();
			}

            mBehavior.RecordUI(endlessList.transform);

			UIListItemAnim uiItemAnim = itemParent.gameObject.GetComponent<UIListItemAnim> ();
			if (uiItemAnim != null) {
				uiItemAnim.SetFinishDel (GoToGuide);
			}
		}

		void GoToGuide ()
		{
			boxObj.SetActive (false);
			GuidePause.SetReady (mBehavior.gameObject, true);
		}

		public override void OnInitItem(GameObject go, int realIndex)
		{
			// realIndex indexes mIndexList, which holds the achievement ids in sorted order.
			mConfig = AchievementManager.GetInstance().GetAchieveShowMapConfig(mIndexList[realIndex]);
			AchievementItemController achievementItemController = BaseBehavior.GetControllerObj<AchievementItemController>(go);
			achievementItemController.Init(this, mConfig, BaseTaskKnapsackItem);
			mAchievementItem.Add(achievementItemController);
		}

		void AchievementItemSort ()
		{
			// Each key is a letter, then groupBy, ALPHABET_D, preId, "i" and the id. Entries that
			// IsCompleteData accepts take ALPHABET_A, others whose guide condition is met take
			// ALPHABET_B, and the rest take ALPHABET_C. Keys compare as strings, so numbers
			// compare digit by digit: under the same letter, group 10 sorts before group 9.
			string sortStr = string.Empty;
			foreach (var KeyValuePair in AchievementManager.GetInstance().GetAchieveShowMap ())
			{
				if (AchievementManager.GetInstance().IsCompleteData(KeyValuePair.Value.GetId())) {
					sortStr = ALPHABET_A + KeyValuePair.Value.GetGroupBy ().ToString () + ALPHABET_D
										 + KeyValuePair.Value.GetPreId ().ToString () + "i" + KeyValuePair.Value.GetId().ToString();
				}
				else{
					string indexStr = ALPHABET_C;
					if (KeyValuePair.Value.GuideId () != 0)
					{
						// For task type 9 whose target story can be reached, the target value
						// itself is the navigation id; otherwise the configured guide id is used.
						int guideID = (KeyValuePair.Value.GetTaskId() == 9 && StoryUIManager.GetInstance().CanGotoStory(KeyValuePair.Value.GetTargetValue())) 
									? KeyValuePair.Value.GetTargetValue() : KeyValuePair.Value.GuideId();
						mData = NavigationDataManager.instance.GetNavPathConfig(guideID);
						if (GuideCondition.IsFulfil(mData.conditionConfig))
						{
							indexStr = ALPHABET_B;
						}
					}
					sortStr = indexStr + KeyValuePair.Value.GetGroupBy ().ToString () + ALPHABET_D +
											   KeyValuePair.Value.GetPreId ().ToString () + "i" + KeyValuePair.Value.GetId().ToString();
				}
				mStrList.Add (sortStr);
			}
			mStrList.Sort ();
			for (int i = 0; i < mStrList.Count; i ++)
			{
				// The id follows the last "i"; for example, a key ending "i42" yields 42.
				int index = mStrList[i].LastIndexOf ("i");
				string subString = mStrList[i].Substring(index + 1);
				mIndexList.Add (int.Parse(subString));
			}
		}

		/// <summary>
		/// 刷新成就UI
		/// </summary>
		public void RefreshItem (bool isRefresh = true)
		{
			// AchievementItemSort and OnInitItem only append, so these lists are emptied before
			// rebuilding.
			mAchievementItem.Clear();
			mStrList.Clear ();
			mIndexList.Clear ();

			InitInfo (isRefresh);
		}

		public void ExitPanel()//关闭成就窗口
		{
			mCtrl.ClosePanel (null);
		}
	}
}
