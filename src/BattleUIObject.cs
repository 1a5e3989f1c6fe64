/*
 * Builds and drives the status UI for one battle view agent: buffs, HP, AP, level and nature.
 * Create instantiates a prefab under the agent's bar object or the UI anchor, or hands bosses to
 * CreateBossUIObject. Init wires every control to the agent and subscribes to its layer-change
 * delegate, and Destory removes that subscription. Each frame, Update mirrors the agent's active
 * state and moves UI-layer, non-boss bars over the model.
 */
using UnityEngine;

public class BattleUIObject : MonoBehaviour {
    protected const string BOSS_UI_OBJECT = "boss_ui_object";
    protected const string BOSS_UI_MOUNT = "boss_ui_top_mount";

    public const string NATURE_FORMAT = "nature_{0}";

    TBDViewAgent mViewAgent;

    public BuffPanelController buffCtrl;
    public TBDCharactorBloodBar hpCtrl;
    public TBDAPProgressBar apCtrl;
    public UISprite bloodForeCtrl;

    public bool isUILayer = false;
    public Camera camera3D;
    public Camera camera2D;

    public Transform modelMount;
    public Transform uiObject;
    public Vector3 modelScale = new Vector3(0.01f, 0.01f, 0.01f);

    public UILabel level;
    public UISprite nature;

    #region boss
    protected bool isBoss = false;
    #endregion

    protected bool mIsShow = true;

    /// <summary>
    /// Boss agents ignore preUIObject and uiLayer. Their HP count is passed on so that a
    /// multi-segment bar can be set up.
    /// </summary>
    public static BattleUIObject Create(GameObject preUIObject,TBDViewAgent viewAgent, bool uiLayer = false) {
        GameObject barObj = null;

        bool isBoss = viewAgent.GetAgentInfo().IsBoss();
        if(isBoss) {
            int hpCount = viewAgent.GetAgentInfo().GetHpCount();
            return CreateBossUIObject(viewAgent, hpCount);
        }

        if(!uiLayer) {
            barObj = NGUITools.AddChild(viewAgent.barObj, preUIObject);
        } else {
            barObj = NGUITools.AddChild(UIManager.GetInstance().GetUIAnchor(), preUIObject);
        }

        // Uses the first BattleUIObject in the instance, including inactive children, so the
        // prefab must contain one or the index throws.
        BattleUIObject ui = barObj.GetComponentsInChildren<BattleUIObject>(true)[0];
        
        // Only bars parented to the agent's bar object are scaled by modelScale, which defaults to
        // 0.01 on each axis. Bars under the UI anchor keep their prefab scale.
        if(!uiLayer) {
            barObj.transform.localScale = ui.modelScale;
        } 
        ui.Init(viewAgent, barObj, uiLayer);
        return ui;
    }

    public static BattleUIObject CreateBossUIObject(TBDViewAgent viewAgent, int hpCount) {
        GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(BOSS_UI_OBJECT, ".prefab");
        GameObject anchor = UIManager.GetInstance().GetUIAnchor();
        // Looks for battle_panel under the UI anchor and then for the boss mount inside it. If
        // either lookup fails, the prefab goes directly under the anchor.
        GameObject mount = FindObjBJUtility.FindChild(anchor, "battle_panel");        
        if(mount != null) {
            mount = FindObjBJUtility.FindChild(mount, BOSS_UI_MOUNT);
        }
        anchor = (mount != null) ? mount : anchor;
        prefab = NGUITools.AddChild(anchor, prefab);

        BattleUIObject ui = prefab.GetComponentsInChildren<BattleUIObject>(true)[0];
        ui.InitBossUIObject(viewAgent, hpCount);
        return ui;
    }

