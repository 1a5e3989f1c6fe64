/*
 * Builds and shows a reward popup. Create instantiates the panel prefab and takes its controller.
 * The constructor caches the labels, the list and template objects and the tweens, and hides the
 * panel by zeroing its alpha. Init then lifts the panel to the top UI layer and fills the grid
 * from a RewardInfo. Plain items, hero equipment and eidolons each become knapsack item cells
 * tinted by quality, and equipment and eidolon cells swap their count label for a star label. The
 * close button destroys the whole panel object.
 */
using UnityEngine;

namespace Base
{
	public class RobRewardTipController
	{
		/// <summary>
		/// Prefab name handed to AssetBundleLoad in Create.
		/// </summary>
		private const string DEWARD_TIP_NAME = "RobRewardTipPanel";

		public BJLanguageTextPair titleText;

		private UILabel mNameLabel;
		private UILabel mRobRewardDownLabel;
		private UILabel mRobRewardLeftLabel;

		public GameObject listObj;
		public GameObject itemObj;

		public TweenPosition tweenPos;
		public TweenAlpha tweenAlpha;
		private GameObject mExitBtn;
		protected LSharpBehavior mBehavior;
		protected RewardInfo mRewardInfo;
		
		public RobRewardTipController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		
		private void InitModel()
		{
			// Alpha 0 hides the panel as soon as it is built; nothing in this class raises it
			// again, so making it visible is left to the tween components fetched below or to
			// callers.
			mBehavior.GetComponent<UIPanel>().alpha = 0;
			
			mNameLabel = mBehavior.GetLabel("rob_b_e_title_congratulationsObtain_label");
			mNameLabel.text = LanguageManager.GetInstance().GetText("rob_b_e_title_congratulationsObtain_label");


			mRobRewardDownLabel = mBehavior.GetLabel("rob_reward_down_label");
			mRobRewardDownLabel.text = LanguageManager.GetInstance().GetText("rob_reward_down_label");
			

			mRobRewardLeftLabel = mBehavior.GetLabel("rob_reward_left_label");
			mRobRewardLeftLabel.text = LanguageManager.GetInstance().GetText("rob_reward_left_label");

			listObj = mBehavior.GetCtrl("reward_list");
			itemObj = mBehavior.GetCtrl("reward_item");

			// 退出
			mExitBtn = mBehavior.GetCtrl("close_btn");
			// Assigning onClick replaces any handler already on the button rather than adding
			// another one.
			UIEventListener.Get(mExitBtn).onClick = OnExit;

			tweenPos= mBehavior.GetComponent<TweenPosition>();
			tweenAlpha = mBehavior.GetComponent<TweenAlpha>();
		}


		public void SetNameText(string nameKey)
		{
			mNameLabel.text = LanguageManager.GetInstance().GetText("buy_success_tip_title");
		}
		
		/// <summary>
		/// Returns the GameObject, not the controller. Init must run on the controller before the
		/// panel has any content, because the cells are only built there.
		/// </summary>
		public static GameObject Create(RewardInfo rewardInfo)
		{
			var go = AssetBundleLoad.Instance.CreateGameObject(DEWARD_TIP_NAME);
			var ctrl = go.GetControllerObj<RobRewardTipController>();
			ctrl.Init(rewardInfo);
			return go;
		}
		
		/// <summary>
		/// Nothing is cleared here, so calling Init a second time on the same panel adds another
		/// full set of cells to the grid.
		/// </summary>
		public void Init(RewardInfo rewardInfo)
		{
			UIManager.GetInstance().CreateTopLayer(mBehavior.transform);
			mRewardInfo = rewardInfo;
			GetRewardList();
		}
		
