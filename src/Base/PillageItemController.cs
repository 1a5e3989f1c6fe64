/*
 * Drives one row in the pillage target list. Init binds the row's controls, stores the target and
 * its darkness controller, and Refresh fills in level, name, reward coin, icon and a flag chosen
 * by role. Clicking intercept checks the remaining loot count in the manager's ConsortiumInfo,
 * then sends a battle request, and mIsCanClick blocks further clicks until a reply arrives. A
 * successful reply spends one loot count locally, restarts the supply timer and loads the pillage
 * battle scene. A failed reply shows a tip and, for some codes, asks the darkness controller to
 * reload the targets.
 */
using UnityEngine;
using System;
using Base;

namespace Base
{
    public class PillageItemController
    {
        public GameObject iconParent;
        public GameObject interceptBtn;
        public GameObject rewardIconParent;
        public GameObject flagBgObj1;
        public GameObject flagBgObj2;
        public UILabel levelLabel;
        public UILabel nameLabel;
        public UILabel coinNumLabel;
        public UILabel rewardItemNumLabel;
        public UISprite iconMountChildWidget;
        public BJLanguageTextPair interceptLabel;

        private PillageTargetsInfo mInfo;
        private ConsortiumDarknessController mDarknessCon;
        private int mRole;
        private LSharpBehavior mBehavior;
        private int rewardCoin;
        /// <summary>
        /// True when no intercept request is pending; each path that ends a request sets it back to
        /// true.
        /// </summary>
        private bool mIsCanClick = true;

        public PillageItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public void Start()
        {

        }

        /// <summary>
        /// Runs on every Init; onClick is assigned rather than added, so repeated calls do not
        /// stack handlers.
        /// </summary>
        private void InitModel()
        {
            iconParent = mBehavior.GetCtrl("cd_pillage_item_left_icon_parent");
            interceptBtn = mBehavior.GetCtrl("cd_intercept_btn");
            rewardIconParent = mBehavior.GetCtrl("ce_reward_info_item_sprite_parent");
            flagBgObj1 = mBehavior.GetCtrl("cd_pillage_item_left_flag_bg1");
            flagBgObj2 = mBehavior.GetCtrl("cd_pillage_item_left_flag_bg2");
            levelLabel = mBehavior.GetLabel("cd_pillage_item_left_level_label");
            nameLabel = mBehavior.GetLabel("cd_pillage_item_left_name_label");
            coinNumLabel = mBehavior.GetLabel("cd_reward_coin_num_label");
            rewardItemNumLabel = mBehavior.GetLabel("ce_reward_info_item_num");
            iconMountChildWidget = mBehavior.GetSprite("cd_pillage_item_left_icon");
            interceptLabel = mBehavior.GetTextPair("cd_intercept_btn_label");

            UIEventListener.Get(interceptBtn).onClick = OnClickInterceptBtn;
        }

        public void Init(PillageTargetsInfo info, ConsortiumDarknessController darknessCon)
        {
            // Controls must be bound before Refresh, which writes to them.
            InitModel();
            mInfo = info;
            mDarknessCon = darknessCon;
            Refresh();
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        private void Refresh()
        {
            interceptLabel.Refresh();
            mRole = mInfo.GetRole();
            levelLabel.text = mInfo.GetLevel().ToString();
            nameLabel.text = mInfo.GetName();
            // The first reward item's offset is used as the coin reward, so the target's reward
            // must hold at least one item; the value is kept for the battle wrap later.
            rewardCoin = mInfo.GetRewardInfo().GetItems()[0].GetOffset();
            coinNumLabel.text = rewardCoin.ToString();

            KnapsackIconView rewardItemView = iconParent.GetComponent<KnapsackIconView>();
            rewardItemView.Refresh(mInfo.GetIcon());

            // Role 0 shows the second flag background; any other role shows the first.
            if (mRole == 0)
            {
                flagBgObj1.SetActive(false);
                flagBgObj2.SetActive(true);
            }
            else
            {
                flagBgObj1.SetActive(true);
                flagBgObj2.SetActive(false);
            }
        }

        public void OnClickInterceptBtn(GameObject go)
        {
            // Clicks are ignored while a request is pending.
            if (!mIsCanClick)
                return;

            SetIsCanClick(false);
            // With no loot count left, the lock is released at once and only a tip is shown.
            if (GetInfo().TheTheLootCount > 0)
            {
                SendBattleRequest();
            }
            else
            {
                SetIsCanClick(true);
                WeakTipController.Create(LanguageManager.GetInstance().GetText("pillage_count_insufficient"), true);
            }
        }

        public ConsortiumInfo GetInfo()
        {
            return ConsortiumManager.GetInstance().Info;
        }

        public void SendBattleRequest()
        {
            SocketNetCommand tSocket = new SocketNetCommand(NetProtocol.PLUNDER_BATTLE_BEGIN, BattleRequestSucceed, BattleRequestFail);
            tSocket.AddField("role", mRole);
            tSocket.AddField("beGpId", mInfo.GetGpId());
            tSocket.AddField("convoyId", mInfo.GetConvoyId());
            SocketManager.GetInstance().Send(tSocket);
        }

        public void BattleRequestSucceed(JsonValue jsonData)
        {
            SetIsCanClick(true);
            // The local count and supply timer are updated here, so the panel reflects the spend
            // without another info request.
            GetInfo().TheTheLootCount = GetInfo().TheTheLootCount - 1;
            GetInfo().SetInitPillageSupplyTime();
            JsonValue battleParams = jsonData.Get("battleParam");
            int isWin = jsonData.Get("isWin").GetInt();
            // mRole and rewardCoin were captured in Refresh, so they match the row the player
            // clicked.
            PillageBattleSceneHandler.Wrap(battleParams, 0, mRole, isWin, rewardCoin, mInfo);
            string tBattleScene = BattleSceneFactory.GetSceneName(TBBattleType.pillageBattle, battleParams);

            // Leaving the battle returns to the consortium panel through this navigation path.
            JsonValue tNavi = JsonValue.Array();
            tNavi.Add("ConsortiumPanel");
            ReductionManager.GetInstance().SetReductNaviPath(tNavi);

            BattlePlayerScene tScene = new BattlePlayerScene(battleParams, tBattleScene);
            tScene.Init();
            tScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

            HTSceneManager.GetInstance().LoadScene(tScene);
        }

        public void BattleRequestFail(JsonValue jsonData)
        {
            SetIsCanClick(true);
            int tRet = jsonData.Get("sc").GetInt();
            // Each listed server code shows its own tip, and all but the first also reload the
            // target list; any other code only releases the click lock.
            if (tRet == 8410)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("other_player_intercept"), true);
            }
            else if (tRet == 8405)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("not_be_pillaged"), true);
                RefreshPillageInfo();
            }
            else if (tRet == 8409 || tRet == 8407)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("convoy_is_end"), true);
                RefreshPillageInfo();
            }
            else if (tRet == 8412)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("convoy_info_isupdate"), true);
                RefreshPillageInfo();
            }
        }

        private void RefreshPillageInfo()
        {
            mDarknessCon.RefreshPillageItem();
        }

        private void SetIsCanClick(bool isCan)
        {
            mIsCanClick = isCan;
        }
    }
}
