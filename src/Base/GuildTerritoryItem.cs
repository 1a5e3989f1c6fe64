/*
 * Controls one territory entry: the chapter title from the land occupy config, a member row per
 * lord and a reward icon per configured reward item. Create instantiates the template, parents it,
 * gets the controller and calls Init. Init looks up the config and starts two coroutines on the
 * behavior. Each coroutine activates its template, clones one item per step, yields, then hides
 * the template and repositions its grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Base{
	public class GuildTerritoryItem  {
		private LSharpBehavior mBehavior;
		private GameObject preObj;
		private UIGrid grid;
		private UILabel chapterNameLabel;
		private GameObject rewardObj;
		private UIGrid rewardGrid;
		private GuildTerritoryInfo territoryInfo_;
		private GuildLandOccupyConfig landOccupyConfig_;
		private bool canOccupy_;

		public GuildTerritoryItem(LSharpBehavior behavior)
		{
			Debug.Log("GuildTerritoryItem    --------mBehavior");
			mBehavior = behavior;
			preObj = mBehavior.GetCtrl ("member_item");
			grid = mBehavior.GetGrid ("memer_grid");
			chapterNameLabel = mBehavior.GetLabel ("item_title_lab");
			rewardObj = mBehavior.GetCtrl ("reward_item");
			rewardGrid = mBehavior.GetGrid ("reward_grid_obj");
		}

		public static GuildTerritoryItem Create(GameObject preObj,GameObject parent,GuildTerritoryInfo territoryInfo, bool canOccupy)
		{
			// Unity's Instantiate copies the template's active state, which is why the caller
			// activates it around the creation loop.
			GameObject obj = GameObject.Instantiate (preObj);
			NGUIUtility.SetParent (obj, parent);
			GuildTerritoryItem c = BaseBehavior.GetControllerObj<GuildTerritoryItem> (obj);
			c.Init (territoryInfo,canOccupy);
			return c;
		}
		private void Init(GuildTerritoryInfo territoryInfo, bool canOccupy)
		{
			Debug.Log("GuildTerritoryItem    --------init");
			territoryInfo_ = territoryInfo;
			// The title and the rewards below both come from the config found by this chapter id.
			landOccupyConfig_ = GuildManager.GetInstance().GetGuildLandOccupyConfig (territoryInfo_.GetChapterId ());
			canOccupy_ = canOccupy;
			chapterNameLabel.text = string.Format (LanguageManager.GetInstance ().GetText (landOccupyConfig_.GetTitle ()));
			mBehavior.StartCoroutine (CreateMembers());
			mBehavior.StartCoroutine (CreateReward());
		}

		private IEnumerator CreateMembers()
		{
			List<GuildLordInfo> lordMembers = territoryInfo_.GetMembers ();
			NGUITools.SetActive (preObj.gameObject, true);
			int index = 0;
			foreach (GuildLordInfo info in lordMembers) {
				bool isLead = false;
				// Only the first member in the server's order is marked as the lead.
				if(index == 0)
				{
					isLead = true;
				}

				GuildTerritoryMemberItem item = GuildTerritoryMemberItem.Create (preObj, grid.gameObject,info,isLead);
				index++;

				// Yielding after each row spreads the creation over several frames. The grid is
				// repositioned only once all rows exist.
				yield return 1;
			}
			NGUITools.SetActive (preObj.gameObject, false);
			grid.Reposition ();
		}

		private IEnumerator CreateReward()
		{

			// With an empty reward list, the template is switched on and straight off again, and
			// the grid is repositioned empty.
			NGUITools.SetActive (rewardObj.gameObject, true);

			foreach (KnapsackItem item in landOccupyConfig_.GetRewardInfo().GetItems()) {
				KnapsackItemController.Create(rewardObj, rewardGrid.gameObject, item, false, false);

				yield return 1;
			}
			NGUITools.SetActive (rewardObj.gameObject, false);
			rewardGrid.Reposition ();
		}
	}

}
