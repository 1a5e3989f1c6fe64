/*
 * Builds the bottom panel for a unit. Create loads the base panel prefab from the asset bundle,
 * parents a copy under the shared bottom container, and initialises the UnitUIModel component on
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitUIModel : LSharpBehavior
{
    public GameObject container;

    protected string mUnitId;
    protected string mUnitType;

    protected List<GameObject> mOpObjs = new List<GameObject>();

    private const string BASE_PANEL = "BottomBasePanel";
    private const string BOTTOM_PANEL_NAME_PREFIX = "bottom_panel_";

    public static UnitUIModel Create(string unitId)
    {
        GameObject bottomContainer = BasePanelController.GetInstance().GetBottomContainer();
        GameObject basePanel = AssetBundleLoad.Instance.LoadObject <GameObject>(BASE_PANEL, ".prefab");
        GameObject panelObj = NGUITools.AddChild(bottomContainer, basePanel);
        UnitUIModel model = panelObj.GetComponent<UnitUIModel>();
        // The prefab must carry a UnitUIModel component, since Init is called on the result
        // without a check.
        model.Init(unitId);

        return model;
    }

    protected void Init(string unitId)
    {
        mUnitId = unitId;

        // With an empty id the unit lookup is skipped, so mUnitType stays null and the object
        // keeps its prefab name; type "X" would rename it to bottom_panel_X.
        if (mUnitId != string.Empty)
        {
            mUnitType = UnitManager.GetInstance().GetUnitInfo(mUnitId).GetUnitType();
			gameObject.name = BOTTOM_PANEL_NAME_PREFIX + mUnitType;
        }

        gameObject.AddComponent<GuidePause>();
    }

    void OnDisable()
    {
        GuidePause comp = gameObject.GetComponent<GuidePause>();
        // Resets the done flag on the GuidePause added in Init, so it does not stay set across a
        // disable.
        comp.IsDone = false;
    }

    public void PlayBottomAnim()//建筑底面板起飞
    {
        CallMethod("PlayBottomAnimation", true);
    }

    public string GetUnitId()
    {
        return mUnitId;
    }

    public string GetUnitType()
    {
        return mUnitType;
    }

    public List<GameObject> GetOpButtons()
    {
        // Returns the live list, not a copy, so changes by callers alter this model's buttons.
        return mOpObjs;
    }

}