		/// <summary>
		/// Three passes run in order: items, then equipment, then eidolons. Equipment and eidolons
		/// are wrapped as a KnapsackItem of count 1 built from their id, so that the shared cell
		/// controller can draw them. Reposition runs once, after every cell exists, and lays the
		/// grid out immediately.
		/// </summary>
		private void GetRewardList()
		{
			foreach (KnapsackItem item in mRewardInfo.GetItems())
			{
				GameObject goItem = KnapsackItemController.Create(itemObj, listObj, item, false, false);
				RefreshItemColor(goItem, item);
			}
			
			foreach (HeroEquipmentInfo equipInfo in mRewardInfo.GetHeroEquipmentItems())
			{
				KnapsackItem item = KnapsackItem.Create(equipInfo.GetEquipmentId(), 1);
				GameObject goItem = KnapsackItemController.Create(itemObj, listObj, item, false, false);
				RefreshItemColor(goItem, item);
				RefreshEquipInfo(equipInfo, goItem);
			}
			
			foreach (EidolonInfo eidolonInfo in mRewardInfo.GetEidolonItems())
			{
				KnapsackItem item = KnapsackItem.Create(eidolonInfo.GetEidolonID(), 1);
				GameObject goItem = KnapsackItemController.Create(itemObj, listObj, item, false, false);
				RefreshItemColor(goItem, item);
				RefreshEidolonInfo(eidolonInfo, goItem);
			}
			
			listObj.GetComponent<UIGrid>().Reposition();
		}
		
		/// <summary>
		/// Hides the count label, since each equipment cell stands for a single piece, and shows
		/// stars built from the equipment star level. If the star label component or info is
		/// missing, it returns early and the star label stays in its prefab state.
		/// </summary>
		private void RefreshEquipInfo(HeroEquipmentInfo info, GameObject go)
		{
			Transform trsItem_star = go.transform.Find("item_star");
			GameObject goItem_star = trsItem_star.gameObject;
			Transform trsKnapsack_item_num_lab = go.transform.Find("knapsack_item_num_lab");
			GameObject goKnapsack_item_num_lab = trsKnapsack_item_num_lab.gameObject;
			
			if (goKnapsack_item_num_lab != null)
			{
				goKnapsack_item_num_lab.SetActive(false);
			}
			
			if (goItem_star != null)
			{
				UILabel labelItem_star = goItem_star.GetComponent<UILabel>();
				
				if (labelItem_star == null || info == null)
				{
					return;
				}
				
				labelItem_star.gameObject.SetActive(true);
				
				int star = info.GetStar();
				labelItem_star.text = BJUtility.CreateStar(star);
			}
		}

		/// <summary>
		/// Same cell treatment as equipment, except that the stars are built with the mini quality
		/// star string from the eidolon star level.
		/// </summary>
		private void RefreshEidolonInfo(EidolonInfo info, GameObject go)
		{
			Transform trsKnapsack_item_num_lab = go.transform.Find("knapsack_item_num_lab");
			GameObject goKnapsack_item_num_lab = trsKnapsack_item_num_lab.gameObject;

			if (goKnapsack_item_num_lab != null)
			{
				goKnapsack_item_num_lab.SetActive(false);
			}

			Transform trsItem_star = go.transform.Find("item_star");
			GameObject goItem_star = trsItem_star.gameObject;

			if (goItem_star != null)
			{
				UILabel labelItem_star = goItem_star.GetComponent<UILabel>();

				if (labelItem_star == null || info == null)
				{
					return;
				}

				labelItem_star.gameObject.SetActive(true);

				int star = info.GetStar();
				labelItem_star.text = BJUtility.CreateQualityStarMini(star);
			}
		}

		/// <summary>
		/// Quality comes from the price config of the item type. When there is no config, quality
		/// falls back to 0, and GlobalConfig still supplies a colour for that value.
		/// </summary>
		private void RefreshItemColor(GameObject go, KnapsackItem item)
		{
			KnapsackItemController ctrl = go.GetControllerObj<KnapsackItemController>();
			
			ItemPriceConfig itemPriceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(item.GetItemType());
			
			int quality = 0;
			
			if (itemPriceConfig != null)
			{
				quality = itemPriceConfig.GetQuality();
			}
			
			Color color = GlobalConfig.GetInstance().GetQualityColor(quality);
			ctrl.RefreshNameColor(color);
		}

		private void OnExit(GameObject go)
		{
			// Destroying the behaviour's object removes the panel together with every cell created
			// under it.
			GameObject.Destroy(mBehavior.gameObject);
		}
	}
}
