/*
 * Handles the end of a story dungeon battle. The constructor reads the story id and registers
 * finish, pause-quit, win and fail callbacks with BattleHandleManager. Each end path reports to
 * the server with a protocol chosen by StoryUIManager.GetIsSmallOrBig: mode 1 or mode 3, and any
 * other mode sends nothing. A win updates chapter stars and unlocks, then builds the win panel and
 * decides whether it offers a Next button. Next runs OnWinNext, which checks main-task, entry and
 * pp limits before OnBattle requests the battle and BattleSuccess loads its scene, with nextId and
 * isCanClick carrying state between those calls.
 */
using UnityEngine;
using BattleUI;
using Base;
using System.Collections.Generic;

public class DungeonBattleSceneHandler
{
    /// <summary>
    /// Story ids after which the win panel never offers Next for a follow-up story in the same
    /// hundred block; checked only in HandlerWin.
    /// </summary>
    private List<int> Ids;
    protected int mStoryId;
    /// <summary>
    /// A win on exactly this story id also broadcasts story_map_info_refresh_ok.
    /// </summary>
    protected int mDiffStoryId = 207;

    /// <summary>
    /// Indexed by ShowTip. Entry 0 is used when there is no next story and no trusteeship. Entry 1
    /// is used when a next story exists but CanGotoStory refuses it, and it is a format string that
    /// takes a level.
    /// </summary>
    protected string[] mTipKey = { "mainTask_finally", "guild_function_condition" };

    /// <summary>
    /// Set only by OnPauseQuit, before WrapStoryJson runs, so the wrapped battle result carries the
    /// quit flag.
    /// </summary>
    protected bool isQuit_;

    private LSharpBehavior mBeh;

    public DungeonBattleSceneHandler(LSharpBehavior behavior)
    {
        Ids = new List<int>()
        {
            101, 102, 103,104,151,
        };
        // Read once here, and every request and callback below uses it, so the extend data must
        // already hold storyId when the handler is built.
        mStoryId = TBBattleContext.GetInstance().GetBattleExtendData().Get("storyId").GetInt();
        BattleHandleManager.GetInstance().AddFinishDele(this.OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(this.OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(this.HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(this.HandlerLoss);
    }

    public int GetStoryId()
    {
        return mStoryId;
    }

    protected void OnPauseQuit()
    {
        isQuit_ = true;
        // Mode 1 ends with ON_END_SMALL_BATTLE and mode 3 with ON_END_BATTLE. For any other mode
        // no request goes out and OnQuitGameSuccess never runs.
        if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
        {
            JsonValue json = WrapStoryJson();
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_END_SMALL_BATTLE,
                                                OnQuitGameSuccess);
            command.SetField(json);
            SocketManager.GetInstance().Send(command);
        }
        else if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 3)
        {
            JsonValue json = WrapStoryJson();
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_END_BATTLE,
                                                OnQuitGameSuccess);
            command.SetField(json);
            SocketManager.GetInstance().Send(command);
        }    
    }

    private void OnQuitGameSuccess(JsonValue json)
    {
        // Runs on the server reply to a quit: records the end stat with the reply, then returns to
        // the story screen for mStoryId.
        StatManager.GetInstance().OnStat(StatType.EndStoryBattle, json);
        BattleUtility.HandleStoryBack(mStoryId);
    }

