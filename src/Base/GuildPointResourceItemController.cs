/*
 * Shows one resource cell of a guild point: an item icon with its count, and either a
 * "current/max" display or a full state. Creaet clones and activates the template, and Init picks
 * between the normal and the full item objects using the progress value. In the normal state a
 * coroutine moves the "/max" label to sit just right of the count label. That move waits a frame,
 * so it uses the label width after it has been laid out.
 */
namespace Base
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class GuildPointResourceItemController
	{
		private LSharpBehavior mBehavior = null;
		
		private UISprite mIcon = null;
		
		private UILabel mCount = null;

		private GameObject mStatus = null;

		/// <summary>
		/// 容器 与已满容器 
		/// </summary>
		private GameObject mItemObj = null;
		private GameObject mItemFullObj = null;

		private UILabel mItemNumMaxLab = null;

		private UILabel mItemNumLab = null;

		private UILabel mFullLab = null;
			
		public GuildPointResourceItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		
		public static GuildPointResourceItemController Creaet(GameObject parent , GameObject item , KnapsackItem knapsack, float resourcePrograss, int maxNum)
		{
			GameObject go = NGUITools.AddChild(parent , item);
			go.SetActive(true);
			GuildPointResourceItemController guildPointResouceItemController = go.GetControllerObj<GuildPointResourceItemController>();
			guildPointResouceItemController.Init(knapsack, resourcePrograss, maxNum);
			return guildPointResouceItemController;
		}
		
		private void InitModel()
		{
			mStatus = mBehavior.GetCtrl ("resource_item_status");
			
			// mItemObj is the normal item and mItemFullObj the version shown when the resource is
			// full.
			mItemObj = mBehavior.GetCtrl ("reward_item_mount_obj");
			mItemFullObj = mBehavior.GetCtrl ("reward_item_mount_obj_full");
			mFullLab = mBehavior.GetLabel("resource_item_full");
			
			mItemNumMaxLab = mBehavior.GetLabel ("knapsack_item_num_lab_max");
			
			mFullLab.text = LanguageManager.GetInstance().GetText("guild_point_resource_full_sigh");
			// The count label is looked up under the normal item only; the full item's label is
			// not cached.
			mItemNumLab = mItemObj.transform.Find ("knapsack_item_num_lab").GetComponent<UILabel> ();
		}
		
		/// <summary>
		/// A progress of 1 or more counts as full: the full item and label show and the status is
		/// hidden. Otherwise the normal item shows with "/maxNum", for example "/50".
		/// </summary>
		public void Init(KnapsackItem knapsack, float resourcePrograss, int maxNum)
		{
			KnapsackItemController item = null;
			if (resourcePrograss >= 1)
			{
				mItemFullObj.SetActive(true);
				mItemObj.SetActive(false);
				item = mItemFullObj.GetControllerObj<KnapsackItemController> ();
				mFullLab.gameObject.SetActive(true);
				mStatus.SetActive(false);
			}
			else
			{
				mItemFullObj.SetActive(false);
				mItemObj.SetActive(true);
				item = mItemObj.GetControllerObj<KnapsackItemController> ();
				mFullLab.gameObject.SetActive(false);
				mStatus.SetActive(true);
				mItemNumMaxLab.text = string.Format("/{0}",maxNum);
				// Unity cannot start a coroutine on an inactive object, so the label move is
				// skipped when the cell is inactive.
				if (mBehavior.gameObject.active)
				{
					mBehavior.StartCoroutine(SetNumMaxLabPosition());
				}
			}
			item.Refresh(knapsack, false , false);
			item.RefreshSmallAtlas();
			// When the item's offset is zero or less, the count label is forced visible and shows
			// "0".
			if (knapsack.GetOffset() <= 0)
			{
				mItemNumLab.gameObject.SetActive(true);
				mItemNumLab.text = "0";
			}

		}

		/// <summary>
		/// Waits one frame, then places the max label 1 unit after the count label's right edge.
		/// With the count at x 10 and width 24, the max label goes to x 35, on the same y.
		/// </summary>
		private IEnumerator SetNumMaxLabPosition()
		{
			yield return 1;
			if (mItemNumMaxLab.gameObject.active)
			{
				float posXforNumMaxLab = mItemNumLab.gameObject.transform.localPosition.x + mItemNumLab.width + 1;
				float posYforNumMaxLab = mItemNumLab.gameObject.transform.localPosition.y;
				mItemNumMaxLab.gameObject.transform.localPosition = new Vector3(posXforNumMaxLab, posYforNumMaxLab, 0);
			}
		}
	}
}
