/*
 * Shows the defeat panel for dungeon battles. The constructor binds the title, the retry and
 * confirm text pairs and buttons, and builds four improve entries. It also subscribes to
 * "battle_end_close" so that notification closes the panel just like the confirm button. Both
 * Create overloads store the battle type in a static field, with -1 when none is given; only the
 * handler overload calls Init, which keeps the handler. OnConfirm hides the battle camera,
 * destroys the panel and runs every delegate added with AddConfirmDele, while OnRetry is an empty
 * virtual for subclasses.
 */
using UnityEngine;
namespace BattleUI
{
public class DungeonBattleLoseEndController
{
    protected const string BATTLEEND_PATH = "battle_lose_panel";
    protected const string BATTLE_UI_CONFIRM = "confirm_title";
    protected const string BATTLE_UI_RETRY = "battle_ui_retry";
    protected const string BATTLE_CONFIRM_BTN = "confirm_btn";
    protected const string BATTLE_RETRY_BTN = "retry_btn";
    protected const string BATTLE_TITLE_LAB = "title_label";
    protected const string SUIT_IMPROVE_BUILDING = "86109";
    protected GameObject mPreImproveItemObj;
    protected GameObject mPreImproveItemLockObj;
    protected UITable mImproveContainer;
    protected UILabel mTitleLab;

    protected LSharpBehavior mBehavior;
    protected GameObject mGameObject;
    /// <summary>
    /// This is static and shared by every instance. Create writes it before the panel is
    /// instantiated, and each later Create overwrites it for any panel still open.
    /// </summary>
    protected static int mBattleType;
    protected BaseBattleSceneHandler mHandler;
    protected SystemDelegate.VoidDelegate mConfirmDele;
    protected BJLanguageTextPair[] mButtons = new BJLanguageTextPair[2];
    public DungeonBattleLoseEndController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mGameObject = mBehavior.gameObject;
        // Index 0 is retry and index 1 is confirm. Both are refreshed at the end of the
        // constructor, after the buttons are wired.
        mButtons[0] = mBehavior.GetTextPair(BATTLE_UI_RETRY);
        mButtons[1] = mBehavior.GetTextPair(BATTLE_UI_CONFIRM);
       
        GameObject confirmBtn = mBehavior.GetCtrl(BATTLE_CONFIRM_BTN);
        GameObject retryBtn = mBehavior.GetCtrl(BATTLE_RETRY_BTN);
        mPreImproveItemObj = mBehavior.GetCtrl("pre_improve_item_obj");
        mPreImproveItemLockObj = mBehavior.GetCtrl("pre_improve_item_lock_obj");
        mImproveContainer = mBehavior.GetTabel("improve_container");
        mTitleLab = mBehavior.GetLabel(BATTLE_TITLE_LAB);
        mTitleLab.text = LanguageManager.GetInstance().GetText("battle_lose_title_lab");
        OnLoadImproveItems();
        UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        UIEventListener.Get(retryBtn).onClick = OnRetry;

        // Paired with RemoveListener in OnDestroy. While registered, any "battle_end_close"
        // broadcast closes the panel through OnConfirm.
        EventNotificationCenter.GetInstance().AddListener("battle_end_close", Confirm);

        foreach (BJLanguageTextPair item in mButtons)
        {
            item.Refresh();
        }
    }

    public static DungeonBattleLoseEndController Create()
    {
        // -1 marks "no battle type". This overload skips Init, so the handler field stays null.
        mBattleType = -1;
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(BATTLEEND_PATH);
        NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
        DungeonBattleLoseEndController controller = panelObj.GetControllerObj<DungeonBattleLoseEndController>();
        return controller;
    }

    public static DungeonBattleLoseEndController Create(BaseBattleSceneHandler handler, TBBattleType battleType)
    {
        mBattleType = (int)battleType;
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(BATTLEEND_PATH);
        NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
        DungeonBattleLoseEndController controller = panelObj.GetControllerObj<DungeonBattleLoseEndController>();
        controller.Init(panelObj, handler);
        return controller;
    }
    public void Confirm()
    {
        OnConfirm(null);
    }
    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("battle_end_close", Confirm);
    }

    protected virtual void Init(GameObject obj, BaseBattleSceneHandler handler)
    {
        mHandler = handler;
       
    }
    
    public void AddConfirmDele(SystemDelegate.VoidDelegate confirmDele)
    {
        // The += combines delegates, so repeated calls accumulate. On confirm they run in the
        // order they were added.
        mConfirmDele += confirmDele;
    }

    public virtual void OnRetry(GameObject o)
    {

    }

    public virtual void OnConfirm(GameObject o)
    {
        CameraManager.GetInstance().cameraNode.SetActive(false);
        // Destroy is deferred to the end of the frame, so the delegates below still run on a live
        // object.
        GameObject.Destroy(mBehavior.gameObject);
        if (mConfirmDele != null)
            mConfirmDele();

    }
    protected void OnLoadImproveItems()
    {
        bool isUnlock = true;
        // Four entries are created with indices 0 to 3. The flag is set true on every pass, so
        // each entry uses the unlocked template and is created as unlocked.
        for (int i = 0; i < 4; i++)
        {
            isUnlock = true ;
            ImproveItemController itemController =
                ImproveItemController.Create(mImproveContainer.gameObject, isUnlock ? mPreImproveItemObj : mPreImproveItemLockObj, i, isUnlock);
        }
        // The table is repositioned once, after all four entries exist.
        mImproveContainer.Reposition();
        
    }
}
}
