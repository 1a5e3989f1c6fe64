/*
 * Base behaviour for an NGUI panel that UIManager keeps on a stack. Awake sets up an optional
 * fade-in and an optional separate manager, closes or hides the panels under it and registers
 * itself with UIManager. It then starts NextFrameStep, which runs openAction and then NextFrame.
 * End starts the close: it fires "End", then EndImpl runs closeAction and the optional fade-out,
 * pops the panel and calls DestroyImpl, either at once or when the fade tween ends. Named events
 * pass through eventCache_ to listeners added with AddEventListener. MoveOut/MoveIn, Hide/Restore
 * and DisableTouch/EnableTouch are pairs whose second call uses state saved by the first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class UIComponent : MonoBehaviour
{
    public string id = string.Empty;
    public UIAniAction openAction;
    public UIAniAction closeAction;

    public bool isBuildNewManager = false; //使用新的Manager（点了item就不影响按钮的Manager）
    public bool isCloseUnderPanel = false;  //同时只显示一个panel，直接关闭underPanel
    public bool isHideUnderPanel = false;  //同时只显示一个panel，直接会隐藏下面的UI （能连续隐藏直到return true）
    public bool isUnLoad = false;
    public bool isWith3D = false;
    public bool isClose3DUI = false;
    public bool isFade = false;
    public bool isBasePanel = false;
    public bool isBattleUI = false;
    public bool isBlur = false;
    public bool isCanHidePanel = false;

    /// <summary>
    /// Event dispatcher bound to this object; ResetEventCache replaces it, which drops every
    /// listener added before.
    /// </summary>
    protected GUIEvent eventCache_ = new GUIEvent();
    protected List<GameObject> m3DModels = new List<GameObject>();
    /// <summary>
    /// True only when Awake built a new manager; End then destroys that manager and skips the
    /// normal close.
    /// </summary>
    private bool mIsBuiltNewManager = false;
    protected bool isInitAniming = false;
    /// <summary>
    /// Set by End so later End calls return at once.
    /// </summary>
    protected bool isClosed_ = false;
    /// <summary>
    /// Colliders captured by DisableTouch; EnableTouch turns on only this captured set.
    /// </summary>
    protected BoxCollider[] boxColliders;
    protected bool mIsMoveOut = false;
    /// <summary>
    /// Panels that were enabled at MoveOut; MoveIn enables exactly these again.
    /// </summary>
    protected List<UIPanel> mEnablePanels = new List<UIPanel>();
	protected List<BoxCollider> dontDisableList=new List<BoxCollider>();
    protected PlayerModel[] allRenders;
    /// <summary>
    /// Layer name saved by Hide for Restore; while empty, Restore does nothing.
    /// </summary>
    private string mCacheLayer = string.Empty;
    /// <summary>
    /// Layer the panel is switched to while hidden.
    /// </summary>
    private const string LAYER_HIDE = "Water";

    // 支持一个UI有自己的销毁方法
    public SystemDelegate.VoidDelegate customDestroy;
    public bool IsUnclosePanel = false;
    private TweenAlpha tweenAlpha;

    /// <summary>
    /// Activating the copy lets Awake run; the result is null if the prefab has no UIComponent.
    /// </summary>
    public static UIComponent Create(GameObject preObj)
    {
        GameObject go = GameObject.Instantiate(preObj);
        go.SetActive(true);
        UIComponent cpn = go.GetComponent<UIComponent>();
        return cpn;
    }

    public void Awake()
    {
        // Fades from alpha 0 to 1 over 0.35 seconds; EndImpl plays the same tween in reverse for
        // the fade-out.
        if (isFade==true)
        {
            tweenAlpha = BJUtility.AddComponentIfNull<TweenAlpha>(gameObject);
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.duration = 0.35f;
            tweenAlpha.enabled = true;
            tweenAlpha.PlayForward();
        }

        // Skipped while a guide runs; mIsBuiltNewManager then stays false and End closes normally.
        if (isBuildNewManager && !GuideManager.Instance.IsGuiding())
        {
            mIsBuiltNewManager = true;
            UIManager.BuildNewUIManager();
        }

        eventCache_.SetGameObject(this.gameObject);
        if (isCloseUnderPanel)
        {
            // This runs before this panel is pushed, so PeakUIComponent returns the panel that is
            // on top now; it is closed one frame later.
            if (UIManager.GetInstance().GetUICount() > 1)
            {
                var lastPanel = UIManager.GetInstance().PeakUIComponent();
                StartCoroutine(DelayCloseUI(lastPanel));
            }
        }

        if (isHideUnderPanel)
        {
            if (UIManager.GetInstance().GetUICount() > 0)
            {
                // Hides stacked panels in the stack's iteration order and stops after the first
                // one that hides its own under panels, since those are already hidden.
                foreach (var v in UIManager.GetInstance().GetUIStack().Values)
                {
                    StartCoroutine(DelayHideUI(v));
                    if (v.isHideUnderPanel)
                    {
                        break;
                    }
                }
            }
        }

        // Base panels are stored on their own and never pushed on the stack.
        if (!isBasePanel)
        {
            UIManager.GetInstance().PushUIComponent(this);
        }
        else
        {
            UIManager.GetInstance().SetBasePanel(this);
        }

        // Started on GameManager rather than this object, so the check does not depend on this
        // panel's own coroutines.
        GameManager.GetInstance().StartCoroutine(CloseSelfInGuide(this));

        if (openAction != null)
        {
            openAction.OnPanelStart();
        }
        StartCoroutine(NextFrameStep());

        // Zeroes the local x rotation and keeps y and z.
        Vector3 localEulerAngles = transform.localEulerAngles;

        localEulerAngles.x = 0;

        transform.localEulerAngles = localEulerAngles;
    }

    private IEnumerator CloseSelfInGuide(UIComponent uiComponnent)
    {
        yield return new WaitForSeconds(0.5f);
        if (uiComponnent != null && GuideManager.Instance.IsGuiding())
        {
            // "(Clone)" is removed from the name because Instantiate appends it to copies.
            if (uiComponnent.gameObject.name.Replace("(Clone)", string.Empty) == "PlayerUpgradePanel" || uiComponnent.gameObject.name.Replace("(Clone)", string.Empty) == "StoryQuickBattlePanel" || uiComponnent.gameObject.name.Replace("(Clone)", string.Empty) == "StoryQuickBattlePanel1")
            {
                uiComponnent.CloseImmediately();
            }
        }
    }

    private IEnumerator DelayCloseUI(UIComponent panel)
    {
        // Yielding 1 waits a single frame.
        yield return 1;
        if (panel != null)
        {
            panel.End();
            Debug.Log("end the panel");
        } 
    }

    private IEnumerator DelayHideUI(UIComponent panel)
    {
        yield return 1;
        if (panel!=null)
        {
            panel.Hide();
        }
    }

    public void ResetEventCache()
    {
        eventCache_ = new GUIEvent();
        eventCache_.SetGameObject(this.gameObject);
    }

    public void MoveOut(bool isChangeToBattle = false)
    {
        if (mIsMoveOut)
        {
            return;
        }
        transform.GetComponent<UIPanel>().anchorOffset = true;
        // Records which panels are enabled now; when not switching to battle they are disabled
        // straight away.
        var panels = gameObject.GetComponentsInChildren<UIPanel>();
        mEnablePanels.Clear();
        foreach (var panel in panels)
        {
            if (panel.enabled)
            {
                mEnablePanels.Add(panel);
                if (!isChangeToBattle)
                {
                    panel.enabled = false;
                }
            }
        }
        if (isChangeToBattle)
        {
            // An inactive object cannot start coroutines, so that case moves and disables at once
            // instead of after the 0.1 second delay.
            if (gameObject.activeSelf)
            {
                StartCoroutine(DelayDisablePanel());
            }
            else
            {
                Vector3 pos = transform.position;
                // Parks the panel at x and y 10000 and keeps its z.
                transform.position = new Vector3(10000, 10000, pos.z);
                for (int i = 0; i < mEnablePanels.Count; i++)
                {
                    mEnablePanels[i].enabled = false;
                }
            }
        }
        else
        {
            Vector3 pos = transform.position;
            transform.position = new Vector3(10000, 10000, pos.z);
        }
        // Set even while the delayed battle path is still pending, so a second MoveOut returns
        // early.
        mIsMoveOut = true;
    }

    private IEnumerator DelayDisablePanel()
    {
        yield return new WaitForSeconds(0.1f);
        Vector3 pos = transform.position;
        transform.position = new Vector3(10000, 10000, pos.z);
        for (int i = 0; i < mEnablePanels.Count; i++)
        {
            mEnablePanels[i].enabled = false;
        }
    }

    public void MoveIn()
    {
        // MoveIn sets local x and y to 0 rather than restoring the position held before MoveOut.
        Vector3 pos = transform.localPosition;
        transform.GetComponent<UIPanel>().anchorOffset = false;
        transform.localPosition = new Vector3(0, 0, pos.z);
        foreach (UIPanel panel in mEnablePanels)
        {
            // Panels may have been destroyed while moved out.
            if (panel != null)
            {
                panel.enabled = true;
            }
        }
        mIsMoveOut = false;
    }

    public bool IsMoveOut()
    {
        return mIsMoveOut;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// isInitAniming stays true while the open animation runs; without one, NextFrame waits two
    /// frames.
    /// </summary>
    public IEnumerator NextFrameStep()
    {
        if (openAction != null)
        {
            isInitAniming = true;
            yield return StartCoroutine(openAction.Execute());
            isInitAniming = false;
        }
        else
        {
            yield return 1;
            yield return 1;
        }
        NextFrame();
    }

    public virtual void NextFrame()
    { 
        if (isClose3DUI)
        {
            if (isFade)
            {
                // With fade on, the 3D camera is switched off only when the fade-in tween
                // finishes.
                tweenAlpha.SetOnFinished(Close3DUI);
            }
            else
            {
                Close3DUI();
            }
        }
        eventCache_.TrigerEvent("NextFrame");
    }

    void Close3DUI()
    {
        UIManager.GetInstance().Enable3DCamera(false);
    }

    public void CloseOpenAnim()
    {
        Destroy(openAction);
        openAction = null;
    }

    /// <summary>
    /// Both Close methods destroy the action component and null the field; with closeAction null,
    /// EndImpl skips the close animation.
    /// </summary>
    public void CloseCloseAnim()
    {
        Destroy(closeAction);
        closeAction = null;
    }

    public bool IsInitAniming()
    {
        return isInitAniming;
    }

	public void AddColliderDontDisable(BoxCollider collider)
	{
		dontDisableList.Add(collider);
	}

    public void DisableTouch()
    {
        HandleEnable(false);
    }

    public void EnableTouch()
    {
        HandleEnable(true);
    }

    protected void HandleEnable(bool isEnable)
    {
        if (!isEnable)
        {
           // Colliders are collected again on each disable; those in dontDisableList keep their
           // current state.
           boxColliders = transform.GetComponentsInChildren<BoxCollider>();
           foreach (var c in boxColliders)
				{
					if(dontDisableList.Contains(c))
							continue;
					c.enabled = isEnable;
				}
        }
        else
        {
            // EnableTouch before any DisableTouch does nothing, because boxColliders is still
            // null.
            if (boxColliders != null)
            {
               foreach (BoxCollider c in boxColliders)
                        if(c != null)
                      {
                            if(dontDisableList.Contains(c))
                            {
                                continue;
                            }
          					c.enabled = isEnable;
                      }
            }
        }
    }

    public virtual void OnResume()
    {
        if (isClose3DUI)
        {
            UIManager.GetInstance().Enable3DCamera(false);
        }
        eventCache_.TrigerEvent("OnResume");
    }

    public virtual void End()
    {
        // Repeated End calls return here; the new-manager branch returns before isClosed_ is set
        // and fires no events.
        if (isClosed_) return;
        if (IsUnclosePanel)
        {
            UIManager.GetInstance().RemoveUnClosePanel(this.gameObject);
        }

        if (mIsBuiltNewManager)
        {
            UIManager.DestroyUIManager();
            return;
        }
        eventCache_.TrigerEvent("End");
        isClosed_ = true;
        // The teardown continues over later frames; isClosed_ is already set, so End cannot start
        // it twice.
        StartCoroutine(EndImpl());
        EventNotificationCenter.GetInstance().Broadcast("ui_close");
    }

    public bool IsClose()
    {
        return isClosed_;
    }

    /// <summary>
    /// Skips the close animation, the fade and the "End" event, and destroys at once.
    /// </summary>
    public void CloseImmediately(bool isFromCloseAll = false)
    {
        UIManager.GetInstance().PopUIComponent(this, isFromCloseAll);
        DestroyImpl();
    }

    private IEnumerator EndImpl()
    {
        if (closeAction != null)
        {
            yield return StartCoroutine(closeAction.Execute());
            // Touch is disabled only after the close animation has run.
            DisableTouch();
        }
        // Both branches run the same fade-out; only a 3D-closing panel switches the 3D camera back
        // on.
        if (isClose3DUI)
        {
            UIManager.GetInstance().Enable3DCamera(true);
            if (isFade)
            {
                tweenAlpha.SetOnFinished(DestroyImpl);
                tweenAlpha.enabled = true;
                tweenAlpha.PlayReverse();
                Delete3DUI();
            }
        }
        else
        {
            if (isFade)
            {
                tweenAlpha.SetOnFinished(DestroyImpl);//delayDestroy
                tweenAlpha.enabled = true;
                tweenAlpha.PlayReverse();
                Delete3DUI();
            }
        }
        // The panel is popped before it is destroyed; with fade on, destruction waits for the
        // tween callback.
        UIManager.GetInstance().PopUIComponent(this, false);
        // When only the base panel remains and the scene manager reports a return from battle, the
        // main scene is loaded and the destroy step below is skipped.
        if (!isBattleUI && UIManager.GetInstance().IsBasePanel() && HTSceneManager.GetInstance().IsBackToMain() && HTSceneManager.GetInstance().IsBattleScene())
        {
            var mainScene = new MainScene();
            mainScene.Init();
            //goto mainScene
            HTSceneManager.GetInstance().LoadScene(mainScene);
            yield break;
        }
        // With fade on, the panels this one hid are restored now, and DestroyImpl follows when the
        // tween ends.
        if (!isFade)
        {
            DestroyImpl();
        }
        else
        {
            if (isHideUnderPanel) {
                foreach(UIComponent v in UIManager.GetInstance().GetUIStack().Values)
                {
                    v.Restore();
                    if (v.isHideUnderPanel)
                    {
                        break;
                    }
                }
            }
        }
    }

    void Delete3DUI()
    {

        // Turns off the PlayerModel children as the fade-out starts.
        allRenders = transform.GetComponentsInChildren<PlayerModel>();

        foreach (var r in allRenders)
        {
            if (r == null) continue;

            r.gameObject.SetActive(false);

        }
    }
    // hide ugly graph
    public void Hide()
    {
        // Saves the current layer name so that Restore can switch back to it.
        mCacheLayer = LayerMask.LayerToName(gameObject.layer);
        // swicth waterLayer
        BJUtility.ChangeLayer(gameObject, LAYER_HIDE, true);
    }

    public void Restore()
    {
        if (!string.IsNullOrEmpty(mCacheLayer))
        {
            BJUtility.ChangeLayer(gameObject, mCacheLayer, true);
        }
    }

    public UIPanel GetPanel()
    {
        return gameObject.GetComponent<UIPanel>();
    }

    /// <summary>
    /// The root panel's depth is then set to exactly curDepth.
    /// </summary>
    public void SetDepth(int curDepth)
    {
        NGUITools.AdjustDepth(gameObject, curDepth);
        GetPanel().depth = curDepth;
    }

    protected virtual void DestroyImpl()
    {
        eventCache_.TrigerEvent("DestroyImpl");
        if (isHideUnderPanel)
        {
            foreach (UIComponent v in UIManager.GetInstance().GetUIStack().Values)
            {
                v.Restore();
                if (v.isHideUnderPanel)
                {
                    break;
                }
            }
        }
        // Detaching the panel and scaling it to zero hides it at once, before Destroy takes effect
        // or even when customDestroy does not destroy it.
        transform.parent = null;
        transform.localScale = new Vector3(0, 0, 0);
        eventCache_.RemoveAllListener();
        // A customDestroy handler replaces Destroy and also skips the asset unload.
        if (customDestroy != null)
        {
            customDestroy();
        }
        else
        {
           Destroy(gameObject);
		   if (isUnLoad)
		   {
				UIManager.GetInstance().UnloadUnusedAssets();
		   }
        }
    }

    /// <summary>
    /// ID names the listener so that RemoveEventListener can remove it later.
    /// </summary>
    public void AddEventListener(string eventName, GUIEvent.FrameDelegate func, string ID)
    {
        eventCache_.AddEventListener(eventName, func, ID);
    }

    public void RemoveEventListener(string eventName, string ID)
    {
        eventCache_.RemoveEventListener(eventName, ID);
    }

    public bool IsWith3D()
    {
        return isWith3D;
    }

    [ContextMenu("Clear Label")]
    public void ClearLabel()
    {
        if (null == gameObject) return;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
        if (labels == null) return;
        foreach (UILabel l in labels)
        {
            if (l == null) continue;
            l.text = string.Empty;
        }
    }
    private static string NULL_PANEL_PATH = "GUI/NullPanel";
}
