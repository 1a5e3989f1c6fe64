/*
 * Fills one recommended-team slot with a translated team name and one icon per member. The
 * constructor hides the template icon; Init parses the slot's data and RefreshItem clones the
 * template once for each member id into the grid.
 */
using UnityEngine;
namespace Base
{
	public class RecommendTeamItemController {
		private UILabel mTeameName;
		private LSharpBehavior mBehavior;
		private GameObject mGrid;
		private GameObject mPreItem;
		public RecommendTeamItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mTeameName = mBehavior.GetLabel("team_description_lab");
			mGrid = mBehavior.GetCtrl("recommend_team_grid");
			mPreItem = mBehavior.GetCtrl("RecommendItem");
			// The template stays inactive so only its clones show in the grid.
			mPreItem.SetActive(false);
		}

		public void Init(JsonValue data)
		{
			// The field is turned to text and parsed again so that "name" and "team" can be read
			// from the result.
			JsonValue mJsonValue = JsonUtility.ToObjectFromJS(data.ToString());
			// "name" holds a language key, not the display text.
			mTeameName.text = LanguageManager.GetInstance().GetText(mJsonValue.Get("name").GetString());
			JsonValue teamJson = mJsonValue.Get("team");
			RefreshItem(teamJson);
		}

		private void RefreshItem(JsonValue json)
		{
			for(int i =0; i<json.GetLength();i++)
			{
				GameObject mGo = GameObject.Instantiate(mPreItem);
				mGo.SetActive(true);
				KnapsackIconView mView = mGo.GetComponent<KnapsackIconView>();
				// Each entry of "team" is an item id shown with a count of 1.
				mView.Refresh(json.Get(i).GetInt(),1,false);
				NGUIUtility.SetParent(mGo,mGrid);
			}
			// The grid is laid out once, after every icon has been added.
			mGrid.GetComponent<UIGrid>().Reposition();
		}
	}
}
