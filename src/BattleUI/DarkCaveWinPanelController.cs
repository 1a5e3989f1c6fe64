/*
 * Shows the victory panel for dark cave battles, on top of the shared win-end controller. Create
 * loads the panel, parents it under the UI anchor and runs the base Init. RefreshInfo then turns
 * item types 1001, 1002 and 1008 into the coin display. Every other item and every hero equipment
 * piece becomes a cloned entry in the reward grid. RefreshInfo also shows a tip when there is any
 * reward and refreshes member info. OnConfirm waits for the base animation flag, then leaves for
 * the DarkCavePanel page with main-scene music.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace BattleUI
{
public class DarkCaveWinPanelController : BaseBattleWinEndController
{
    protected const string DARK_CAVE_BATTLE_WIN_PATH = "dark_cave_win_panel";

    protected GameObject preItem;
    private UIGrid mRewardGird;

    private UILabel darkCaveInfoLabel;
    protected List<BallteRewardItemController> items = new List<BallteRewardItemController>();

    public DarkCaveWinPanelController(LSharpBehavior behavior)
        : base(behavior)
    {
        // The template entry is hidden at once and is only ever cloned by
        // BallteRewardItemController.Create.
        preItem = mBehaviour.GetCtrl("dark_cave_battle_reward_item");
        preItem.SetActive(false);
        mRewardGird = mBehaviour.GetGrid("battle_rewards");
        darkCaveInfoLabel = mBehaviour.GetLabel("dark_cave_battle_reward_tip");
        // The tip stays hidden unless RefreshIcons finds at least one reward.
        darkCaveInfoLabel.gameObject.SetActive(false);
        
    }

    public static DarkCaveWinPanelController Create()
    {
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(DARK_CAVE_BATTLE_WIN_PATH);
        NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
        DarkCaveWinPanelController controller = panelObj.GetControllerObj<DarkCaveWinPanelController>();
        controller.InitPanel(panelObj);
        return controller;
    }

    protected void InitPanel(GameObject obj)
    {
 
        Init(obj);

    }

    public void RefreshInfo(JsonValue json)
    {
        RewardInfo rewardInfo = new RewardInfo(json);
                
        if (rewardInfo != null)
        {
            HeroRewardInfo(rewardInfo.GetItems());
        }
        RefreshIcons(rewardInfo);

        RefreshBattleMemberInfo(json);
        
    }

    public override void OnConfirm(GameObject o)
    {
        Debug.Log("win panel OnConfirm-----------------");
        // Clicks are ignored until the base controller marks its animation finished.
        if (!isAniFinish)
        {
            return;
        }
        CameraManager.GetInstance().cameraNode.SetActive(false);
        // Destroy in Unity takes effect at the end of the frame, so the delegates and navigation
        // below still run.
        GameObject.Destroy(mBehaviour.gameObject);

        if (mConfirmDele != null)
            mConfirmDele();
        // The page path is a JSON array holding one panel name. All UI is closed before the page
        // opens.
        JsonValue json = JsonValue.Array();
        json.Add("DarkCavePanel");
        UIManager.GetInstance().CloseAllUI(false, true);
        NavigationManager.Instance.OpenPage(json);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
        EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
    }
    protected void HeroRewardInfo(List<KnapsackItem> items)
    {
        foreach (KnapsackItem iner in items)
        {
            int itemType = iner.GetItemType();
            // Each currency item overwrites the coin icon and calls RefreshCoin with its amount,
            // so with several currency items the icon ends up showing the last one.
            if (itemType == 1001 || itemType == 1002 || itemType == 1008)
            {
                coinIcon.spriteName = iner.GetItemType().ToString();
                RefreshCoin(iner.GetOffset());
            }
        }
    }
    protected void RefreshIcons(RewardInfo rewardInfo)
    {
        for (int i = 0; i < rewardInfo.GetItems().Count; i++)
        {
            KnapsackItem info = rewardInfo.GetItems()[i];
            if (info.GetItemType() != 1001 && info.GetItemType() != 1002 && info.GetItemType() != 1008)
            {
                // Items are created with their type as id, their offset as count and false as the
                // last flag. Equipment below uses the equipment id, a count of 0 and true.
                BallteRewardItemController controller =
                    BallteRewardItemController.Create(preItem, mRewardGird.gameObject, info.GetItemType(), info.GetOffset(), false);
            }

        }
        for (int i = 0; i < rewardInfo.GetHeroEquipmentItems().Count; i++)
        {
            HeroEquipmentInfo equipInfo = rewardInfo.GetHeroEquipmentItems()[i];
            BallteRewardItemController controller =
                BallteRewardItemController.Create(preItem, mRewardGird.gameObject, equipInfo.GetEquipmentId(), 0, true);
        }
        // The grid is repositioned once, after every entry has been added.
        mRewardGird.repositionNow = true;
        // The count includes currency items. For example, a reward of only one 1001 item adds no
        // grid entry but still gives 1 > 0, so the tip is shown.
        if (rewardInfo.GetItems().Count + rewardInfo.GetHeroEquipmentItems().Count > 0)
        {
            darkCaveInfoLabel.text = LanguageManager.GetInstance().GetText("dark_cave_add_reward_to_total_info");
            darkCaveInfoLabel.gameObject.SetActive(true);
        }
    }
    private void OnEquipItemClick(GameObject go)
    {
       // The clicked object's name is passed on as the equipment key.
       HeroStoryEquipInfoController.Create(go.name);
    }
}
}
