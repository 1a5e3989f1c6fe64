/*
 * Runs the fake magician panel, where the player makes wishes once the magician's magic points are
 * full. Init reads the config, requests the magician's info and shows a random welcome line. The
 * info reply sets the current points and starts a timer that adds one point per period, up to the
 * maximum. Wish buttons need full points: they reset the points to 0 locally and send the wish
 * type. The reply either grants currency items or registers a timed property change, and a failed
 * wish restores the points to full. The crystal button asks the server to refill the points unless
 * they are already full. Closing stops the timer, discards the string singleton and ends the
 * panel.
 */
using UnityEngine;

namespace Base
{
public class FakeMagicianMainController {
    /// <summary>
    /// Name of the prefab that Create instantiates.
    /// </summary>
    private const string GUI_PATH = "GuildFakeMagicianPanel";//注意路径

    private LSharpBehavior mBehavior;                // LSharp 脚本
    private UIComponent mRoot;

    private GameObject mCloseBtn;
    private GuildStandConfirmBtnController mGetDiamon;
    private GuildStandConfirmBtnController mGetCoin;
    private GuildStandConfirmBtnController mSaveWorld;
    private GuildStandConfirmBtnController mIsFool;
    private GuildStandConfirmBtnController mUseMagicCtystal;

    private UILabel mMagicDesc;
    private UILabel mMagicName;
    private UILabel mMagicValueDesc;
    private UILabel mPlayerName;
    private UIProgressBar mMagicValueBar;

    private FakeMagicianConfig mFakeMagicianConfig;

    private int mCurMp;

    //1=钻石，2=金币，3=救世界，4=你才笨
    private int mWishType;

    /// <summary>
    /// The timer is created only when the info reply arrives, so it stays null until then.
    /// </summary>
    private Timer mTimer;

    /// <summary>
    /// Rates arrive in thousandths. Example: propRate 250 becomes 0.25.
    /// </summary>
    private readonly float fakemagician_basic_num = 1000.0f;

    public FakeMagicianMainController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

        mCloseBtn = mBehavior.GetCtrl("guild_close_btn");
        mGetDiamon = new GuildStandConfirmBtnController(mBehavior, FakeMagicianLanguageString.GetInstance().fakemagician_title_iwantdiamond, OnGetDiamon, "1");
        mGetCoin = new GuildStandConfirmBtnController(mBehavior, FakeMagicianLanguageString.GetInstance().fakemagician_title_iwantcoin, OnGetCoin, "2");
        mSaveWorld = new GuildStandConfirmBtnController(mBehavior, FakeMagicianLanguageString.GetInstance().fakemagician_title_iwantsaveworld, OnSaveWorld, "3");
        mIsFool = new GuildStandConfirmBtnController(mBehavior, FakeMagicianLanguageString.GetInstance().fakemagician_title_areyoufool, OnIsFool, "4");
        mUseMagicCtystal = new GuildStandConfirmBtnController(mBehavior, FakeMagicianLanguageString.GetInstance().fakemagician_title_usemagiccrystal, OnUseMagicCrystal, "5");

        mMagicDesc = mBehavior.GetLabel("guild_desc_label");
        mMagicName = mBehavior.GetLabel("guild_magicname_label");
        mMagicValueDesc = mBehavior.GetLabel("guild_magicvaluedesc_label");
        mPlayerName = mBehavior.GetLabel("guild_playername_label");
        mMagicValueBar = mBehavior.GetCtrl("guild_magicvalue_prograssbar").GetComponent<UIProgressBar>();

        // Init runs after all labels and buttons are bound, because it writes to them.
        Init();
    }

    public static FakeMagicianMainController Create()
    {
        GameObject guildMainObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
        // The controller is taken from the object just created, through
        // BaseBehavior.GetControllerObj.
        FakeMagicianMainController ins = BaseBehavior.GetControllerObj<FakeMagicianMainController>(guildMainObj);

        return ins;
    }

    public void Start()
    {

    }

    private void Init()
    {
        mCurMp = 0;
        mFakeMagicianConfig = new FakeMagicianConfig();

        mPlayerName.text = PlayerInfo.GetInstance().GetName();

        SendGetFakeMagicianInfo();
        // Until the info reply arrives, the bar shows 0 out of the maximum.
        Refresh();

        RefreshMagicianTalk(GetMagicicanWelcomeTalk());

        UIEventListener.Get(mCloseBtn).onClick = OnClose;
    }


