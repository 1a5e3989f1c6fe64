/*
 * Runs the in-battle pause overlay. The constructor looks up the exit, music and continue buttons,
 * their labels and the two music icons by control name, wires the click handlers, subscribes to
 * the "battle_continue" notification and fills in the texts. Create instantiates the panel asset
 * and attaches the battle panel controller, which resuming needs in order to reset the pause
 * button. Resuming restores the battle speed and ends the panel. Exiting either leaves for the
 * previous scene or breaks the battle and ends the panel. OnDestroy must run so the notification
 * listener is dropped.
 */
using UnityEngine;
namespace BattleUI
{
public class BattlePausePanelController
{
    protected GameObject exitBtn;
    protected GameObject musicBtn;
    protected GameObject continueBtn;

    protected UILabel exitLabel;
    protected UILabel musicLabel;
    protected UILabel continueLabel;
    protected GameObject openMusicIcon;
    protected GameObject closeMusicIcon;

    protected LSharpBehavior mBh;
    protected UIComponent root;

    /// <summary>
    /// Create assigns this only after the constructor has returned, so nothing the constructor does
    /// may use it. OnContinueBattle dereferences it.
    /// </summary>
    protected BattlePanelController ctl_;

    public BattlePausePanelController(LSharpBehavior behaviour)
    {
        mBh = behaviour;
        root = mBh.GetComponent<UIComponent>();
        exitBtn = mBh.GetCtrl("battle_pause_exit_btn");
        musicBtn = mBh.GetCtrl("battle_pause_music_btn");
        continueBtn = mBh.GetCtrl("battle_pause_continue_btn");
        exitLabel = mBh.GetLabel("battle_pause_exit_label");
        musicLabel = mBh.GetLabel("battle_pause_music_label");
        continueLabel = mBh.GetLabel("battle_pause_continue_label");
        openMusicIcon = mBh.GetCtrl("battle_pause_music_btn_open");
        closeMusicIcon = mBh.GetCtrl("battle_pause_music_btn_close");

        UIEventListener.Get(exitBtn).onClick = OnExitBattle;
        UIEventListener.Get(musicBtn).onClick = OnMusicSet;
        UIEventListener.Get(continueBtn).onClick = OnContinueBattle;

        // Paired with the RemoveListener call in OnDestroy. Without it the center would keep
        // calling into a destroyed panel.
        EventNotificationCenter.GetInstance().AddListener("battle_continue", OnPauseOrContinue);

        InitPanel();
    }

    public static BattlePausePanelController Create(BattlePanelController ctl)
    {
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject("BattlePausePanel");
        BattlePausePanelController ctroller = panelObj.GetControllerObj<BattlePausePanelController>();
        ctroller.ctl_ = ctl;
        return ctroller;
    }

    void OnPauseOrContinue()
    {
        // A time scale of zero is read as the paused state. At any other value the notification
        // does nothing, so a repeated "battle_continue" cannot resume twice.
        if (Time.timeScale == 0)
        {
            OnContinueBattle(null);
        }
    }

    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("battle_continue", OnPauseOrContinue);
    }
    protected void OnExitBattle(GameObject go)
    {
        TBBattleContext.GetInstance().SetIsBattleOn(false);

        // The scene is compared by its name string. In MainScene the exit clears the navigation
        // path and returns to the previous scene instead of breaking the battle.
        if(HTSceneManager.GetInstance().GetCurrentScene().ToString() == "MainScene")
        {
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }else{
            // The break event is broadcast first, then the battle handler is told, and only then
            // is the panel's own UIComponent ended.
            EventNotificationCenter.GetInstance().Broadcast("battle_break_event");
            BattleHandleManager.GetInstance().OnBreakGame();
            UIComponent con = mBh.gameObject.GetComponent<UIComponent>();
            con.End();
        }
    }

    protected void OnMusicSet(GameObject go)
    {
        // Music and sound are both flipped from the music flag alone. For example, with music on,
        // both become off and the battle context's video flag gets that same new value. The
        // settings are then saved and "update_audio_mute_state" is broadcast before the label and
        // icons are redrawn.
        bool isOut = SessionManager.GetInstance().GetIsMusicOn();
        TBBattleContext.GetInstance().SetIsVideo(!isOut);
        SessionManager.GetInstance().SetMusicOn(!isOut);
        SessionManager.GetInstance().SetSoundOn(!isOut);
        SessionManager.GetInstance().Save();
        EventNotificationCenter.GetInstance().Broadcast("update_audio_mute_state");
        SetMusicInfo();
    }

    protected void OnContinueBattle(GameObject go)
    {
        // The battle context's speed rate is restored rather than 1, so a battle sped up before
        // the pause resumes at that speed.
        Time.timeScale = TBBattleContext.GetInstance().GetSpeedRate();
        ctl_.SetPauseBtnState(false);
        root.End();
    }


    private void InitPanel()
    {
        exitLabel.text = LanguageManager.GetInstance().GetText("pause_exit_battle_label");
        continueLabel.text = LanguageManager.GetInstance().GetText("pause_continue_battle_label");
        
        SetMusicInfo();
    }

    /// <summary>
    /// Exactly one of the two music icons is left active, matching the label text picked from the
    /// stored music flag.
    /// </summary>
    private void SetMusicInfo()
    {
        if (SessionManager.GetInstance().GetIsMusicOn())
        {
            musicLabel.text = LanguageManager.GetInstance().GetText("pause_music_open_label");
            openMusicIcon.SetActive(true);
            closeMusicIcon.SetActive(false);
        }
        else
        {
            musicLabel.text = LanguageManager.GetInstance().GetText("pause_music_close_label");
            openMusicIcon.SetActive(false);
            closeMusicIcon.SetActive(true);
        }
    }
}
}
