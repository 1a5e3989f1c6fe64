/*
 * Pairs the id of the killed agent that produced a drop with the raw drop JSON, plus a flag that
 * callers set once the drop has been handled.
 */
using UnityEngine;

public class BattleDrop{

    protected int killAgentId;
    protected JsonValue drop;
    /// <summary>
    /// 是否已处理
    /// </summary>
    protected bool isHandler = false;
        
    public BattleDrop(int killId, JsonValue data)
    {
        killAgentId = killId;
        drop = data;
    }
    public int GetKillAgentId()
    {
       return killAgentId;
    }
    public JsonValue GetDrop()
    {
        return drop;
    }
    public void SetIsHandler(bool flag)
    {
        isHandler = flag;
    }
    public bool IsHandler()
    {
        return isHandler;
    }
}
