/*
 * Opens the recommended-team panel for a given team type. Create loads the panel, stores the type
 * and calls Init, which sets the tip text, picks the config row whose id equals the type and fills
 * three team slots from it. Each slot is named "team_pos_N" and is given the row's
 * "recommendTeamN" field, for N from 1 to 3.
 */
using UnityEngine;
namespace Base
{
	public class RecommendTeamControler {
		private LSharpBehavior mBehavior;
		private const string ITEM_NAME_STRING = "team_pos_{0}";
		private const string TEAM_NAME_STRING = "recommendTeam{0}";
		private const string GUI_PATH = "RecommendTeamPanel";
		private const string RECOMMEND_TEAM_CONFIG_PATH = "GameConfigRecommendTeam";
		private BJLanguageTextPair mTitleName;
		private RecTeamType mType;
		/// <summary>
		/// Starts empty, so when no row matches the type the slots are filled from an empty value.
		/// </summary>
		private JsonValue mData = new JsonValue();
		private UILabel mTipLab;
		public RecommendTeamControler(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mTipLab = mBehavior.GetLabel("recommend_team_tip");
			mTitleName = mBehavior.GetTextPair("recommend_team_title_lab");
			mTitleName.Refresh();
		}
		
		public static RecommendTeamControler Create(RecTeamType type)
		{
			GameObject mGo = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			RecommendTeamControler mRTControler = BaseBehavior.GetControllerObj<RecommendTeamControler>(mGo);
			// mType must be set before Init, since Init chooses the tip text from mType while
			// matching rows by the int it is passed.
			mRTControler.mType = type;
			mRTControler.Init((int)type);
			return mRTControler;	
		}

		public void Init(int type)
		{

			JsonValue json = BJUtility.LoadJsonConfig(RECOMMEND_TEAM_CONFIG_PATH).Get("root");
			BJDebug.LogCG(json.Get(0).Get("recommendTeam1").GetString());
			// World boss gets its own tip; every other type gets the shadow island tip.
			if(mType == RecTeamType.WorldBoss)
			{
				mTipLab.text = LanguageManager.GetInstance().GetText("rec_worldboss_team_tip");
			}
			else
			{
				mTipLab.text = LanguageManager.GetInstance().GetText("rec_shadow_island_team_tip");
			}
			for(int i=0;i<json.GetLength();i++)
			{
				// The first row with a matching id wins and the search stops.
				if(json.Get(i).Get("id").GetInt() == type)
				{
					mData = json.Get(i);
					break;
				}
			}
			RefreshItem();
		}

		private void RefreshItem()
		{
			for(int i=0;i<3;i++)
			{
				GameObject mGo = mBehavior.GetCtrl(string.Format(ITEM_NAME_STRING,i+1));
				RecommendTeamItemController mControler = BaseBehavior.GetControllerObj<RecommendTeamItemController>(mGo);
				// Slot index i + 1 pairs each slot with its own field; i = 0 gives "team_pos_1"
				// and "recommendTeam1".
				mControler.Init(mData.Get(string.Format(TEAM_NAME_STRING,i+1)));
			}
		}
	}
}