    private JsonValue WrapStoryJson()
    {
        // Builds the payload {storyId, battleResult}. WrapBattleResult reads isQuit_ at call time,
        // so the quit flag must be set before this is called.
        JsonValue json = JsonValue.Object();
        json.Add("storyId", mStoryId);

        JsonValue battleResult = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleResult, false, isQuit_);
        json.Add("battleResult", battleResult);
        return json;
    }

    protected void OnBattleFinish()
    {
        // Same mode split as OnPauseQuit, but the request goes through
        // BattleHandleManager.SendFinishNetCommand, so no reply callback is attached in this
        // class.
        if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
            BattleHandleManager.GetInstance().SendFinishNetCommand(NetProtocol.ON_END_SMALL_BATTLE, WrapStoryJson());
        else if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 3)
            BattleHandleManager.GetInstance().SendFinishNetCommand(NetProtocol.ON_END_BATTLE, WrapStoryJson());
    }

    protected void HandlerWin(JsonValue json)
    {
        if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
        {
            bool isNewChap = false;
            bool isNextChap = false;
            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            // Chapter number taken from the story id: if GetStoryInterval returned 100, story 305
            // would give 3.
            int interval = mStoryId / GlobalConfig.GetInstance().GetStoryInterval();
            StoryUIConfig curConfig = StoryUIManager.GetInstance().GetConfig(interval, mStoryId);
            // Stars are counted before the unlock logic below, using the current story's config.
            RefreshChapterStar(curConfig, json);

            // cur2Chap starts as this chapter and becomes the next story's chapter when there is
            // one. A larger value means this win crosses into a new chapter; for example 310
            // followed by 401 gives 4 > 3.
            int cur2Chap = interval;
            int lastId = StoryUIManager.GetInstance().GetLastUnlockStoryId(curConfig.GetStoryType());
            // True when this story lies past the last unlocked id of its type. It is passed to the
            // panel together with isNewChap.
            bool isNextNextChap = mStoryId > lastId;
            if (StoryUIManager.GetInstance().GetNextStory(mStoryId) != null)
            {
                cur2Chap = StoryUIManager.GetInstance().GetNextStory(mStoryId).GetChapterId();
            }
            if (cur2Chap > interval)
            {
                // Difficulty stories never enter the unlock list. The IsUnlockStory check keeps an
                // id from being added twice, and only a first add flags isNewChap.
                if (!StoryUIManager.GetInstance().IsUnlockStory(mStoryId) && curConfig.GetStoryType() != (int)StoryType.difficultyStory)
                {
                    StoryUIManager.GetInstance().AddUnlockStoryId(mStoryId);
                    isNewChap = true;
                }
                isNextChap = true;
            }
            if (mDiffStoryId == mStoryId)
            {
                EventNotificationCenter.GetInstance().Broadcast("story_map_info_refresh_ok");
            }
            // Sends the server reply to listeners before the win panel is built.
            EventNotificationCenter.GetInstance().Broadcast("end_battle_sunccess", json);
            BattleUI.DungeonBattleWinEndController ctrl = BattleUI.DungeonBattleWinEndController.Create();
            ctrl.SetIsUnlockNow(isNextNextChap, isNewChap);
            ctrl.AddConfirmDele(this.OnWinConfrim);


            // Next button rule: a next story in the same hundred block is offered unless this
            // story is in Ids or the hero level is exactly 7 (305 then 306 both give 3). A next
            // story in another block, or no next story, is offered only under trusteeship.
            StoryUIConfig nextConfig = StoryUIManager.GetInstance().GetNextStory(mStoryId);
            if (nextConfig != null)
            {
                int nextId = nextConfig.GetStoryId();
                int oldChapId = mStoryId / 100;
                if (nextId / 100 == oldChapId)
                {
                    if (Ids.IndexOf(mStoryId) < 0 && HeroManager.GetInstance().GetLevel() != 7)
                    {
                        ctrl.AddNextDele(this.OnWinNext);
                    }
                }
                else
                {
                    if (BattlePanelController.isTrusteeship)
                    {
                        ctrl.AddNextDele(this.OnWinNext);
                    }
                }
            }
            else
            {
                if (BattlePanelController.isTrusteeship)
                {
                    ctrl.AddNextDele(this.OnWinNext);
                }
            }
            // RefreshInfo is called after the confirm and next callbacks are attached.
            ctrl.RefreshInfo(json, curConfig);
            
        }
        else if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 3)
        {
            RewardManager.GetInstance().ProcessCurrency(json, false, false);
            // Mode 3 marks the open small story as unlocked. It skips the star update and the Next
            // button, and passes a null config to the panel.
            StoryUIManager.GetInstance().SetUnLockSmallStoryId(StoryUIManager.GetInstance().GetOpenSmallStoryId());
            BattleUI.DungeonBattleWinEndController ctrl = BattleUI.DungeonBattleWinEndController.Create();
            ctrl.AddConfirmDele(this.OnWinConfrim);
            
            ctrl.RefreshInfo(json,null);
        }
        // Runs after either branch, and also when the mode matches neither and no panel is built.
        StoryUIManager.GetInstance().SetCanPlayData();
    }

    //刷新当前章节的星数
    protected void RefreshChapterStar(StoryUIConfig storyConfig, JsonValue json)
    {
        // Type also picks the star box that is rechecked at the end: 1 calls CheckStarBox, 2 calls
        // CheckDifficultyStarBox, and any other type calls neither.
        int type = storyConfig.GetStoryType();
        int curChapId = storyConfig.GetChapterId();
        StoryUIInfo storyInfo = StoryUIManager.GetInstance().GetStoryInfo(curChapId, mStoryId, type);
        StoryStarsInfo storyStarsInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(curChapId, type);
        // Adds only newly earned stars to the chapter total. With no storyInfo, all of stn counts;
        // otherwise only the gain counts, so stored 2 and new 3 adds 1, and new 1 adds nothing.
        int getStoryStarNum = json.Get("unlockStory").Get("stn").GetInt();
        if (storyInfo == null)
        {
            storyStarsInfo.AddStarCount(getStoryStarNum);
        }
        else
        {
            if (getStoryStarNum > storyInfo.GetStoryStarNum())
            {
                storyStarsInfo.AddStarCount(getStoryStarNum - storyInfo.GetStoryStarNum());
            }
        }
        if (type == 1)StoryUIManager.GetInstance().CheckStarBox();
        else if (type == 2) StoryUIManager.GetInstance().CheckDifficultyStarBox();
    }

    protected void HandlerLoss(JsonValue json)
    {
        // The loss panel's confirm returns to the story screen; no stars or unlocks change on a
        // loss.
        BattleUI.DungeonBattleLoseEndController ctrl = BattleUI.DungeonBattleLoseEndController.Create();
        ctrl.AddConfirmDele(delegate()
        {
            BattleUtility.HandleStoryBack(mStoryId);
        });
    }

    protected void OnWinConfrim()
    {
        // Returns to the story screen first, then RefreshNextChap announces the chapter state.
        BattleUtility.HandleStoryBack(mStoryId);
        RefreshNextChap();
    }

    protected void RefreshNextChap()
    {
        // Repeats HandlerWin's chapter-crossing check, including the guarded AddUnlockStoryId,
        // then broadcasts refresh_new_chapter_info with the target chapter and whether it changed.
        // Only mode 1 does anything.
        if (StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
        {
            int interval = mStoryId / GlobalConfig.GetInstance().GetStoryInterval();
            int cur2Chap = interval;
            bool isNextChap = false;
            bool isNewChap = false;
            StoryUIConfig curConfig = StoryUIManager.GetInstance().GetConfig(interval, mStoryId);
            if (StoryUIManager.GetInstance().GetNextStory(mStoryId) != null)
            {
                cur2Chap = StoryUIManager.GetInstance().GetNextStory(mStoryId).GetChapterId();
            }
            if (cur2Chap > interval)
            {
                if (!StoryUIManager.GetInstance().IsUnlockStory(mStoryId) && curConfig.GetStoryType() != (int)StoryType.difficultyStory)
                {
                    StoryUIManager.GetInstance().AddUnlockStoryId(mStoryId);
                    isNewChap = true;
                }
                isNextChap = true;
            }
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("refresh_new_chapter_info", cur2Chap, isNextChap);
        }
    }

    /// <summary>
    /// Story id for the next OnBattle request. OnWinNext first resets it to mStoryId, then sets it
    /// to the next story when there is one.
    /// </summary>
    private int nextId = 101;
    protected void OnWinNext()
    {
        int index = 0;
        nextId = mStoryId;
        StoryUIConfig nextConfig = StoryUIManager.GetInstance().GetNextStory(mStoryId);
        if (nextConfig != null)
        {
            // Stops advancing when the next story is the last open normal story and is tied to a
            // main-line task other than the current one. Trusteeship is switched off and ended,
            // and a confirm dialog appears whose yes button closes all UI.
            if (StoryUIManager.GetInstance().GetLastOpenStoryConfig((int)StoryType.normalStory).GetStoryId() == nextConfig.GetStoryId()
                && nextConfig.GetMainLineId() != 0
                && MainTaskManager.GetInstance().GetCurrentTaskId() != nextConfig.GetMainLineId())
            {
                BattlePanelController.isTrusteeship = false;
                if (Base.TrusteeshipController.mRoot != null)
                {
                    Base.TrusteeshipController.mRoot.End();
                }
                string content = LanguageManager.GetInstance().GetText("NeedToMainLineTaskString");
                TalraTo.ConfirmDlg.CreateConfirm(yesB,null, content);
                return;
            }
            nextId = nextConfig.GetStoryId();

            // An enterable story starts a battle only if pp covers its cost; otherwise a weak tip
            // appears and nothing starts. A story that cannot be entered falls through with index
            // 1, so ShowTip shows the level tip.
            if (StoryUIManager.GetInstance().CanGotoStory(nextId))
            {
                if (!KnapsackManager.GetInstance().IsPpEnough(nextConfig.GetCostPp()))
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip((int)EnumGoodsFunction.Luancy, true), true);
                    return;
                }
                OnBattle();
                return;
            }
            index = 1;
        }
        else
        {
            // With no next story, trusteeship fights the current story again, since nextId is
            // still mStoryId, after the same pp check. A pp shortfall here also ends trusteeship.
            // Without trusteeship, ShowTip(0) runs.
            if (BattlePanelController.isTrusteeship)
            {
                StoryUIConfig curConfig = StoryUIManager.GetInstance().GetConfig(mStoryId, true);
                if (!KnapsackManager.GetInstance().IsPpEnough(curConfig.GetCostPp()))
                {
                    BattlePanelController.isTrusteeship = false;
                    if (Base.TrusteeshipController.mRoot != null)
                    {
                        Base.TrusteeshipController.mRoot.CloseImmediately(false);
                    }
                    BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip((int)EnumGoodsFunction.Luancy, true), true);
                    return;
                }

                OnBattle();
                return;
            }
        }
        ShowTip(index);
    }

    void yesB(GameObject go)
    {
        // Yes handler of the main-line dialog: sets the task-tip point flag and closes all UI.
        MainTaskTipController.isShowPoint = true;
        UIManager.GetInstance().CloseAllUI(true, true);
    }

    protected void OnBattle()
    {
        // isCanClick blocks a second start request while one is pending. BattleFail resets it so
        // the player can retry.
        if (isCanClick)
        {
            isCanClick = false;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_START_SMALL_BATTLE, BattleSuccess, BattleFail);
            command.AddField("storyId", nextId);
            SocketManager.GetInstance().Send(command);
        }
    }

    void BattleFail(JsonValue jsonData)
    {
        int serverCode = jsonData.Get("sc").GetInt();
        // The error text key is built from the server code sc; for example, sc 12 looks up
        // network_error_12.
        WeakTipController.Create(LanguageManager.GetInstance().GetText(@"network_error_" + serverCode), true);
        isCanClick = true;
    }

    private bool isCanClick = true;
    protected void BattleSuccess(JsonValue jsonData)
    {
        // Under trusteeship, the trusteeship panel is closed before the new scene loads.
        if (BattlePanelController.isTrusteeship && Base.TrusteeshipController.mRoot != null)
        {
            Base.TrusteeshipController.mRoot.CloseImmediately(false);
        }
        StatManager.GetInstance().OnStat(StatType.StartStoryBattle, jsonData);
        JsonValue battleParam = jsonData.Get("battleParam");
        BaseBattleSceneHandler.Wrap(battleParam);
        string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.normalDungeonBattle, battleParam);

        // Collects connectId for each member of the first attacking side marked isAssist == 1. The
        // list goes to StoryUIManager before the scene is built.
        JsonValue members = battleParam.Get("attacks").Get(0).Get("members");
        List<int> idList = new List<int>();
        for (int i = 0; i < members.GetLength(); i++)
        {
            if (members.Get(i).Get("isAssist").GetInt() == 1)
            {
                idList.Add(members.Get(i).Get("connectId").GetInt());
            }
        }
        
        StoryUIManager.GetInstance().SetAssistList(idList);
        BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
        scene.Init();
        scene.SetLastScene(scene.GetLastScene());
        // The back state storeContent is what the quit handlers of other battle types check to
        // decide how to leave a scene.
        scene.SetBackUIState(SceneBackUIState.storeContent);
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    protected void ShowTip(int index)
    {
        // Index 1 formats its text with the entry level of the chapter after the current story's
        // chapter; for example, chapter 3 reads the limit for chapter 4. Other indexes show the
        // text unformatted.
        if (index == 1)
        {
            StoryUIConfig curConfig = StoryUIManager.GetInstance().GetConfig(mStoryId, true);
            int level = StoryUIManager.GetInstance().GetChapterLimitLevel(curConfig.GetChapterId() + 1);
            string format = LanguageManager.GetInstance().GetText(mTipKey[index]);
            string tip = string.Format(format, level);
            BasicWidgetFactory.GetInstance().CreateWeakTip(tip, true);
        }
        else
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(mTipKey[index]), true);
        }
    }
}
