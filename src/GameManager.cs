/*
 * A persistent singleton MonoBehaviour that keeps a client clock advanced by frame time. It holds
 * pause, loading, camera-cutscene and video flags for other code to query, and it routes the Home
 * and Escape keys. On the Indonesia platform, Escape goes through OnBack, which does nothing while
 * a guide runs, pauses or ends a battle, closes the topmost UI panel, or falls back to the exit
 * confirmation in the parameterless NormalHandle. On other platforms, Escape goes straight to that
 * exit confirmation. GetInstance returns null until Awake has run.
 */
using UnityEngine;

/// <summary>
/// 游戏管理器 负责游戏主流程的控制。
/// </summary>
public class GameManager : MonoBehaviour
{
    public string[] paths = new string[] { };

    /// <summary>
    /// 静态的实例
    /// </summary>
    static GameManager instance_;
    
    /// <summary>
    /// 通知弹出间隔
    /// </summary>
    public float noticePlayTime = 2.0f;

    public int noticePlayCount = 0;

    /// <summary>
    /// 当前时间的记录，定时器，现在是秒
    /// </summary>
    double curTime_ = 0;

    /// <summary>
    /// 是否在暂停状态
    /// </summary>
    bool isInPause_ = false;

    /// <summary>
    /// model层是否加载完毕
    /// </summary>
    bool isModelFinished_ = false;

    bool mIsPlayCamera = false;

    bool mIsPlayVideo = false;

    public long mMsgCanSenTime = 0;

    public ShaderContainer shaderContainer;

    static private string PHRASE_GUESS_PATH = "PhraseGuess/PhraseGuessPanel";

    /// <summary>
    /// 构造函数
    /// </summary>
    void Awake()
    {
        // A second instance only logs an error; it still replaces the static reference, so
        // GetInstance returns the most recently awakened one.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;

        Init();

        // Keeps this object alive across scene loads so the singleton, its clock and its flags
        // survive scene changes.
        DontDestroyOnLoad(gameObject);
    }

    public static GameManager GetInstance()
    {
        return instance_;
    }

    void Init()
    {
        isModelFinished_ = false;
        isInPause_ = false;
    }

    public void OnApplicationPause(bool pause)
    {
        // Only going into the background, not returning from it, toggles battle pause, and only
        // while a battle is running.
        if (TBBattleContext.GetInstance().GetIsBattleOn()
            && pause == true)
        {
            EventNotificationCenter.GetInstance().Broadcast("battle_pause_or_continue");
        }
    }

    void Update()
    {
        // 更新当前时间
        curTime_ += UnityEngine.Time.deltaTime;

        // Home sends the same pause-or-continue broadcast as backgrounding, so pressing it again
        // resumes the battle.
        if (Input.GetKeyDown(KeyCode.Home) &&
        TBBattleContext.GetInstance().GetIsBattleOn())
        {
            EventNotificationCenter.GetInstance().Broadcast("battle_pause_or_continue");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GamePlatform.GetInstance().IsIndonesia())
            {
                OnBack();
            }
            else
            {
                NormalHandle();
            }
        }

        if (isModelFinished_ == false)
        {
            return;
        }
    }

    void OnBack()
    {
        #region 新手指导
        // The back key is ignored entirely while the guide is active, so the guide cannot be
        // closed or exited this way.
        if(Base.GuideDataManager.GetInstance() != null)
        {
            if (Base.GuideDataManager.GetInstance().IsGuiding())
            {
                return;
            }
        }
        #endregion

        UIComponent tmpPanel = UIManager.GetInstance().PeakUIComponent();

        if(HTSceneManager.GetInstance().IsBattleScene())
		{
			//战斗中
            if (TBBattleContext.GetInstance().GetIsBattleOn())
            {
                EventNotificationCenter.GetInstance().Broadcast("battle_pause_or_continue");
            }
            else
            {
                // In a battle scene with no running battle, back stops the battle, broadcasts the
                // close event and restores the UI context before handling the top panel.
                TBViewBattleData.GetInstance().StopBattle();

                EventNotificationCenter.GetInstance().Broadcast("battle_end_close");

                HTSceneManager.GetInstance().RecoveryUIContext();
                
                //正常流程
                NormalHandle(tmpPanel);
            }
        }
        else if (UIManager.GetInstance().IsUnClosePanel(tmpPanel.gameObject))
        {
            //如果当前界面栈中没有非关闭界面
            //则进行确认退出游戏的处理
            NormalHandle();
		}
		else
		{
			//正常流程
			NormalHandle(tmpPanel);
		}
		
    }
	
	void NormalHandle(UIComponent panel)
	{
		
		if (panel == null)
		{
			return;
		}

		// If the top panel is marked unclosable, no closable panel remains, so back asks to exit
		// the game instead of closing anything.
		if (UIManager.GetInstance().IsUnClosePanel(panel.gameObject))
		{
			//如果当前界面栈中没有非关闭界面
			//则进行确认退出游戏的处理
			NormalHandle();
		}
		else
		{
			//关闭最顶层界面
			panel.End();
		}
	}


    #region 退出游戏
    public void NormalHandle()
    {
        if (GamePlatform.GetInstance().IsIndonesia())
        {
            MobileSDKPlatformMsgHandler.GetInstance().kNdExitBox();
        }
        else
        {
            // ConfirmExit receives 1 when IsExitBox is true and 0 otherwise.
            GamePlatform.GetInstance().ConfirmExit(GamePlatform.GetInstance().IsExitBox() == true ? 1 : 0);
        }
    }
    #endregion

    /// <summary>
    /// 锁定后台恢复
    /// </summary>
    public void LockRecoveryFromBackground()
    {
        // Only sets the flag returned by IsInPause; it does not stop the clock in Update.
        isInPause_ = true;
    }

    /// <summary>
    /// 解未后台恢复
    /// </summary>
    public void UnLockRecoveryFromBackground()
    {
        isInPause_ = false;
    }

    /// <summary>
    /// 在后台么
    /// </summary>
    /// <returns></returns>
    public bool IsInPause()
    {
        return isInPause_;
    }

    /// <summary>
    /// 当前的客户端时间，定时器，单位是秒
    /// </summary>
    public long GetCurrentTime()
    {
        // The cast truncates the fraction, so 3.9 accumulated seconds reads as 3.
        return (long)curTime_;
    }

    /// <summary>
    /// 设置当前的客户端时间，定时器，单位是秒
    /// </summary>
    public void SetCurrentTime(long curTime)
    {
        // Replaces the accumulated time; Update keeps adding frame time from this new value.
        curTime_ = curTime;
    }

    //==================== model =============================
    //游戏是否加载初始化，加载完成后，才进入游戏
    public void SetIsModelFinished(bool isModelFinish)
    {
        // Any change of the loaded state, in either direction, clears the camera-cutscene flag;
        // setting the same value again leaves it alone.
        if (isModelFinished_ != isModelFinish)
        {
            mIsPlayCamera = false;
        }

        isModelFinished_ = isModelFinish;
    }

    //游戏是否加载初始化，加载完成后，才进入游戏
    public bool IsModelFinished()
    {
        return isModelFinished_;
    }

    //播放相机剧场
    public bool IsPlayCamera()
    {
        return mIsPlayCamera;
    }

    public void SetIsPlayCamera(bool isPlayCamera)
    {
        mIsPlayCamera = isPlayCamera;
    }

    //播放视频
    public void SetIsPlayVideo(bool isPlayVideo)
    {
        mIsPlayVideo = isPlayVideo;
    }

    public bool IsPlayVideo()
    {
        return mIsPlayVideo;
    }

}
