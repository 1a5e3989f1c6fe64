/*
 * Submits a finished fishing session to the server and clears the user's local fish log for that
 * scene once the result is settled. Send first checks the session against the scene limits. A
 * session over them is not sent: its log is emptied and a tip sends the player back to the main
 * scene. Otherwise the saved session goes out over the socket. The success callback clears the log
 * and hands the reply to the callback set through SetFinishCallback, while the failure callback
 * shows a tip for known codes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishCommitHelper {

    private FishInfo fishInfo_;
    private SystemDelegate.NetDelegate finishCallback_;
    string userId_ = string.Empty;
    /// <summary>
    /// Holds the server reply; it starts as an empty object so FinishCommit always has something to
    /// add sceneId to.
    /// </summary>
    JsonValue json_ = new JsonValue();
    public FishCommitHelper(FishInfo fishInfo,string userId)
    {
        fishInfo_ = fishInfo;
        userId_ = userId;
    }

    public void Send()
    {
        FishSceneConfig fishSceneConfig = FishManager.GetInstance().GetFishSceneConfig();
        // Used plus remaining bullets must not exceed the scene maximum, so a max of 100 with 60
        // used and 50 left fails; used time must also stay within maxFishTime_.
        if(fishSceneConfig.bulletMaxCount_ < fishInfo_.GetUsedBullet() + fishInfo_.GetRemainBullet() || fishSceneConfig.maxFishTime_ < fishInfo_.GetUsedTime())
        {
            JsonValue newData = new JsonValue();
            BJUtility.WriteJsonToFile(newData, GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
            ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
            FishTipPanelController.Create(new SystemDelegate.VoidDelegate(ReturnMainScene), LanguageManager.GetInstance().GetText("fish_commit_faill_tip"));
            return;
        }
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FISH_COMMIT, OnCommitFish, OnCommitFishFail);
        var saveInfo = fishInfo_.Save();
        command.AddField("scenId",fishInfo_.GetSceneId());
        command.AddField("id",fishInfo_.GetKey());
        command.AddField("usedBullet",fishInfo_.GetUsedBullet());
        command.AddField("usedFishTime",fishInfo_.GetUsedTime());
        command.SetField(saveInfo);
        SocketManager.GetInstance().Send(command);
    }

    void OnCommitFish(JsonValue json)
    {
        BJDebug.Log(" success commit the score is " + json.Get("score").GetInt());
        JsonValue newData = new JsonValue();
        // Replaces the stored session with an empty object and registers the file with
        // ConfigFileManager's MD5 list, as the other settled branches also do.
        BJUtility.WriteJsonToFile(newData, GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
        ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
        json_ = json;
        FinishCommit(null);
    }

    void OnCommitFishFail(JsonValue json)
    {
        var code = NetUtility.GetStatusCode(json);
        // These two codes clear the log as a success would; the codes below only show a tip, and
        // any unmatched code is only logged.
        if(code == 8628 || code == 8629)
        {
            JsonValue newData = new JsonValue();
            BJUtility.WriteJsonToFile(newData, GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
            ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_,fishInfo_.GetSceneId()));
            FishTipPanelController.Create(new SystemDelegate.VoidDelegate(ReturnMainScene), LanguageManager.GetInstance().GetText("fish_commit_faill_tip"));
        }
        if(code == (int)StatusCodeError.ERR_STATUS)
        {
            FishTipPanelController.Create(new SystemDelegate.VoidDelegate(ReturnMainScene), LanguageManager.GetInstance().GetText(LanguageErrorKey.error_state.ToString()));
        }
        if(code == (int)StatusCodeError.ERR_USER_HAS_LOGINED)
        {
            FishTipPanelController.Create(new SystemDelegate.VoidDelegate(ReturnMainScene), LanguageManager.GetInstance().GetText(LanguageErrorKey.login_in_other_place.ToString()));
        }
        if (code == (int)StatusCodeError.ERR_UNKNOWN)
        {
            FishTipPanelController.Create(new SystemDelegate.VoidDelegate(ReturnMainScene), LanguageManager.GetInstance().GetText(LanguageErrorKey.net_unknow_error.ToString()));
        }
        BJDebug.Log("fail commit");
    }

    public void FinishCommit(GameObject go)
    {
        // Without a callback the reply is dropped; with one, the scene id is added to the reply
        // before it is passed on.
        if(finishCallback_ != null)
        {
            json_.Add("sceneId", fishInfo_.GetSceneId());
            finishCallback_(json_);
        }
    }

    public void SetFinishCallback(SystemDelegate.NetDelegate finishCallback)
    {
        finishCallback_ = finishCallback;
    }

    public void ReturnMainScene()
    {
        // Loads the main scene with GuildJudgePanel queued to open once loading finishes.
        MainScene mainScene = new MainScene();
        mainScene.Init(); 
        List<string> needLoadPanel= new List<string>();
        needLoadPanel.Add("GuildJudgePanel");
        mainScene.SetOpenPanelAfterLoadScene(needLoadPanel);
        HTSceneManager.GetInstance().LoadScene(mainScene);
    }
}