    void SetViewAgent() {
        buffCtrl.mAgent = mViewAgent;
        hpCtrl.agent = mViewAgent;
        TBDCharactorMulBloodBar mulBlood = (hpCtrl as TBDCharactorMulBloodBar);
        if(mViewAgent.IsAttack()) {
            bloodForeCtrl.spriteName = "xuetiao_lv";
        } else {
            bloodForeCtrl.spriteName = "xuetiao_lv";
        }

        apCtrl.agent = mViewAgent;

        // The nature id fills NATURE_FORMAT, so nature 3 selects the sprite nature_3.
        int natureId = mViewAgent.GetAgentProxy().GetAgentInfo().GetNature();

        nature.spriteName = string.Format(NATURE_FORMAT, natureId);
        level.text = mViewAgent.GetAgentProxy().GetAgentInfo().GetLevel().ToString();
    }

    void InitBossUIObject(TBDViewAgent viewAgent, int hpCount) {
        mViewAgent = viewAgent;
        TBDCharactorMulBloodBar mulBlood = (hpCtrl as TBDCharactorMulBloodBar);
        if(mulBlood != null) {
            mulBlood.SetHpCount(hpCount);
        }
        hpCtrl.agent = mViewAgent;
        buffCtrl.mAgent = mViewAgent;

        apCtrl.agent = mViewAgent;

        string bossName = mViewAgent.GetAgentInfo().GetName();
        // For bosses, the level label shows the boss name instead of a level number.
        level.text = bossName;

        isBoss = true;
        mIsShow = true;
    }

    void Update() {
        if(mIsShow) {
            // While shown, the bar follows the agent's active state. A hidden bar stays inactive
            // even when the agent is active.
            gameObject.SetActive(mViewAgent.gameObject.active);
        } else {
            gameObject.SetActive(false);
        }

        if((!isUILayer)||(isBoss)) {
            // boss will do this cast self
            return;
        }

        if(modelMount != null && uiObject != null) {
            uiObject.transform.position = WorldToUI(modelMount.transform.position);
        }
    }

    protected void Init(TBDViewAgent viewAgent, GameObject inUIObject, bool uiLayer) {
        mViewAgent = viewAgent;
        GameObject inBarObj = mViewAgent.barObj;

        camera2D = CameraManager.GetInstance().camera2D;
        camera3D = CameraManager.GetInstance().camera3D;
        modelMount = inBarObj.transform;
        uiObject = inUIObject.transform;
        isUILayer = uiLayer;
        mIsShow = true;

        SetViewAgent();
        // Applies the current layer once, then registers for later changes. Destory unregisters
        // the same handler.
        OnChangeLayer(mViewAgent.IsNormalLayer());
        mViewAgent.mLayerChangeDel += OnChangeLayer;
    }

    void OnChangeLayer(bool isRecovery) {
        if(!isRecovery) {
            BJUtility.ChangeLayer(transform.parent.gameObject, "BattleEffectUI", true);
        } else {
            BJUtility.ChangeLayer(transform.parent.gameObject, "BattleUI", true);
        }
    }

    public Vector3 WorldToUI(Vector3 point) {
        // Projects the world point to screen pixels with the 3D camera, then back into 2D camera
        // space. Z is zeroed so the element stays in the UI plane.
        Vector3 screenPoint = camera3D.WorldToScreenPoint(point);
        Vector3 uiPoint = camera2D.ScreenToWorldPoint(screenPoint);
        uiPoint.z = 0;
        return uiPoint;
    }

    public void Destory() {
        // For a non-UI-layer, non-boss bar, the parent object is destroyed instead of this one.
        if(isUILayer || isBoss) {
            GameObject.DestroyImmediate(gameObject);
        } else {
            GameObject.DestroyImmediate(gameObject.transform.parent.gameObject);
        }
        mViewAgent.mLayerChangeDel -= OnChangeLayer;
    }

    public void SetShow(bool isShow) {
        mIsShow = isShow;
        // Takes effect at once instead of waiting for Update. Showing still requires the agent to
        // be active.
        gameObject.SetActive(mViewAgent.gameObject.active && isShow);
    }

    public bool IsShow() {
        return mIsShow;
    }
}
