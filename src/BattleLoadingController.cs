/*
 * Drives the battle loading panel. Create instantiates the "loading_panel" asset under a parent
 * object and fetches its controller. The constructor calls BindUI, which binds the tip label and
 * the image container and then calls Init. When the scene manager reports that a scene is loading,
 * Init gets a tip text and an image asset name from LoadingDataManager, and RefreshUI shows both.
 */
using UnityEngine;
/// <summary>
/// 战斗加载界面
/// </summary>
public class BattleLoadingController
{
    public const string BATTLELOADING = "loading_panel";
    protected const string LOADING_TIPS = "loading_tips";
    protected const string LOADING_IMAGE = "loading_image";
    protected LSharpBehavior mBehavior;
    protected UILabel mLoadingTips;
    protected GameObject imageTexture;

	public BattleLoadingController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        BindUI();
    }

    public static BattleLoadingController Create(GameObject parentObj)
    {
        GameObject go = AssetBundleLoad.Instance.CreateGameObject(BATTLELOADING);
        NGUIUtility.SetParent(go, parentObj);
        BattleLoadingController controller = BaseBehavior.GetControllerObj<BattleLoadingController>(go);
        return controller;
    }
    /// <summary>
    /// Does nothing unless a scene is loading. Because the method is public, each call made while
    /// loading instantiates another image object under imageTexture.
    /// </summary>
    public void Init()
    {
        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            string tipText = Base.LoadingDataManager.GetInstance().GetLoadingValu(true);
            string imageName = Base.LoadingDataManager.GetInstance().GetLoadingValu(false);
            RefreshUI(tipText, imageName);
        }
    }

    protected void BindUI()
    {
        mLoadingTips = mBehavior.GetLabel(LOADING_TIPS);
        imageTexture = mBehavior.GetCtrl(LOADING_IMAGE);
        // Init runs only after both UI fields are bound, which RefreshUI needs.
        Init();
    }

    protected void RefreshUI(string tipText, string imageName)
    {
        mLoadingTips.text = tipText;

        // imageName is used as an asset name: a new object is instantiated from it and parented
        // under the image container.
        GameObject go = AssetBundleLoad.Instance.CreateGameObject(imageName);
        NGUIUtility.SetParent(go, imageTexture);
    }
}
