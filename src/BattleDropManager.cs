/*
 * Chooses which character drops apply to the current battle round. The constructor reads the
 * agentDropInfo array, which holds one entry per round, and builds a BattleDrops from each.
 * UpdateBattleCount sets the round index and reselects the current entry. GetBattleDrop then looks
 * up a character's drop in that entry. It returns null when drops are disabled, data was missing,
 * or the index is out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDropManager
{
    protected const string DROP_KEY = "agentDropInfo";
    protected bool isDrop = true;
    protected BattleDrops cureDrops;
    protected BattleDrops[] allDrops;
    /// <summary>
    /// Starts at 0, so after parsing, the first round's drops are current.
    /// </summary>
    protected int curIndex;
    
    public BattleDropManager(JsonValue dropData)
    {
        ParseData(dropData);
    }
    
    public void SetIsDrop(bool flag)
    {
        isDrop = flag;
    }
    
    public BattleDrop GetBattleDrop(int modelId)
    {
        if(cureDrops != null && isDrop)
            return cureDrops.GetBattleDrop( modelId);
        return null;
    }
    
    public void UpdateBattleCount(int index)
    {
        curIndex = index;
        SynBattleDrop();
    }
    
    protected void ParseData(JsonValue dropData)
    {
        if (dropData != null && !dropData.IsNull())
        {
            dropData = dropData.Get(DROP_KEY);
            if (dropData != null && !dropData.IsNull())
            {
                int len = dropData.GetLength();
                allDrops = new BattleDrops[len];
                for (int i=0; i < len; i++)
                {
                   allDrops[i] = new BattleDrops(i, dropData.Get(i));
                }
            }
            // Runs whenever top-level data exists, even if agentDropInfo is missing. In that case
            // allDrops stays null and cureDrops becomes null.
            SynBattleDrop();
        }
    }
    
    protected void SynBattleDrop()
    {
        if( allDrops != null && curIndex >= 0 && curIndex < allDrops.Length)
        {
            cureDrops = allDrops[curIndex];
        }
        else
        {
            cureDrops = null;
        }
    }
}

/// <summary>
/// Maps character ids to drops for one round, built from a JSON object whose keys are numeric ids.
/// </summary>
public class BattleDrops
{
    protected int battleCount;
    protected Dictionary<int, BattleDrop> drops = new Dictionary<int, BattleDrop>();
    public BattleDrops(int count, JsonValue data)
    {
        battleCount = count;
        string[] keys = data.GetKeys();
        JsonValue jv = null;
        foreach(string key in keys)
        {
            // A key that is not an integer makes int.Parse throw. Keys that parse to the same id,
            // such as "1" and "01", leave only the last one.
            int kk = int.Parse(key);
            jv = data.Get(key);
            
            BattleDrop bd = new BattleDrop(kk, jv);
            drops[kk] = bd;
        }
    }
    
    public int GetBattleCount()
    {
        return battleCount;
    }
    
    public BattleDrop GetBattleDrop(int charactorId)
    {
        if( drops.ContainsKey(charactorId))
            return drops[charactorId];
        return null;
    }
}
