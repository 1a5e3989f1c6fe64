/*
 * Drives the fishing HUD, acting as the front end for the shared FishManager. Start registers this
 * panel with FishManager. StartGame then reads the scene config and saved score to fill the bullet
 * gauge, both coin counters, the scene title and the best-score row. A press passes through
 * OnPress, which checks remaining bullets and the cannon cooldown. Shoot then aims the cannon at
 * the last touch, spawns a bullet, reports the shot to FishManager, redraws the gauge and saves.
 * The pause, commit, cancel and knapsack handlers forward to FishManager, and maxBullet_ must be
 * set by StartGame before RefreshCannon or OnPause use it.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class FishPanelController : UIComponent
{
	[Serializable]
	public class BestScore 
	{
		public UILabel nameTxt_;

		public UILabel scoreTxt_;

		public Transform icon_;
	}

	/// <summary>
	/// Holds only a placeholder, so the localized scene name passes through unchanged.
	/// </summary>
	private static string SCENE_FORMAT = "{0}";

	public GameObject cannon_;

	public GameObject preFishCannon_;

	public NumberAnimEffect coinAnim_;

	public UILabel bulletLabel_;

	public UISlider bulletSlider_;

	public UILabel sceneTxt_;

	public UILabel remainTimeTxt_;

    public UILabel targetNameLabel;

	public AudioClip fireSound_;

	public BestScore bestScore_;

    public UILabel bestLabel;

    public NumberAnimEffect coinTxt_;

	public GameObject coinObj;

    public GameObject knapsackObj;

    public UILabel number1Label;

    public GameObject shootArea;// 刷整个屏幕，区域可以更改

	/// <summary>
	/// Compared with cannonCD_ in OnPress. It starts at 0, so presses are refused until Time.time
	/// first exceeds the cooldown.
	/// </summary>
	private float lastShotTime_;

	/// <summary>
	/// Used as the slider denominator in RefreshCannon and as the maximum shown in the pause
	/// dialog. It stays 0 until StartGame runs.
	/// </summary>
	private int maxBullet_;

	private int sceneId;

    public GameObject prePauseObj_;

	public override void Start()
	{
		UIManager.GetInstance().AddUnClosePanel(gameObject);
		FishManager.GetInstance().fishController_ = this;
	}

	public void StartGame()
	{
		FishSceneConfig cfg = FishManager.GetInstance().GetFishSceneConfig();

		maxBullet_ = cfg.bulletMaxCount_;
		// Must come after maxBullet_ is assigned, because the slider ratio divides by it.
		RefreshCannon();

		// Both counters animate from 0 up to the saved score. coinTxt_ goes through PlayCoin,
		// which converts the score to coins and shows no prefix.
		coinAnim_.Play(0, FishManager.GetInstance().GetFishInfo().GetScore());

		coinTxt_.PlayCoin(0, FishManager.GetInstance().GetFishInfo().GetScore(), true, false);

		sceneId = FishManager.GetInstance().GetSceneId();

		string sceneString = string.Format(SCENE_FORMAT, LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneName(sceneId)));

        // Scene 1 hides the knapsack and appends the localized coin-scene text. Scene 2 shows the
        // knapsack and appends a fixed literal. Any other id leaves sceneTxt_ untouched.
        if (sceneId == 1){
            NGUITools.SetActive(knapsackObj, false);

			string coinString = LanguageManager.GetInstance().GetText("dialog_fish_coin_scene");
			
	        sceneTxt_.text = sceneString + coinString;
		}
		else if (sceneId == 2)
		{
			NGUITools.SetActive(knapsackObj, true);

			string knapsackString = "(万法升级)";
			
	        sceneTxt_.text = sceneString + knapsackString;
        }

        bestLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_best_score");
        number1Label.text = LanguageManager.GetInstance().GetText("dialog_fish_number1_label");

        RefreshBestScore();

        GetNumNameStr();
	}

	private void RefreshBestScore()
	{
        // An empty first-place name means there is no ranking yet, so both labels show the
        // empty-rank text.
        if(FishManager.firstRankName == string.Empty)
		{
            bestScore_.nameTxt_.text = LanguageManager.GetInstance().GetText("luck_rank_empty");
            bestScore_.scoreTxt_.text = LanguageManager.GetInstance().GetText("luck_rank_empty");
		}
		else
		{
			bestScore_.nameTxt_.text = FishManager.firstRankName;
            bestScore_.scoreTxt_.text = FishManager.firstRankScore.ToString();
		}
	}

	public void OnPress(bool isPress)
	{
		// Only press-down fires, so releasing the touch does not shoot a second time.
		if (!isPress)
		{
			return;
		}

		float interval = FishManager.GetInstance().GetFishCannonConfig().cannonCD_;

		FishInfo info = FishManager.GetInstance().GetFishInfo();

		// Presses with no bullets left are ignored silently.
		if (info.GetRemainBullet() <= 0)
		{
			return;
		}

		// Example: with cannonCD_ 0.5 and the last shot at 10.0, a press at 10.3 gives 0.3 < 0.5
		// and is refused.
		if (Time.time - lastShotTime_ < interval)
		{
			return;
		}

        Shoot();
	}

    /// <summary>
    /// This method performs none of the bullet or cooldown checks itself, so callers other than
    /// OnPress must do their own.
    /// </summary>
    public void Shoot()
    {
        //记下开枪的时间
        lastShotTime_ = Time.time;

        //从相机得到开枪点
        Vector3 worldPos = FishManager.GetInstance().GetCamera().ScreenToWorldPoint((Vector3)UICamera.lastTouchPosition);

        //算出世界坐标点和炮台的偏移
        Vector3 offsetVec = worldPos - cannon_.transform.position;

        //算出偏移和X轴正方向的夹角
        float angle = Vector3.Angle(offsetVec, Vector3.right);

        //重新设置角度
        cannon_.transform.localEulerAngles = new Vector3(0, 0, angle - 90);

        //播放动画
        cannon_.GetComponent<Animation>().Play();

        //播放声音
        AudioManager.GetInstance().PlaySound(fireSound_);

        //创建子弹
        FishBullet.Create(preFishCannon_, cannon_);

        //请求射击的逻辑
        FishManager.GetInstance().Shoot();

        // Runs after FishManager.Shoot so the label and slider show the count left after this
        // shot.
        RefreshCannon();

        // Saves progress after every shot.
        FishManager.GetInstance().Save();
    }

	public void OnPause(GameObject pauseObj)
	{
		FishInfo info = FishManager.GetInstance().GetFishInfo();

	    // The dialog shows remaining against maximum bullets, and the game is paused while it is
	    // open.
	    FishTipPanelController.Create(info.GetRemainBullet(), maxBullet_, FishTipPanelController.panelType.pause);
        FishManager.GetInstance().Pause(true);
	}

	public void OnCommit(GameObject go)
	{
		FishManager.GetInstance().CommitImpl();
	}

	public void OnCancle(GameObject go)
	{
        FishManager.GetInstance().Pause(false);
	}

	public void AddCoin(int startCoin, int add)
	{
        // Here add is the increment on top of startCoin, unlike StartGame, which animates from 0
        // by the whole score.
        coinAnim_.Play(startCoin, add);

        coinTxt_.PlayCoin(startCoin, add, true, false);
	}

	/// <summary>
	/// Formats the remaining seconds as "0M:SS" and clamps negative values to zero. Example: 75 s
	/// gives minutes 1 and seconds 15, which produces "01:15". 9 s gives "00:09".
	/// </summary>
	public void AssignTime()
	{
		int remainTime = FishManager.GetInstance().GetRemainTime();

		if (remainTime < 0)
		{
			remainTime = 0;
		}

		TimeSpan ts = TimeSpan.FromSeconds(remainTime);

		string txt = "0" + ts.Minutes;

		if (ts.Seconds < 10)
		{
			txt = txt + ":0" + ts.Seconds;
		}
		else
		{
			txt = txt + ":" + ts.Seconds;
		}

		remainTimeTxt_.text = txt;
	}

	private void RefreshCannon()
	{
		int remainBullet = FishManager.GetInstance().GetFishInfo().GetRemainBullet();

		bulletLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_remain_bullet"), remainBullet.ToString());

		// Example: 30 of 50 bullets left gives 0.6. The 1f factors force float division.
		bulletSlider_.value = 1f * remainBullet / (1f * maxBullet_);
	}

    public void OnKnapsackBtn()
	{
        // The knapsack button only pauses the game here.
        FishManager.GetInstance().Pause(true);
	}

    private void GetNumNameStr()
    {
        targetNameLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_score_name");
    }
}
