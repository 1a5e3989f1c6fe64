/*
 * Registers BattleFinished with the player model's finish-game delegates at Start. When it runs,
 * BattleFinished builds a JSON result that wraps the battle context's data, adds the battle logs
 * and an isVideo value of 1, and then yields for one frame.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 模拟平台战报结果返回
/// </summary>
public class TestBattleEnd : MonoBehaviour
{
    void Start()
    {
        RegisterCallBack();
    }

    protected virtual IEnumerator BattleFinished()
    {
        JsonValue result = JsonValue.Object();
        JsonValue root = TBBattleContext.GetInstance().GetJsonData();
        result.Add("root", root);
        root.Add("logs", TBBattleContext.GetInstance().GetBattleLogs());
        root.Add("isVideo", 1);
        yield return 1;
    }
    
    /// <summary>
    /// 战斗结束时的回调
    /// </summary>
    protected void RegisterCallBack()
    {
        TBDPlayerModel.GetInstance().AddFinishGameDel(BattleFinished, false, 0);
    }
}
