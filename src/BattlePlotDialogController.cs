/*
 * Shows a story dialog before a battle. Init registers StartBattleImpl and OnFinishGame with
 * TBDPlayerModel. StartBattleImpl opens the dialog through ShowDialog, then waits frame by frame
 * until OnDialogEnd sets mDialogEnd. The PlotDialogController panel is created on first use and
 * reused after that. Test loads it with PlotDialogController's test data and makes it skippable,
 * with OnDialogEnd as the skip callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 战斗前剧情
/// </summary>
public class BattlePlotDialogController
{
    protected PlotDialogController mDialog;
    protected MainPlotConfig mConfig;
    protected bool mDialogEnd;
    protected int mScentType = -1;
    protected int mStoryId = -1;
    /// <param name="sceneType">想用用该配置文件指定的场景 如果没有设置则使用关卡ID指定</param>
    /// <param name="storyId"></param>
    public BattlePlotDialogController(int sceneType, int storyId)
    {
        mScentType = sceneType;
        mStoryId = storyId;
        Init();
    }

    protected void Init()
    {
        TBDPlayerModel.GetInstance().AddStartBattleDel(StartBattleImpl, true);
        TBDPlayerModel.GetInstance().AddFinishGameDel(OnFinishGame, true, 1);
    }

    protected IEnumerator StartBattleImpl(int i)
    {
        mConfig = GetPlotConfig(i);
        mDialogEnd = ShowDialog();
       
        // The coroutine yields one frame at a time here, so the battle-start step it was
        // registered for does not finish until OnDialogEnd runs.
        while (!mDialogEnd)
        {
            yield return 1;
        }
        
        mConfig = null;
    }

    protected IEnumerator OnFinishGame()
    {
        yield return 1;
    }

    /// <summary>
    /// Registered as the panel's skip callback in Test. PlotDialogController calls it both when
    /// skip is clicked and when a continue click runs past the last line, and this method hides the
    /// panel rather than destroying it.
    /// </summary>
    public void OnDialogEnd(GameObject o)
    {
        mDialogEnd = true;
        mDialog.SetActive(false);
    }

    protected bool ShowDialog()
    {
        Test();
        return false;
    }

    protected MainPlotConfig GetPlotConfig(int level)
    {
        return null;
    }

    protected void Test()
    {
        // Creates the panel only on first use; later calls reactivate and refill the same
        // instance.
        mDialog = mDialog == null ? PlotDialogController.Create() : mDialog;
        mDialog.SetActive(true);
        List<StoryDialogConfig> plotData = PlotDialogController.GetTestData();
        bool canSkip = true;
        // InitBattlePlot keeps the panel's existing skip callback, so the SetCanSkip call that
        // follows is what attaches OnDialogEnd.
        mDialog.InitBattlePlot(plotData, canSkip);
        mDialog.SetCanSkip(canSkip, OnDialogEnd);
    }
}
