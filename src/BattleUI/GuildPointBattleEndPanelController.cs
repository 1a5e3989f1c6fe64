/*
 * Shows the end-of-battle result for a guild point battle. Craete builds the panel prefab under
 * the UI anchor, gets its controller and calls Init with the win flag. Widgets are cached by
 * InitModel, which also attaches the two buttons, so Init can fill player and enemy names, levels,
 * icons and the reward grid from the battle context's extend data. Exiting hides the camera node,
 * stops the battle, restores the UI context, switches music, ends the panel and sends a point
 * request. Replay hands off to the base battle handler.
 */
using Newtonsoft.Json;
using Base;
using UnityEngine;
using BattleUI;
namespace BattleUI
{
	/// <summary>
	/// 军团段位战战斗结算界面
	/// </summary>
	public class GuildPointBattleEndPanelController
	{
		/// <summary>
		/// Prefab name that Craete passes to AssetBundleLoad.CreateGameObject.
		/// </summary>
		private const string PANEL_NAME = "GuildPointBattleEndPanel";

		// 界面LSharpBehavior
		private LSharpBehavior mBehavior;

		// 胜利图片
		private GameObject mWinBg;

		// 失败图片
		private GameObject mLoseBg;
		
		// 左侧玩家姓名
		private UILabel mPlayerNameLab;
		
		// 左侧玩家等级
		private UILabel mPlayerLevelLab;
		
		// 左侧玩家头像
		private UISprite mPlayerIcon;
		
		// 右侧敌人姓名
		private UILabel mEnemyNameLab;
		
		// 右侧敌人等级
		private UILabel mEnemyLevelLab;
		
		// 右侧敌人头像
		private UISprite mEnemyIcon;
		
		// 敌人等级背景
		private GameObject mEnemyLevelBg;

		// 回放按钮
		private GameObject mPlayBackBtn;

		// 返回按钮
		private GameObject mExitBtn;

		// 奖励offset显示
		private GameObject mRewardObj;

		// 奖励道具GameObject 
		private UIGrid mRewardParent;

		// 奖励道具实例用于克隆
		private GameObject mRewardItem;


		/// <summary>
		/// InitModel runs here because Init reads every widget field it caches.
		/// </summary>
		public GuildPointBattleEndPanelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		
		/// <summary>
		/// Init runs after the panel is placed under the UI anchor, so it sets widget state on the
		/// attached instance.
		/// </summary>
		public static GuildPointBattleEndPanelController Craete(GuildPointBattleSceneHandler handler, bool iswin)
		{
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
			GuildPointBattleEndPanelController controller = BaseBehavior.GetControllerObj<GuildPointBattleEndPanelController>(go);
			controller.Init(iswin);
			return controller;
		}

		/// <summary>
		/// model初始化
		/// </summary>
		private void InitModel()
		{
			mWinBg = mBehavior.GetCtrl("pvp_battle_win_bg");
			mLoseBg = mBehavior.GetCtrl("pvp_battle_lose_bg");
			mPlayerNameLab = mBehavior.GetLabel("left_name_label");
			mPlayerLevelLab = mBehavior.GetLabel("left_level_label");
			mPlayerIcon = mBehavior.GetSprite("left_head_icon");
			mEnemyNameLab = mBehavior.GetLabel("right_name_label");
			mEnemyLevelLab = mBehavior.GetLabel("right_level_label");
			mEnemyIcon = mBehavior.GetSprite("right_head_icon");
			mEnemyLevelBg = mBehavior.GetCtrl("right_level_bg");
			mRewardObj = mBehavior.GetCtrl("pvp_win_reward_obj");
			mRewardParent = mBehavior.GetGrid("reward_parent");
			mRewardItem = mBehavior.GetCtrl("reward_item");
			mPlayBackBtn = mBehavior.GetCtrl("pvp_battle_ui_replay_btn");
			mExitBtn = mBehavior.GetCtrl("pvp_back_to_arena_btn");
			
			// Assigning onClick replaces any earlier handler on the listener instead of adding
			// another one.
			UIEventListener.Get(mExitBtn).onClick = OnExit;
			UIEventListener.Get(mPlayBackBtn).onClick = OnPlayBack;
		}		
		
		private void Init(bool iswin)
		{
			// Exactly one of the win and lose backgrounds is left active.
			if (iswin)
			{
				mWinBg.SetActive(true);
				mLoseBg.SetActive(false);
			}
			else
			{
				mLoseBg.SetActive(true);
				mWinBg.SetActive(false);
			}
			
			// 获取战斗外的扩展数据
			JsonValue externData = TBBattleContext.GetInstance().GetBattleExtendData ();

			// Each value is read from the playerInfo or enemyInfo object of the extend data and
			// shown through ToString, so a level appears as its JSON text.
			mPlayerNameLab.text = externData.Get("playerInfo").Get("name").ToString();
			mPlayerLevelLab.text = externData.Get("playerInfo").Get("level").ToString();
			mPlayerIcon.spriteName = externData.Get("playerInfo").Get("icon").ToString();
			
			mEnemyNameLab.text = externData.Get("enemyInfo").Get("name").ToString();
			// The enemy name is treated as a language key and swapped for its localized text. The
			// player's name is shown as it is.
			mEnemyNameLab.text = LanguageManager.GetInstance().GetText(mEnemyNameLab.text);
			mEnemyIcon.spriteName = externData.Get("enemyInfo").Get("icon").ToString();
			mEnemyLevelLab.text = externData.Get("enemyInfo").Get("level").ToString();

			// 刷新奖励信息
			JsonValue json = externData.Get("rewardInfo");
			// When rewardInfo is missing, the whole reward area is hidden and the method returns
			// early. The template item is left as it is and the grid is not repositioned.
			if (json == null || json.IsNull())
			{
				mRewardObj.SetActive(false);
				return ;
			}
			
			// Each entry supplies a type and a num. For example, two entries give two items cloned
			// under the grid, each switched to the small atlas.
			for(int i = 0; i < json.GetLength(); i++)
			{
				KnapsackItem knapItem = KnapsackItem.Create(json.Get(i).Get("type").GetInt(), json.Get(i).Get("num").GetInt(), 0);
				GameObject go = Base.KnapsackItemController.Create(mRewardItem, mRewardParent.gameObject, knapItem, false, false);
				Base.KnapsackItemController ctrl = BaseBehavior.GetControllerObj<Base.KnapsackItemController>(go);
				ctrl.RefreshSmallAtlas();
			}
			// The template is hidden after the loop, so its clones stay visible and only the
			// template drops out. Reposition then lays out the grid.
			mRewardItem.SetActive(false);
			mRewardParent.Reposition();
		}

		private void OnPlayBack(GameObject go)
		{
			BaseBattleSceneHandler.OnReplay();
		}

		private void OnExit(GameObject go)
		{
			// The camera node is hidden only when both the manager and its node exist.
			if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
			{
				CameraManager.GetInstance().cameraNode.SetActive(false);
			}
			TBViewBattleData.GetInstance().StopBattle();
			// 回退UI状态
			HTSceneManager.GetInstance().RecoveryUIContext();
			AudioManager.GetInstance().ChangeToMainScenceMusic();
			// The panel ends after the battle stops and the UI context is restored. The point
			// request with true goes out last.
			mBehavior.GetComponent<UIComponent>().End();
			Base.GuildManager.GetInstance().SendPointRequence(true);
		}
	}

}
