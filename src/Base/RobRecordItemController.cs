/*
 * Draws one row of the robbing record from a log JSON entry. Init checks whether the player was
 * the attacker and fills the level, name and combat value of the other side. It then sets the
 * attack or defend icon, the win or lose icon from the player's point of view, the reward items
 * and the time since the record was made.
 */
using System;
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class RobRecordItemController
	{
		private LSharpBehavior mBehaviour;
		private UIComponent mRoot;
		private UISprite mResultIcon;
		private UISprite mTypeIcon;
		private UILabel mLv;
		private UILabel mName;
		private UILabel mBattleTitle;
		private UILabel mCombatValue;
		private UILabel mRewardTitle;
		private UILabel mRewardNone;
		private UILabel mTime;

		private GameObject mRewardHaveObj;
		private GameObject mRewardNoneObj;
		private GameObject mRewardParent;
		private GameObject mRewardItem;

		private JsonValue mLogJson;

		public RobRecordItemController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			mRoot = mBehaviour.GetComponent<UIComponent>();

			mResultIcon = mBehaviour.GetSprite("message_item_result_sprite");
			mTypeIcon = mBehaviour.GetSprite("message_item_type_sprite");
			mLv = mBehaviour.GetLabel("message_item_lv_label");
			mName = mBehaviour.GetLabel("message_item_name_label");
			mBattleTitle = mBehaviour.GetLabel("message_item_battle_title_label");
			mBattleTitle.text =  LanguageManager.GetInstance().GetText("message_item_battle_title_label");
			mCombatValue = mBehaviour.GetLabel("message_item_battle_num_label");
			mRewardTitle = mBehaviour.GetLabel("message_item_reward_label");
			mRewardNone = mBehaviour.GetLabel("message_item_reward_none_label");
			mTime = mBehaviour.GetLabel("message_item_time_label");

			mRewardHaveObj = mBehaviour.GetCtrl("message_item_reward_scroll");
			mRewardNoneObj = mBehaviour.GetCtrl("message_item_reward_none_label");
			mRewardParent = mBehaviour.GetCtrl("message_item_knap_parent");
			mRewardItem = mBehaviour.GetCtrl("message_item_knap");
		}

		/// <summary>
		/// The clone is parented and activated before Init, so its reward children are created
		/// under a live object.
		/// </summary>
		public static RobRecordItemController Create(GameObject parent, GameObject item, JsonValue logJson)
		{
			GameObject robObj = UnityEngine.Object.Instantiate(item);
			
			RobRecordItemController objCtrl = BaseBehavior.GetControllerObj<RobRecordItemController>(robObj);

            NGUIUtility.SetParent(robObj, parent);
            robObj.SetActive(true);
			
			objCtrl.Init(logJson);
			
			return objCtrl;
		}

		private void Init(JsonValue logJson)
		{
			mLogJson = logJson;
			// battleGpId is the attacker, so when it is you the row describes the target, and
			// otherwise it describes the attacker.
			bool atkIsMe = mLogJson.Get("battleGpId").GetString() == PlayerInfo.GetInstance().GetGpId();

			if (atkIsMe)
			{
				int targetLevel = mLogJson.Get("targetLevel").GetInt();
				string targetName = mLogJson.Get("targetName").GetString();
				long targetCombat = mLogJson.Get("targetCombat").GetLong();
				
				SetInfo(targetLevel, targetName, targetCombat);
			}
			else
			{
				int battleLevel = mLogJson.Get("battleLevel").GetInt();
				string battleName = mLogJson.Get("battleName").GetString();
				long battleCombat = mLogJson.Get("battleCombat").GetLong();
				SetInfo(battleLevel, battleName, battleCombat);
			}

			SetMod(atkIsMe);

			// isWin is read as an integer, and any nonzero value counts as true.
			SetIsWin(Convert.ToBoolean(logJson.Get("isWin").GetInt()), atkIsMe);
				
			InitKnaps(mLogJson.Get("rewardInfo"));

			SetTime(mLogJson.Get("createdAt").GetLong());
		}

		/// <summary>
		/// Shows the elapsed time, the current time minus createdAt, as formatted by
		/// Timer.GetFormatMinus.
		/// </summary>
		private void SetTime(long createAt)
		{
			mTime.text = Timer.GetFormatMinus(GameManager.GetInstance().GetCurrentTime() - createAt);
		}


		private void SetInfo(int lv, string name, long combat)
		{
			mLv.text = string.Format(LanguageManager.GetInstance().GetText("guild_level_val_lab"), lv);
			mName.text = name;
			mCombatValue.text = combat + string.Empty;
		}

		private void SetMod(bool atkIsMe)
		{
			if (atkIsMe)
			{
				mTypeIcon.spriteName = "attack_icon";
				mRewardTitle.text = LanguageManager.GetInstance().GetText("rob_get_reward");
			}
			else
			{
				mTypeIcon.spriteName = "defend_icon";
				mRewardTitle.text = LanguageManager.GetInstance().GetText("rob_lose_reward");
			}
		}

		/// <summary>
		/// The result icon shows a win when isWin matches atkIsMe. An attacker's win is therefore a
		/// loss for a defender, and an attacker's loss shows as a win for the defender.
		/// </summary>
		private void SetIsWin(bool isWin, bool atkIsMe)
		{
			
			if (isWin && atkIsMe)
			{
				mResultIcon.spriteName = "icon_win_record";
			}
			else if (!isWin && atkIsMe)
			{
				mResultIcon.spriteName = "icon_lose_record";
			}
			else if (isWin && !atkIsMe)
			{
				mResultIcon.spriteName = "icon_lose_record";
			}
			else if (!isWin && !atkIsMe)
			{
				mResultIcon.spriteName = "icon_win_record";
			}
		}

		/// <summary>
		/// A JSON-null or empty reward list shows the localized "none" label and hides the scroll.
		/// </summary>
		public void InitKnaps(JsonValue rewardJson)
		{
			if (rewardJson.IsNull() || rewardJson.GetLength() == 0)
			{
				mRewardNone.text = LanguageManager.GetInstance().GetText("rob_none");
				mRewardNoneObj.SetActive(true);
				mRewardHaveObj.SetActive(false);
				return;
			}
			else
			{
				mRewardNoneObj.SetActive(false);
				mRewardHaveObj.SetActive(true);
			}
			RewardInfo rewardInfo = RewardInfo.CreateRewardInfo(rewardJson);
			
			for (int j = 0; j < rewardInfo.GetItems().Count; j++)
			{
				KnapsackItem item = rewardInfo.GetItems()[j];
				GameObject knapsack = KnapsackItemController.Create(mRewardItem, mRewardParent, item, false, false);

				// Each reward icon is switched to its small atlas through the behaviour's method
				// call.
				knapsack.GetComponent<LSharpBehavior>().CallMethod("RefreshSmallAtlas", true);
			}
			// The grid is enabled after every item has been added, so it lays them out together.
			mRewardParent.GetComponent<UIGrid>().enabled = true;
		}




		private void OnExit(GameObject go)
		{
			mRoot.End();
		}
	}
}