    public void Refresh()
    {
        mMagicValueDesc.text = (mCurMp.ToString() + "/" + mFakeMagicianConfig.magicianMaxMp.ToString());
        // Example: 3 points with a maximum of 10 show "3/10" and a bar value of 0.3. The cast to
        // float avoids integer division, which would give 0.
        mMagicValueBar.value = mCurMp / (float)mFakeMagicianConfig.magicianMaxMp;
    }

    private string GetMagicicanWelcomeTalk()
    {
        // Unity's integer Random.Range excludes its upper bound, so the key ends in a number from
        // 1 to 6.
        return FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk + Random.Range(1, 7).ToString();
    }

    /// <summary>
    /// With isKey false, the text is shown as it is; the formatted property message uses this.
    /// </summary>
    private void RefreshMagicianTalk(string key, bool isKey = true)
    {
        if (isKey)
        {
            mMagicDesc.text = GuildCommonFunc.GetLanguageString(key);
        }
        else
        {
            mMagicDesc.text = key;
        }
    }

    private void OnGetDiamon()
    {
        SendMakeWish(1);
    }

    private void OnGetCoin()
    {
        SendMakeWish(2);
    }

    private void OnSaveWorld()
    {
        SendMakeWish(3);
    }

    private void OnIsFool()
    {
        SendMakeWish(4);
    }

    private void OnUseMagicCrystal()
    {
        // A full gauge is caught on the client, so no request is sent.
        if (mCurMp >= mFakeMagicianConfig.magicianMaxMp)
        {
            GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_magicmp_max);
            return;
        }

