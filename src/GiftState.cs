/*
 * Ten gift opening states valued zero to nine. The first four cover each combination of talent and
 * coin being met or not. The rest cover all unlocked, interval level exceeded, never opening, and
 * two may-open cases split by coin.
 */
using UnityEngine;

public enum GiftState
{
    open_talentMeet_CoinMeet = 0,       // 能开（两个都满足）
    open_talentDissatisfy_CoinMeet,     // 要在开一次（counter金币满足，talent不满足）
    open_talentMeet_CoinDissatisfy,     // 能开（两个都满足）,要在开一次（counter金币不满足，talent满足）
    open_talentDissatisfy_CoinDissatisfy,// 能开（两个都满足）,要在开两次（两个都不满足）
    open_allMeet,                       // 名望开启条件，（不用访问，所有都解锁，counter不满足，talent满足，会变成这个）
    open_intervalLvDissatisfy_CoinMeet, // 超出间隔等级开
    open_intervalLvDissatisfy_CoinDissatisfy,   // 超出间隔 
    cannotOpen,                         // 今生不开了
    mayOpen_CoinMeet,                   // 情义开（要满足金币）
    mayOpen_CoinDissatisfy,             // 情义不开（不满足金币）
}
