/*
 * Handles a hero story dungeon battle. The constructor snapshots the story id, story index and
 * menu id from the extend data and hooks the four battle callbacks. Finish and pause-quit both
 * send ON_CHALLENGE_BATTLA_END with the same story payload. Pause-quit sets isQuit first, waits
 * for the reply, and then goes back to HeroStoryPanel. Win updates the currency, hero story count
 * and cleared stories before showing a panel, and loss only shows a panel; both return to the
 * story panel on confirm.
 */
using UnityEngine;

public class HeroDungeonBattleSceneHandler {

    protected int mStoryId;
    protected int mStoryIndex;
    protected int mMenuId;

    protected LSharpBehavior mBehavior;
    /// <summary>
    /// Read by WrapStoryJson. It only turns true through OnPauseQuit, so a normal finish reports it
    /// as false.
    /// </summary>
    protected bool isQuit;
    public HeroDungeonBattleSceneHandler(LSharpBehavior behavior) {
        mBehavior = behavior;
        mStoryId = Base.BattleExtendDataHelper.GetStoryId();
        mStoryIndex = Base.BattleExtendDataHelper.GetHeroStoryIndex();
        mMenuId = Base.BattleExtendDataHelper.GetHeroStoryMenuId();

        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(HandlerLoss);
    }

    /// <summary>
    /// Returns the extend data object with storyIndex and menuId added, which the constructor later
    /// reads back through BattleExtendDataHelper.
    /// </summary>
    public static JsonValue Wrap(JsonValue battleParam, int storyIndex, int menuId) {
        BaseBattleSceneHandler.Wrap(battleParam);
        JsonValue json = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        json.Add("storyIndex", storyIndex);
        json.Add("menuId", menuId);
        return json;
    }

    protected void OnBattleFinish() {
        BattleHandleManager.GetInstance().SendFinishNetCommand(NetProtocol.ON_CHALLENGE_BATTLA_END, WrapStoryJson());
    }

    protected void OnPauseQuit() {
        // Must be set before WrapStoryJson, because that method reads the flag into battleResult.
        isQuit = true;
        JsonValue param = WrapStoryJson();
        // The return to the story panel waits for the server reply via OnQuitGameSuccess.
        var socketNetCommand = new SocketNetCommand(NetProtocol.ON_CHALLENGE_BATTLA_END, OnQuitGameSuccess);
        socketNetCommand.SetField(param);
        SocketManager.GetInstance().Send(socketNetCommand);
    }
    private void OnQuitGameSuccess(JsonValue json) {
        GoToHeroStoryPanel();
    }

    private void GoToHeroStoryPanel() {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene currScene = HTSceneManager.GetInstance().GetCurrentScene();
        OpenHeroStoryPanel();
    }
    private JsonValue WrapStoryJson() {
        JsonValue param = JsonValue.Object();
        param.Add("storyId", mStoryId);
        param.Add("storyIndex", mStoryIndex);
        param.Add("id", mMenuId);
        //{"storyId":1,"storyIndex":1,"id":2001,"battleResult":{"isWin":0,"isQuit":0}}
        JsonValue battleResult = JsonValue.Object();
        // Passes false and the current isQuit value.
        BaseBattleSceneHandler.WrapBattleResult(battleResult, false, isQuit);
        param.Add("battleResult", battleResult);
        return param;
    }

    private void OpenHeroStoryPanel() {
        JsonValue gotScene = JsonValue.Array();
        // The page target comes from HeroStoryManager's current choice, not from the ids stored in
        // this handler.
        int heroStoryNum = Base.HeroStoryManager.GetInstance().curChooseIndex;
        int newHeroStory = Base.HeroStoryManager.GetInstance().curChoseMenuId;
        // For menu id 2001 and index 1, the path becomes "HeroStoryPanel/guideObj(2001,1)".
        gotScene.Add("HeroStoryPanel/guideObj(" + newHeroStory + "," + heroStoryNum + ")");
        UIManager.GetInstance().CloseAllUI();
        NavigationManager.Instance.OpenPage(gotScene);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
    }
    protected void HandlerWin(JsonValue json) {
        // Currency from the win reply is processed before the story counters change and the win
        // panel opens.
        RewardManager.GetInstance().ProcessCurrency(json, false);
        //热血英雄伤害次数减一
        Base.HeroStoryManager.GetInstance().DecHeroStoryCount(mMenuId);
        Base.HeroStoryManager.GetInstance().AddClearStory(mMenuId, mStoryIndex);
        BattleUI.HeroStoryWinPanelController ctrl = BattleUI.HeroStoryWinPanelController.Create();
        ctrl.RefreshInfo(json);
        ctrl.AddConfirmDele(GoToHeroStoryPanel);
    }

    protected void HandlerLoss(JsonValue json) {
        BattleUI.DungeonBattleLoseEndController ctrl = BattleUI.DungeonBattleLoseEndController.Create();
        ctrl.AddConfirmDele(GoToHeroStoryPanel);
    }
}