        SendUseMagicCrystal();
    }

    private void SendGetFakeMagicianInfo()
    {
        SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_FAKEMAGICIAN_GET_INFO, GetFakeMagicianInfo, GetFakeMagicianInfoFail);
        SocketManager.GetInstance().Send(command);
    }

    private void GetFakeMagicianInfo(JsonValue jsonValue)
    {
        JsonValue TempJsonValue = jsonValue.Get("fakeMagicialInfo");

        mCurMp = TempJsonValue.Get("mp").GetInt();

        // Seconds until the next point: the period minus the time since mpTime. Anything below 0
        // is set to 1, so an overdue tick comes within a second.
        float temp_delta_time = mFakeMagicianConfig.magicianMpResumPerMin * 60f - (GameManager.GetInstance().GetCurrentTime() - TempJsonValue.Get("mpTime").GetLong());
        // Example: a rate of 5 gives a 300 s period. If 120 s have passed since mpTime, the first
        // tick comes in 180 s; if 400 s have passed, -100 is raised to 1.
        if (temp_delta_time < 0f)
        {
            temp_delta_time = 1f;
        }

        // The timer calls OnAddMp, starting after the delay computed above, and receives the full
        // period as its interval.
        mTimer = Timer.Create(mBehavior.gameObject, OnAddMp, temp_delta_time, mFakeMagicianConfig.magicianMpResumPerMin * 60f);
        mTimer.StartTimer();

        Refresh();
    }

    private void GetFakeMagicianInfoFail(JsonValue jsonValue)
    {
        GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_get_info_fail);
    }

    private void OnAddMp(float time)
    {
        // Min caps the points at the maximum. Example: with a maximum of 10, 10 points stay at 10.
        mCurMp = Mathf.Min(mCurMp + 1, mFakeMagicianConfig.magicianMaxMp);
        Refresh();
    }

    private void SendUseMagicCrystal()
    {
        SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_FAKEMAGICIAN_USE_MAGICCRYSTAL, UseMagicCrystal, UseMagicCrystalFail);
        SocketManager.GetInstance().Send(command);
    }

    private void UseMagicCrystal(JsonValue jsonValue)
    {
        // The server's value replaces the local one and is clamped to the maximum.
        mCurMp = jsonValue.Get("mp").GetInt();
        if (mCurMp > mFakeMagicianConfig.magicianMaxMp)
        {
            mCurMp = mFakeMagicianConfig.magicianMaxMp;
        }
        // The currency spent or gained is applied from the same reply.
        RewardManager.GetInstance().ProcessCurrency(jsonValue, true, false);
        Refresh();
    }

    private void UseMagicCrystalFail(JsonValue jsonValue)
    {
        int sc = jsonValue.Get("sc").GetInt();
        // A status code meaning the points were already full shows the full-points tip; every
        // other code shows the generic failure tip.
        if (sc == NetStatusCode.FAKEMAGICIAN_MP_MAX)
        {
            GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_magicmp_max);
        }
        else
        {
            GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_use_magiccrystal_fail);
        }
    }

    private void SendMakeWish(int type)
    {
        // Without full points, the magician says talk14 and no wish is sent.
        if (mCurMp < mFakeMagicianConfig.magicianMaxMp)
        {
            RefreshMagicianTalk(FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk14);
            return;
        }
        
        // The points drop to 0 before the reply, so the next Refresh shows an empty gauge.
        // MakeWishFail puts them back to full.
        mCurMp = 0;     // fake magician magic point reset.
        // The wish type is kept so MakeWish can choose its dialogue line.
        mWishType = type;

        SendMakeWish();
    }

    private void SendMakeWish()
    {
        SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_FAKEMAGICIAN_MAKE_WISH, MakeWish, MakeWishFail);
        command.AddField("type", mWishType);

        SocketManager.GetInstance().Send(command);
    }

    private void MakeWish(JsonValue jsonValue)
    {
        string rewardType = jsonValue.Get("rewardType").GetString();
        // For item rewards, wish types 1 and 2 choose a line from the first reward's type. Other
        // combinations leave the dialogue unchanged, and currency is applied in every case.
        if (rewardType.Equals("item"))
        {
            int RewardType = GetTrueItemRewardType(jsonValue);
            if (mWishType == 1)
            {
                if (RewardType == 1001)
                {
                    RefreshMagicianTalk(FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk7);
                }
                else if (RewardType == 1002)
                {
                    RefreshMagicianTalk(FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk6);
                }
            }
            else if (mWishType == 2)
            {
                if (RewardType == 1001)
                {
                    RefreshMagicianTalk(FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk8);
                }
                else if (RewardType == 1003)
                {
                    RefreshMagicianTalk(FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk9);
                }
            }
            RewardManager.GetInstance().ProcessCurrency(jsonValue, true, false);
        }
        else if (rewardType.Equals("prop"))
        {
            int propType = jsonValue.Get("nature").GetInt();
            int propRate = jsonValue.Get("propRate").GetInt();  // 1000 is 100%
            int propTimeMins = jsonValue.Get("timeMins").GetInt();
            string promoteString = string.Empty;
            string titleString = string.Empty;
            // A negative rate selects the reducing texts; a rate of zero counts as raising.
            if (propRate < 0)
            {
                promoteString = FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk11;
                titleString = FakeMagicianLanguageString.GetInstance().fakemagician_title_reduce;
            }
            else
            {
                promoteString = FakeMagicianLanguageString.GetInstance().fakemagician_tip_talk10;
                titleString = FakeMagicianLanguageString.GetInstance().fakemagician_title_promote;
            }

            // Format arguments: {0} is minutes, {1} the nature name, {2} the raise or reduce
            // title, and {3} the percentage. Example: propRate -250 becomes 0.25 and is shown as
            // "25%".
            RefreshMagicianTalk(string.Format(GuildCommonFunc.GetLanguageString(promoteString), 
                propTimeMins.ToString(), 
                GuildCommonFunc.GetLanguageString(GuildCommonFunc.GetNatureKeyFromNatureType((NatureType)propType)), 
                GuildCommonFunc.GetLanguageString(titleString),
                string.Format("{0:0%}", Mathf.Abs(propRate)/fakemagician_basic_num)), false);

            // The duration is converted to seconds and the rate is passed with its sign. Example:
            // 30 minutes and -250 become 1800 and -0.25.
            EidolonPropAdditionManager.GetInstance().RegisterPropAddition((NatureType)propType, propTimeMins * 60, propRate / fakemagician_basic_num, true);
        }
        Refresh();
    }

    private int GetTrueItemRewardType(JsonValue jsonValue)
    {
        // Only the first reward entry decides the dialogue line.
        return jsonValue.Get("rewardInfo").Get(0).Get("type").GetInt();
    }

    private void MakeWishFail(JsonValue jsonValue)
    {
        // A wish can only be sent with full points, so a failure restores them to the maximum.
        mCurMp = mFakeMagicianConfig.magicianMaxMp;
        GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_make_wish_fail);
    }

    private void OnClose(GameObject go)
    {
        if (mTimer != null)
        {
            mTimer.StopTimer();
        }
        // Any later GetInstance call builds a new instance.
        FakeMagicianLanguageString.GetInstance().Discard();
        mRoot.End();
    }
}
}
