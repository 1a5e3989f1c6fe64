/*
 * Dialog panel that shows one line at a time with a portrait on the left or right. Create
 * instantiates the panel under the UI anchor. InitBattlePlot stores a list of StoryDialogConfig
 * and shows the first entry. Each click on the mask then either goes to an external continue
 * callback or advances to the next entry. When the list runs out, the skip callback runs, or the
 * panel destroys itself if no skip callback is set. The skip button follows the same rule, but
 * only while it is visible.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 剧情对话面板
/// </summary>
public class PlotDialogController
{
	public const string GUI_PATH = "PlotDialogPanel";
    protected LSharpBehavior mBehavior;
    protected GameObject mGameObject;
	protected GameObject mMaskObj;
	protected GameObject mSkipObj;
    protected UISprite mLeftRole;
    protected UILabel mLeftContent;
    protected UISprite mRightRole;
    protected UILabel mRightContent;

    protected List<StoryDialogConfig> mAllStoryDialogs;
    /// <summary>
    /// Index of the next entry to show; it is post-incremented whenever an entry is requested.
    /// </summary>
    protected int mCurrentIndex = 0;

    private UIEventListener.VoidDelegate mContinueCallback;
    private UIEventListener.VoidDelegate mSkipCallBack;
    public PlotDialogController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mGameObject = mBehavior.gameObject;
        BindUI();
    }

    public static PlotDialogController Create()
    {
        GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
        NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
        PlotDialogController controller = BaseBehavior.GetControllerObj<PlotDialogController>(go);
        return controller;
    }

    protected void BindUI()
    {
        mMaskObj = mBehavior.GetCtrl("texture");
        mLeftRole = mBehavior.GetSprite("left_role");
        mRightRole = mBehavior.GetSprite("right_role");
        mLeftContent = mBehavior.GetLabel("left_text");
        mRightContent = mBehavior.GetLabel("right_text");
        mSkipObj = mBehavior.GetCtrl("skip_btn");
        mSkipObj.SetActive(false);
        UIEventListener.Get(mMaskObj).onClick = OnClickContinue;
        UIEventListener.Get(mSkipObj).onClick = OnClickSkip;

        // Mode 0 matches neither side, so both portraits start hidden and no text is written.
        Refresh(0, string.Empty, string.Empty);
    }

    /// <summary>
    /// Always replaces the stored skip callback, clearing it when none is passed.
    /// </summary>
    public void SetCanSkip(bool canSkip, UIEventListener.VoidDelegate callback = null)
    {
        mSkipObj.SetActive(canSkip);
        mSkipCallBack = callback;
    }

    /// <summary>
    /// 展示剧情对话
    /// </summary>
    /// <param name="showMode">1-左边    2-右边     0-既不是左边也不是右边</param>
    /// <param name="content">对话内容</param>
    /// <param name="roleImage">对白人物的形象</param>
    public void Refresh(int showMode, string content, string roleImage)
    {
        mLeftRole.gameObject.SetActive(showMode == StoryDialogConfig.LEFT_POSITION);
        mRightRole.gameObject.SetActive(showMode == StoryDialogConfig.RIGHT_POSITION);

        // Any mode other than 1 or 2 hides both portraits and leaves the labels with their
        // previous text.
        if (showMode != StoryDialogConfig.LEFT_POSITION && showMode != StoryDialogConfig.RIGHT_POSITION)
        {
            return;
        }
        
        UISprite role = null;
        UILabel label = null;
        if (showMode == StoryDialogConfig.LEFT_POSITION)
        {
            role = mLeftRole;
            label = mLeftContent;
        }
        else
        {
            role = mRightRole;
            label = mRightContent;
        }
        label.text = content;
        // When the atlas has no sprite with the requested name, the portrait falls back to
        // "renwu".
        if (role.atlas.GetSprite(roleImage) != null)
        {
            role.spriteName = roleImage;
        }
        else
        {
            role.spriteName = "renwu";
        }
    }

    // 0:正常点击的回调，  1：点击跳过回调
    public void AddCallBack(UIEventListener.VoidDelegate callback, int inType = 0)
    {
        // 0 sets the continue callback and 1 sets the skip callback. Any other value sets the
        // continue callback and clears the skip callback.
        if (inType == 0)
        {
            mContinueCallback = callback;
        }
        else if (inType == 1)
        {
            mSkipCallBack = callback;
        }
        else
        {
            mContinueCallback = callback;
            mSkipCallBack = null;
        }
    }

    public void RemoveCallBack(int inType = 0)
    {
        if (inType == 0)
        {
            mContinueCallback = null;
        }
        else if (inType == 1)
        {
            mSkipCallBack = null;
        }
        else
        {
            mContinueCallback = null;
            mSkipCallBack = null;
        }
    }

    public void SetActive(bool active)
    {
        mGameObject.SetActive(active);
    }

    public bool IsActive()
    {
        return mGameObject.activeSelf;
    }

    public void Destroy()
    {
        // Destroyed immediately through the behavior, so later calls on this controller touch a
        // destroyed object.
        mBehavior.DestroyImmediate(mGameObject);
    }

    public void InitBattlePlot(List<StoryDialogConfig> plotData, bool inCanSkip = true)
    {
        mAllStoryDialogs = plotData;
        if (mAllStoryDialogs != null && mAllStoryDialogs.Count > 0)
        {
            mCurrentIndex = 0;
            // Shows entry 0 and leaves the index at 1. With a null or empty list, nothing is shown
            // and the index keeps its old value.
            Refresh(mCurrentIndex++);
        }
        // Re-applies the current skip callback, so one set earlier through AddCallBack or
        // SetCanSkip survives re-initialisation.
        SetCanSkip(inCanSkip, mSkipCallBack);
    }

    // 外部调用刷新对话
    protected bool Refresh(int index)
    {
        bool result = false;
        // Returns false when the index is past the end of the list, which is how OnClickContinue
        // detects that all lines have been shown.
        if (mAllStoryDialogs != null && mAllStoryDialogs.Count > index)
        {
            StoryDialogConfig data = mAllStoryDialogs[index];
            Refresh(data.GetDialogPosition(), data.GetDialogContent(), data.GetDialogImage());
            result = true;
        }
        return result;
    }

    protected void OnClickContinue(GameObject o)
    {
        // A continue callback takes over completely: the index does not advance and the list is
        // ignored.
        if (mContinueCallback != null)
        {
            mContinueCallback(o);
        }
        else
        {
            // With 10 entries, InitBattlePlot shows entry 0 and clicks 1–9 show entries 1–9. On
            // the 10th click Refresh(10) fails, and the skip callback runs or the panel is
            // destroyed.
            if (!Refresh(mCurrentIndex++))
            {
                if (mSkipCallBack != null)
                {
                    mSkipCallBack(o);
                }
                else
                {
                    Destroy();
                }
            }
        }
    }

    protected void OnClickSkip(GameObject o)
    {
        // Clicks are ignored while the skip button is hidden.
        if (!mSkipObj.activeSelf)
        {
            return;
        }

        if (mSkipCallBack != null)
        {
            mSkipCallBack(o);
        }
        else
        {
            Destroy();
        }
    }

    protected void Test()
    {
        InitBattlePlot(GetTestData(), false);
    }

    public static List<StoryDialogConfig> GetTestData()
    {
        string[] desciption = { "万恶的CTD，你再也嚣张不了多久了，今天代表月亮消灭你", "那好，你过来呀，我咬死你" };
        List<StoryDialogConfig> allLocalData = new List<StoryDialogConfig>();
        for (int i = 0; i < 10; ++i)
        {
            JsonValue jv = JsonValue.Object();
            jv.Add("id", i);
            // Even i gives position 1 (left) and odd i gives 2 (right), so position − 1 picks the
            // first string for left lines and the second for right lines.
            int position = i % 2 == 0 ? StoryDialogConfig.LEFT_POSITION : StoryDialogConfig.RIGHT_POSITION;
            string content = desciption[position - 1];
            // StoryDialogConfig treats this as a language key, so the text shown is whatever
            // LanguageManager.GetText returns for it.
            jv.Add("content", content);
            jv.Add("image", string.Empty);
            jv.Add("position", position);
            StoryDialogConfig config = new StoryDialogConfig(jv);
            allLocalData.Add(config);
        }
        return allLocalData;
    }
}
