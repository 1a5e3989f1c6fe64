/*
 * Shows the guild battle result: attacking and defending team entries in two grids, plus win and
 * loss markers on each side. Create loads the panel under the UI anchor and calls Init, which
 * reads the battle's extra data from TBBattleContext, clears both grids and creates one entry per
 * team. The arena button breaks off the battle through BattleHandleManager and ends the panel.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
public class GvgBattleEndPanelController
{
    private LSharpBehavior mBehaviour;
    private UIComponent mRoot;
    protected const string PVPBATTLEEND_PATH = "GvgBattleEndPanel";
    protected const string PVP_ARENA_BTN = "pvp_back_to_arena_btn";
    private GameObject mLeftGrid_;
    private GameObject mLeftItem_;
    private GameObject mRightGrid_;
    private GameObject mRightItem_;
    private GameObject mLeftWinResult;
    private GameObject mLeftLossResult;
    private GameObject mRightWinResult;
    private GameObject mRightLossResult;
    public GvgBattleEndPanelController(LSharpBehavior behaviour)
    {
        mBehaviour = behaviour;
        mRoot = mBehaviour.GetComponent<UIComponent>();
        GameObject btnobj = mBehaviour.GetCtrl(PVP_ARENA_BTN);
        mLeftGrid_ = mBehaviour.GetCtrl("attack_team_member_parent");
        mLeftItem_ = mBehaviour.GetCtrl("attack_team_member_item");
        mRightGrid_ = mBehaviour.GetCtrl("defend_team_member_parent");
        mRightItem_ = mBehaviour.GetCtrl("defend_team_member_item");
        mLeftWinResult = mBehaviour.GetCtrl("left_win");
        mLeftLossResult = mBehaviour.GetCtrl("left_Loss");
        mRightWinResult = mBehaviour.GetCtrl("right_win");
        mRightLossResult = mBehaviour.GetCtrl("right_Loss");

        UIEventListener.Get(btnobj).onClick = OnArena;
    }

    public static GvgBattleEndPanelController Create(GvgBattleSceneHandler handler, bool isAtkWin)
    {
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PVPBATTLEEND_PATH);
        NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
        GvgBattleEndPanelController cs = panelObj.GetControllerObj<GvgBattleEndPanelController>();
        cs.Init(isAtkWin);
        return cs;
    }

    public void OnArena(GameObject o)
    {
        BattleHandleManager.GetInstance().OnBreakGame();
        mRoot.End();
    }

    public void Init(bool isAtkWin)
    {
        JsonValue battleEndData = TBBattleContext.GetInstance().GetBattleExtendData();
        BJUtility.PurgeChildren(mLeftGrid_, false, false);
        BJUtility.PurgeChildren(mRightGrid_, false, false);
        GameObject attackParent = mLeftGrid_;
        GameObject attackItem = mLeftItem_;
        GameObject defendParent = mRightGrid_;
        GameObject defendItem = mRightItem_;
        // The winner comes from the battle data, not from the argument: "isWin" present and above
        // 0 means the attack side won, and missing or 0 means it lost.
        if (battleEndData.Get("isWin").IsNull() == false && battleEndData.Get("isWin").GetInt() > 0)
        {
            isAtkWin = true;
        }
        else
        {
            isAtkWin = false;
        }
        Debug.Log("TBBattleContext.GetInstance().IsRevert():"+TBBattleContext.GetInstance().IsRevert());
        // When the context is reverted, attackers go to the right grid and defenders to the left.
        if (TBBattleContext.GetInstance().IsRevert() == true)
        {
            attackParent = mRightGrid_;
            attackItem = mRightItem_;
            defendParent = mLeftGrid_;
            defendItem = mLeftItem_;
        }
        Debug.Log(attackParent.name);
        Debug.Log(defendParent.name);
        for (int i = 0; i < battleEndData.Get("attacks").GetLength(); i++)
        {

            JsonValue data = battleEndData.Get("attacks").Get(i);
            // Skill counts are read by the same index as the teams, so the attack skill array
            // needs an entry for every attack team; the same holds for the defends below.
            GvgBattleEndItemController cs = GvgBattleEndItemController.Create(attackParent, attackItem, data,TBBattleContext.GetInstance().GetAttacksSkill()[i]);
        }

        for (int i = 0; i < battleEndData.Get("defends").GetLength(); i++)
        {
            JsonValue data = battleEndData.Get("defends").Get(i);
            GvgBattleEndItemController cs = GvgBattleEndItemController.Create(defendParent, defendItem, data,TBBattleContext.GetInstance().GetDefendsSkill()[i]);
        }
        // Both grids are repositioned once, after all entries are created.
        mLeftGrid_.GetComponent<UIGrid>().repositionNow = true;
        mRightGrid_.GetComponent<UIGrid>().repositionNow = true;
        // Markers follow left and right only, independent of the revert: an attack win shows left
        // win and right loss, otherwise right win and left loss.
        mLeftWinResult.gameObject.SetActive(isAtkWin);
        mRightWinResult.gameObject.SetActive(!isAtkWin); 
        mLeftLossResult.gameObject.SetActive(!isAtkWin);
        mRightLossResult.gameObject.SetActive(isAtkWin);
    }
}
}
