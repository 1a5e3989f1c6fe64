using UnityEngine;

/// <summary>
/// preStart is 0, so a fresh default value is the pre-battle state.
/// </summary>
public enum BattleCtrlState
{
    preStart,    //战斗前状态
    start,      //战斗开始状态
    gameBeginLoop,  //回合开始状态
    gameUpdateLoop,  //回合进行中状态
    gameEnd,     //回合结束状态
}
