/*
 * Handles the end of a nightmare battle in two modes, chosen by the static isSingle flag. In
 * single mode, the finish callback reports the result to the server, and the incoming win data is
 * reshaped before the panel is filled. Otherwise, the outcome is the isWin value that Wrap stored
 * in the battle context. Both outcomes end at GoToNightmarePanel, which first claims a reward when
 * the battle was won and rewards remain, then calls SceneChange. SceneChange returns to the
 * nightmare area and, for team battles, offers to recreate the last team, announce it in world
 * chat and invite the saved members.
 */
using UnityEngine;
using Base;

public class NightmareBattleSceneHandler
{
    /// <summary>
    /// Static, so its value is shared by every instance and persists between battles until other
    /// code changes it. OnFinish, OnPauseQuit and BattleWin all read it.
    /// </summary>
    public static bool isSingle = false;

    private LSharpBehavior mBehaviour;

    private const string PATH = "NightmarePanel";
    /// <summary>
    /// Set in OnFinish in non-single mode, or in BattleWin in single mode. GoToNightmarePanel reads
    /// it to decide whether to claim a reward.
    /// </summary>
    private bool isWin;

    /// <summary>
    /// True when the battle ended through OnFinish rather than a pause-quit. WrapBattleJson turns a
    /// false value into isQuit.
    /// </summary>
    protected bool isNormal_;
    protected bool isQuit ;

    /// <summary>
    /// Guards SendTo so that only one chat message waits for a reply at a time. SendCallBack resets
    /// it on both success and error, since it is registered for both.
    /// </summary>
    private bool isCanSend = true;

    private ChatInfo mTempChatInfo;

    public NightmareBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehaviour = behaviour;
        BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(BattleWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
        
        CameraManager.GetInstance().ClearMaskCamera();
    }

    /// <summary>
    /// Builds the params for a nightmare battle. isVideo is set only when the caller's params lack
    /// it. storyType, storyLevel, isWin and rewardInfo go into the extend data, from which OnFinish
    /// later reads isWin.
    /// </summary>
    public static JsonValue Wrap(JsonValue battleParam, NightmareConfig config, int isWin, JsonValue rewardJson,bool isVideo = false)
    {
        BaseBattleSceneHandler.Wrap(battleParam);
        SetIsAuto(battleParam, isVideo);
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        battleExtendData.Add("storyType", config.GetStoryType());
        battleExtendData.Add("storyLevel", config.GetStoryLevel());
        battleExtendData.Add("isWin", isWin);
        battleExtendData.Add("rewardInfo", rewardJson);
        return battleExtendData;
    }
    private static void SetIsAuto(JsonValue json, bool isVideo)
    {
        // A missing key and a JSON-null value both count as absent. An existing isVideo is left as
        // is, so the isVideo argument only acts as a default.
        if (json.Get("isVideo") == null ||
            json.Get("isVideo").IsNull())
        {
            json.Add("isVideo", isVideo ? 1 : 0);
        }
    }

    protected void OnFinish()
    {
        Debug.Log("OnFinish -----------");
        if (isSingle == true)
        {
            isNormal_ = true;
            isNormal_ = true;
            // In single mode, the result is reported to the server with the normal-end flag set,
            // and no panel is opened here.
            BattleHandleManager.GetInstance().SendFinishNetCommand(29724, WrapBattleJson());
        }
        else
        {
            // Non-single mode uses the isWin value written by Wrap: any value above 0 is a win,
            // for example 1, while 0 or below is a loss.
            int winNum = TBBattleContext.GetInstance().GetBattleExtendData().Get("isWin").GetInt();
            isWin = winNum > 0;
            if (isWin)
            {
                JsonValue json = TBBattleContext.GetInstance().GetBattleExtendData();
                BattleWin(json);
            }
            else
            {
                BattleFail(null);
            }
        }
    }

