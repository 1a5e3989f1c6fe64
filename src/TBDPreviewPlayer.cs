/*
 * Runs a skill preview scene that stages a skill event against placeholder units. The caster hero
 * goes at heroPos, placeholder attackers and defenders are placed where the event's position
 * strings are not '0', and all of them are stored in allAgents by id. When the preview controller
 * casts, the before and after state JSON is read, event targets are remapped onto the staged
 * agents, the before state is applied, the event is played, and then the after state is applied.
 * Next and Prev swap to a neighbouring preview event and rebuild the stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDPreviewPlayer : TBDBasePlayer
{
    protected BattleUI.TBDPreviewController mPreviewController;
    protected SkillPreviewEvent pSkillEvent;

    protected string beforeState;
    protected string afterState;
    /// <summary>
    /// Keys for the target-state JSON strings read from the cast event's data.
    /// </summary>
    public const string BEFORE_KEY = "beforeState";
    public const string AFTER_KEY = "afterState";

    protected int heroId;

    protected int[] attackIdArray;
    protected int[] defendIdArray;

    /// <summary>
    /// Indexes into attackIdArray and defendIdArray of the next spare placeholder to hand out when
    /// retargeting; reset for each cast.
    /// </summary>
    protected int curAckReplayIndex;
    protected int curDefReplayIndex;

    protected const int DEFAULT_DEFEND_MODEL_ID = 70009;

    protected const int DEFAULT_ATTACK_MODEL_ID = 70019;

    /// <summary>
    /// All staged view agents keyed by agent id, used to tell real targets from ids that must be
    /// remapped.
    /// </summary>
    protected Dictionary<int, TBDViewAgent> allAgents = new Dictionary<int, TBDViewAgent>();

    protected int heroPos = 2;

    protected List<int> attackIds = new List<int>();
    protected List<int> defendIds = new List<int>();

    public TBDPreviewPlayer (TBDPlayerModel model) : base(model)
    {
        // Sets the global time scale, so it affects every scaled timer while the preview runs.
        Time.timeScale = 1.7f;
        SkillPreviewEvent pEvent = SkillPreviewManager.GetInstance().GetCurPSkillEvent();
        StartBattle(pEvent);
    }


    protected void StartBattle(SkillPreviewEvent pEvent)
    {
        this.pSkillEvent = pEvent;
        InitAgents();

        mPreviewController = BattleUI.TBDPreviewController.Create(pEvent, OnSkillCast);
        mPreviewController.AddDelegate(Next, true);
        mPreviewController.AddDelegate(Prev, false);
        
    }


    protected void OnSkillCast(TBSkillEvent skillEvent)
    {
        JsonValue data = skillEvent.GetData();
        beforeState = JsonUtility.GetString(data, BEFORE_KEY,string.Empty);
        afterState = JsonUtility.GetString(data, AFTER_KEY, string.Empty);
        model_.StartCoroutine(CastSkill(skillEvent));
    }

    protected IEnumerator CastSkill(TBSkillEvent skillEvent)
    {
        List<TBDViewAgent> targets = GetTarget(skillEvent);
        mPreviewController.SetActive(false);
        // Targets are put in their before state, which includes a 0.5 second wait when any state
        // applies, before the event plays; the controller stays inactive until the after state is
        // set.
        yield return OnBeforeTargetState(targets);

        yield return model_.StartCoroutine(DoReceiveImpl(skillEvent));
        OnAfterTargetState(targets);
        mPreviewController.SetActive(true);
    }

    protected void InitAgents(int initType = 0)
    {
        //默认布局
        {
            CreateCastAgent();
            CreateTargetAgent();
        }


    }

/// <summary>
/// 构建进攻方
/// </summary>
    protected void CreateCastAgent()
    {
        attackIds.Clear();
        AgentInfo info = null;
        AgentProxy proxy = null;
        string attackPos = pSkillEvent.GetAttackPos();

        // The caster hero takes the preview event's id and nature as its model info and always
        // stands at heroPos.
        info = new AgentInfo(pSkillEvent.GetId(), 3000, pSkillEvent.GetNature());
        proxy = new AgentProxy(heroId,heroPos, info, true, false);
        TBDViewAgent viewAgent = TBDViewAgent.Create(proxy);
        model_.AddMember(viewAgent);
        allAgents[proxy.GetAgentId()] = viewAgent;
        int defaultId = 1;
        // Only the first 6 characters count and '0' marks an empty slot; example: "110100" with
        // heroPos 2 creates ids 1, 2 and 3 at positions 0, 1 and 3.
        for (int i = 0; i < attackPos.Length && i < 6;i++ )
        {
            if(i != heroPos && attackPos[i] != '0')
            {
                attackIds.Add(defaultId);
                info = new AgentInfo(DEFAULT_ATTACK_MODEL_ID, 5000000, 2);
                proxy = new AgentProxy(defaultId, i, info, true, false);
                viewAgent = TBDViewAgent.Create(proxy);
                model_.AddMember(viewAgent);
                allAgents[proxy.GetAgentId()] = viewAgent;
                defaultId++;
            }
        }
    }


    protected void CreateTargetAgent()
    {
        defendIds.Clear();
        AgentInfo info = null;
        AgentProxy proxy = null;
        string targetPos = pSkillEvent.GetDefendPos();
        // Defender ids are 100 plus the slot, for example "010010" gives ids 101 and 104; ResetId
        // relies on ids from 100 upward being defenders.
        for (int i = 0; i < targetPos.Length && i < 6; i++)
        {
            if (targetPos[i] != '0')
            {
                int playerId = 100 + i;
                defendIds.Add(playerId);
                info = new AgentInfo(DEFAULT_DEFEND_MODEL_ID, 50000000, 1);
                proxy = new AgentProxy(playerId, i, info, false, false);
                TBDViewAgent viewAgent = TBDViewAgent.Create(proxy);
                model_.AddMember(viewAgent);
                allAgents[proxy.GetAgentId()] = viewAgent;
            }
        }
    }

    protected void Next()
    {
        pSkillEvent = pSkillEvent.GetNextPSkillEvent();
        DestroyAgent();
        InitAgents();
    }

    protected void Prev()
    {
        pSkillEvent = pSkillEvent.GetPrePSkillEvent();
        DestroyAgent();
        InitAgents();
    }

    protected void DestroyAgent()
    {
        // Clears the lookup and the model's views of both sides before InitAgents rebuilds them.
        allAgents.Clear();
        model_.DestroyMembers(true);
        model_.DestroyMembers(false);
    }

    protected IEnumerator OnBeforeTargetState(List<TBDViewAgent> targets)
    {
        foreach(TBDViewAgent viewAgent in allAgents.Values)
        {
            // Every staged agent is reset first so no state is left over from an earlier cast.
            viewAgent.ResetState();
        }
        
        if (!string.IsNullOrEmpty(beforeState) && targets!= null && targets.Count > 0 )
        {
            JsonValue jsons = ParseState(beforeState);
            foreach (TBDViewAgent viewAgent in targets)
            {
                // Missing ids default to -2 and change nothing; -1 plays death; any other value is
                // mounted as a buff.
                int state = JsonUtility.GetInt(jsons, viewAgent.GetId().ToString(),-2);
                if (state == -1)
                {
                    viewAgent.DoDie(null);
                }
                else if(state == -2)
                {

                }
                else
                {
                    viewAgent.DoBuffMount(state, TBEventType.buffMount);
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
        
    }

    protected void OnAfterTargetState(List<TBDViewAgent> targets)
    {
        if(!string.IsNullOrEmpty(afterState) && targets != null && targets.Count > 0)
        {
            JsonValue jsons = ParseState(afterState);
            foreach (TBDViewAgent viewAgent in targets)
            {
                int state = JsonUtility.GetInt(jsons, viewAgent.GetId().ToString(),-2);
                switch(state)
                {
                    case -1:
                        viewAgent.DoDie(null);
                        break;
                    case -2:
                        break;
                    default:
                        viewAgent.DoBuffMount(state, TBEventType.buffMount);
                        break;
                }
            }
        }
    }

    protected List<TBDViewAgent> GetTarget(TBSkillEvent skillEvent)
    {

        // Builds the spare placeholder lists from staged ids that this cast does not already
        // target; those spares replace target ids that match no staged agent.
        curAckReplayIndex = 0;
        curDefReplayIndex = 0;
        int[] taregets = GetTargetIds(skillEvent);
        attackIdArray = FilterNoSetIds(attackIds.ToArray(), taregets);
        defendIdArray = FilterNoSetIds(defendIds.ToArray(), taregets);

        List<TBDViewAgent> result = new List<TBDViewAgent>();
        if (skillEvent != null)
        {
           
            if(!skillEvent.IsAoe())
            {
                
                int id = skillEvent.GetTarget();
                if(allAgents.ContainsKey(id))
                {
                    result.Add(allAgents[id]);
                }

                int offset = skillEvent.GetHpOffset();
                if (offset != 0)
                {
                    // Damage and heal amounts are reduced to a fixed sign value: a positive offset
                    // becomes 1, a negative one such as -350 becomes -6, and zero stays 0.
                    offset = offset > 0 ? 1 : -6;
                }
                skillEvent.SetHpOffset(offset);

                ResetId(skillEvent);
            }
            else
            {
              
                List<TBSkillEvent> list = skillEvent.GetTargetDatas();
                foreach (TBSkillEvent se in list)
                {
                    int id = se.GetTarget();
                    if (allAgents.ContainsKey(id))
                    {
                        result.Add(allAgents[id]);
                    }

                    int offset = se.GetHpOffset();
                    if (offset != 0)
                    {
                        offset = offset > 0 ? 1 : -6;
                    }
                    se.SetHpOffset(offset);

                    ResetId(se);
                }
            }
        }

        return result;
    }


    protected void ResetId(TBSkillEvent skillEvent)
    {
        int castId = skillEvent.GetCastId();
        // The caster is always rewritten to the staged hero.
        skillEvent.SetCastId(heroId);
        int targetId = skillEvent.GetTarget();
        if (targetId >= 100)
        {
            // Example: with defenders [100, 102, 104] and targets [102, 105], the spares are [100,
            // 104]; 102 exists and is kept, while 105 becomes 100 and the index moves to 1.
            int replayId = defendIdArray == null ? -1 : curDefReplayIndex < defendIdArray.Length ? defendIdArray[curDefReplayIndex] : -1;
            curDefReplayIndex = ResetId(skillEvent, targetId, replayId) ? ++curDefReplayIndex : curDefReplayIndex;            
        }
        else
        {
            // Self-targeting events retarget to the hero, because the hero is the caster after the
            // rewrite above.
            if (castId == targetId)
            {
                skillEvent.SetTarget(heroId);
            }
            else
            {
                int replayId =attackIdArray == null ? -1:curAckReplayIndex < attackIdArray.Length ? attackIdArray[curAckReplayIndex] : -1;
                curAckReplayIndex = ResetId(skillEvent,targetId, replayId) ? ++curAckReplayIndex : curAckReplayIndex;
            }
        }
    }

    protected bool ResetId(TBSkillEvent skillEvent,int targetId,int replayId = -1)
    {
        bool find = false;
        // Only ids with no staged agent are replaced, and only when a spare exists; otherwise the
        // target stays as it is and false keeps the replay index unchanged.
        if(!allAgents.ContainsKey(targetId))
        {
            if (replayId != -1)
            {
                skillEvent.SetTarget(replayId);
                find = true;
            }
        }
        return find;
    }

    protected JsonValue ParseState(string data)
    {
        return JsonUtility.ToObjectFromJS(data);
    }

    public int[] GetTargetIds(TBSkillEvent skillEvent)
    {
        int[] ids = null;
        if (skillEvent.IsAoe())
        {
            List<TBSkillEvent> list = skillEvent.GetTargetDatas();
            ids = new int[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                ids[i] = list[i].GetTarget();
            }
        }
        else
        {
            ids = new int[1];
            ids[0] = skillEvent.GetTarget();
        }
        return ids;
    }

    public int[] FilterNoSetIds(int[] data, int[] taregets)
    {
        // Removes each targeted id once from a copy of the data; the source array is left
        // unchanged.
        List<int> ids = new List<int>(data);
        foreach (int id in taregets)
        {
            if (ids.Contains(id))
            {
                ids.Remove(id);
            }
        }

        return ids.ToArray();
    }

}