    protected void OnPauseQuit()
    {
        // Cleared before WrapBattleJson runs, so the quit is reported with isQuit true.
        isNormal_ = false;

        Debug.Log("OnPauseQuit -----------");
        if (isSingle == true)
        {
            JsonValue battleJson = WrapBattleJson();
            BaseBattleSceneHandler.WrapQuit(true);
            // The same handler serves both the reply and the error path, so the player leaves the
            // battle either way.
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_SINGLE_END_CALL, OnQuitGameSuccess, OnQuitGameSuccess);
            netCommand.SetField(battleJson);
            SocketManager.GetInstance().Send(netCommand);
        }
        else
        {
            SceneChange();
        }
    }
	
    private void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();

        // Time scale goes back to 1 before all UI is closed and the NightmarePanel page is opened
        // from a one-element path array.
        UnityEngine.Time.timeScale = 1;
        JsonValue jsonArray = JsonValue.Array();
        jsonArray.Add(PATH);
        UIManager.GetInstance().CloseAllUI(false, true);
        NavigationManager.Instance.OpenPage(jsonArray);
    }

    protected JsonValue WrapBattleJson()
    {
        JsonValue battleJson = JsonValue.Object();
        // isQuit follows isNormal_: after a pause-quit the result is wrapped with the quit flag
        // set. The returned object nests that result under battleResult.
        if (isNormal_ == false)
        {
            isQuit = true;
        }
        BaseBattleSceneHandler.WrapBattleResult(battleJson, true, isQuit);
        JsonValue resultJson = JsonValue.Object();
        resultJson.Add("battleResult", battleJson);
        return resultJson;
    }

    /// <summary>
    /// 在这里，UI界面布局等界面跳转
    /// </summary>
    protected void BattleWin(JsonValue json)
    {
        // In single mode the incoming json is reworked: nightmare info is refreshed from it and
        // isWin is set. The existing rewardInfo is removed before battleRewardInfo is added under
        // that key, so the panel reads rewards under rewardInfo in both modes.
        if (isSingle == true)
        {
            NightmareManager.GetInstance().LoadNightmareInfo(json);
            isWin = json.Get("isWin").GetInt() > 0;
            if (json.HasKey("rewardInfo"))
            {
                json.Remove("rewardInfo");
            }
            json.Add("rewardInfo", json.Get("battleRewardInfo"));
        }

        // Music is paused so the win sound effect plays on its own.
        AudioManager.GetInstance().SetMusicPause(true);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
        BattleUI.NightmareWinPanelController cc = BattleUI.NightmareWinPanelController.Create();
        cc.RefreshInfo(json);
        cc.AddConfirmDele(GoToNightmarePanel);
    }

    protected void BattleFail(JsonValue json)
    {
        AudioManager.GetInstance().SetMusicPause(true);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/lose_battle_b_1");
        BattleUI.DungeonBattleLoseEndController cc = BattleUI.DungeonBattleLoseEndController.Create();
        cc.AddConfirmDele(GoToNightmarePanel);
    }
    
    private void GoToNightmarePanel()
    {
        // A reward is requested only for a win while NightmareManager reports a remaining count
        // above 0. A win with 0 left goes straight to SceneChange, as does every loss.
        if (isWin && NightmareManager.GetInstance().RewardRemainCount > 0)
        {
            SocketNetCommand cmd = new SocketNetCommand(
                 NetProtocol.ON_NIGHTMARE_GET_REWARD,
                 OnGetRewardSuccess,
                 NightmareErrorCodeHelper.OnTips);
            // On success, OnGetRewardSuccess finishes with SceneChange. On error only the tip
            // helper runs, so no scene change starts from here.
            SocketManager.GetInstance().Send(cmd);

        }
        else
        {
            SceneChange();
        }


    }

    private void SceneChange()
    {
        // Returns to the nightmare area using the type and floor that NightmareManager holds for
        // this battle.
        BattleUtility.HandleNightmareBack(
                        NightmareManager.GetInstance().BattleNightmareType,
                        NightmareManager.GetInstance().BattleNightmareFloor);

        // For team battles, the player is asked whether to form the same team again. Only the yes
        // button has a handler.
        if (NightmareManager.GetInstance().isTeamBattle)
        {
            string msg = LanguageManager.GetInstance().GetText("NightMareTeamAgainTip");
            TalraTo.ConfirmDlg.CreateConfirm(yesB,null, msg);
        }

    }
    private void yesB(GameObject go)
    {


        // Recreates a team from mLastTeamBattleData, with the same story, level range and
        // visibility as the last team battle.
        SocketNetCommand TeamCreatcommand = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_CREATE_TEAM, OnCreateSuccess, NightmareErrorCodeHelper.OnTips);
        TeamCreatcommand.AddField("storyId", NightmareManager.GetInstance().mLastTeamBattleData.storyId);
        TeamCreatcommand.AddField("levelMin", NightmareManager.GetInstance().mLastTeamBattleData.levelMin);
        TeamCreatcommand.AddField("levelMax", NightmareManager.GetInstance().mLastTeamBattleData.levelMax);
        TeamCreatcommand.AddField("visible", NightmareManager.GetInstance().mLastTeamBattleData.visible);
        SocketManager.GetInstance().Send(TeamCreatcommand);
    }
    private void OnCreateSuccess(JsonValue json)
    {
        JsonValue data = json.Get("teamInfo");
        // A missing or JSON-null teamInfo ends the flow without setting the team flag, opening a
        // panel, posting to chat or sending invites.
        if (data == null || data.IsNull())
        {
            return;
        }
        else 
        {
            // After success the steps run in order: mark a team battle, post the team to world
            // chat, open the ready panel, then invite the saved members.
            NightmareManager.GetInstance().isTeamBattle = true;
            NightmareTeamInfo info = new NightmareTeamInfo(data);
            MsgContent(info);
            NightmareTeamReadyCtrl.Create(info);
            CallInvite();
        }

    }
    private void CallInvite()
    {
        // Collects up to two saved member ids and skips null ones. For example, with only member1
        // set, fGpIds holds one element. With none set, no invite is sent.
        JsonValue jsonV = JsonValue.Array();

        if (NightmareManager.GetInstance().mLastTeamBattleData.member1 != null)
        {
            jsonV.Add(NightmareManager.GetInstance().mLastTeamBattleData.member1);
        }
        if (NightmareManager.GetInstance().mLastTeamBattleData.member2 != null)
        {
            jsonV.Add(NightmareManager.GetInstance().mLastTeamBattleData.member2);
        }

        if (jsonV.GetLength() == 0 )
            return;
        SocketNetCommand callFriendCommand
            = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_SEND_INVITE_TO_FRIEND,
               (jsonD) => { return; }
               ,NightmareErrorCodeHelper.OnTips);
        callFriendCommand.AddField("fGpIds", jsonV);
        callFriendCommand.AddField("storyId", NightmareManager.GetInstance().mLastTeamBattleData.storyId);
        SocketManager.GetInstance().Send(callFriendCommand);
    }

    public void MsgContent(NightmareTeamInfo info)
    {

        ChatInfo tempInfo = new ChatInfo();
        tempInfo.SetTime(GameManager.GetInstance().GetCurrentTime());
        tempInfo.SetChatType(ChatType.World);
        tempInfo.SetFromName(PlayerInfo.GetInstance().GetName());
        tempInfo.SetFromGpId(PlayerInfo.GetInstance().GetGpId());
        tempInfo.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
        JsonValue testJson = new JsonValue();
        // The chat text is this small JSON object serialized: id carries the team id and sd the
        // story id.
        testJson.Add("t", 2);//t为2的时候是组队信息
        testJson.Add("id", info.teamId_);
        testJson.Add("sd", info.storyId_);
        tempInfo.SetContent(JsonUtility.ToString(testJson));
        SendTo(tempInfo);
    }
    public void SendTo(ChatInfo info)
    {
        // A message sent while an earlier one still awaits its reply is dropped, not queued.
        if (isCanSend == false)
        {
            return;
        }
        isCanSend = false;
        mTempChatInfo = info;
        SocketNetCommand command = new SocketNetCommand(
            NetProtocol.ON_SEND_CHAT,
            SendCallBack, SendCallBack);
        command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        command.AddField("chat", info.ToJson());
        SocketManager.GetInstance().Send(command);
    }
    private void SendCallBack(JsonValue jsonData)
    {
        // An sc of 0 means success. Any other code shows a weak tip whose text key is chat_error_
        // followed by that code, for example chat_error_3.
        int result = jsonData.Get("sc").GetInt();
        if (result == 0)
        {
        }
        else
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + jsonData.Get("sc").GetString()), true);
        }

        // Re-enabled after either outcome so the next message can go out.
        isCanSend = true;

    }
    private void OnGetRewardSuccess(JsonValue json)
    {
        // Reward currency is applied first. The remaining count is then refreshed from
        // nightmareCount before leaving through SceneChange.
        RewardManager.GetInstance().ProcessCurrency(json,false,false);

        int value = json.Get("nightmareCount").GetInt();
        NightmareManager.GetInstance().RefreshRemainCountByGetCount(value);
        SceneChange();
    }
}
