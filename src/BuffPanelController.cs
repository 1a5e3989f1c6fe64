/*
 * Shows the buffs mounted on this panel's agent, mAgent, as a table of icons that is rebuilt from
 * scratch whenever a buff changes. Buff events arrive through the BUFF_MOUNT_EVENT listener, which
 * is added in Awake and removed in OnDestroy. UpdateBuff may hold some artifact events back until
 * enough have arrived, and then passes each one to DoUpdateBuff. DoUpdateBuff keeps buffIconList,
 * a map from buff kind to remaining turns, and redraws every icon from it; UnMountBuff removes one
 * kind and redraws the same way. Each icon's sprite name is its buff kind written as text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class BuffPanelController : MonoBehaviour
{
    protected const string BUFF_ICON_CONTAINER = "container";
    protected const string BUFF_ICON_PREFAB = "buff_icon";

    public GameObject buffIconPrefb;
    public UITable container_;

    protected Dictionary<int, BuffIconItemController> allBuffIcons = new Dictionary<int, BuffIconItemController>();

    /// <summary>
    /// Maps buff kind (the event id) to remaining turns. This map is the only source for the icons
    /// drawn, and it holds at most one entry per kind.
    /// </summary>
    protected Dictionary<int, int> buffIconList = new Dictionary<int, int>();

    public TBDViewAgent mAgent;
    /// <summary>
    /// Buffers the listed artifact mount events until the artifact's start skill count is reached.
    /// </summary>
    private List<TBSkillEvent> skills = new List<TBSkillEvent>();

    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, TBDViewAgent>("BUFF_MOUNT_EVENT", UpdateBuff);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, TBDViewAgent>("BUFF_MOUNT_EVENT", UpdateBuff);
    }

    void Start()
    {
    }

    /// <summary>
    /// 监听Buff显示
    /// </summary>
    /// <param name="skillEvent">Skill event.</param>
    public void UpdateBuff(TBSkillEvent skillEvent, TBDViewAgent agent)
    {
        // Only buffMount events from an artifact agent that carry one of the four listed ids are
        // buffered; every other event goes straight to DoUpdateBuff.
        if (agent != null && agent.IsArtifact() && skillEvent.GetType() == TBEventType.buffMount)
        {
            if (skillEvent.GetEventId() == 110 ||
                skillEvent.GetEventId() == 120 ||
                skillEvent.GetEventId() == 130 ||
                skillEvent.GetEventId() == 140)
            {
                skills.Add(skillEvent);

                // Example: with a start skill count of 3, the first two events return here, and
                // the third releases all three in arrival order before the buffer is cleared.
                if (agent.GetArtifactInfo().GetStartSkillCount() > skills.Count)
                {
                    return;
                }

                for (int i = 0; i < skills.Count; i++)
                {
                    DoUpdateBuff(skills[i], agent);
                }

                skills.Clear();
                return;
            }
        }
            
        DoUpdateBuff(skillEvent, agent);
    }

    private void DoUpdateBuff(TBSkillEvent skillEvent, TBDViewAgent agent)
    {
        // Events are checked against this panel's own mAgent, not the agent passed in, so only
        // events whose target is mAgent's id change the icons.
        if (mAgent.GetAgentProxy() == null || skillEvent == null)
        {
            return;
        }
        
        if (mAgent.GetId() != skillEvent.GetTarget())
        {
            return;
        }
        
        int buffKind = skillEvent.GetEventId();
        
        if (skillEvent.GetType() == TBEventType.buffUnmount)
        {
            UnMountBuff(buffKind);
        } 
        
        // The turn count is read from the event data's "turn" field and is 0 when that field is
        // absent; zero or negative turns remove the kind.
        int turn = JsonUtility.GetInt(skillEvent.GetData(), "turn", 0);

        if (turn <= 0)
        {
            UnMountBuff(buffKind);
        } 
        else
        {
            // A repeated mount of the same kind overwrites its turn count instead of adding a
            // second icon.
            if (!buffIconList.ContainsKey(buffKind))
            {
                buffIconList.Add(buffKind, turn);
            }
            else
            {
                buffIconList[buffKind] = turn;
            }

            // The BUFF_KIND_BATTLE_EVENT broadcast carries the kind, the target and the agent, and
            // it is sent only for mount events.
            if (skillEvent.GetType() == TBEventType.buffMount)
            {
                EventNotificationCenter.GetInstance().Broadcast<int, int, TBDViewAgent>(
                    "BUFF_KIND_BATTLE_EVENT", skillEvent.GetEventId(), skillEvent.GetTarget(), agent);
            }
            
            // Every existing icon is purged before the loop, so the drawn icons match buffIconList
            // one to one.
            BJUtility.PurgeChildren(container_.gameObject, true, false);

            foreach (var item in buffIconList)
            {
                BuffIconItemController buffItem = CreateBuffIcon();

                // Counts of 10 or more show no number. For example, 3 turns shows "3", while 12
                // shows a blank label.
                if (item.Value >= 10)
                {
                    buffItem.numTxt.text = string.Empty;
                }
                else
                {
                    buffItem.numTxt.text = item.Value.ToString();
                }
                
                buffItem.iconMountChildWidget.spriteName = item.Key.ToString();
            }
            
            // repositionNow makes the UITable lay out the freshly added children.
            container_.repositionNow = true;
        }
    } 

    public void UnMountBuff(int buffKind)
    {
        // A kind that is not in the map is ignored, and the icons are left untouched.
        if (buffIconList.ContainsKey(buffKind))
        {
            buffIconList.Remove(buffKind);

            BJUtility.PurgeChildren(container_.gameObject, true, false);

            foreach (var item in buffIconList)
            {
                BuffIconItemController buffItem = CreateBuffIcon();
                if (item.Value >= 10)
                {
                    buffItem.numTxt.text = string.Empty;
                }
                else
                {
                    buffItem.numTxt.text = item.Value.ToString();
                }
                buffItem.iconMountChildWidget.spriteName = item.Key.ToString();
            }

            container_.repositionNow = true;
        }
    }

    public void ResetPanel()
    {
        // Only the icon objects are destroyed; buffIconList keeps its entries, so the next update
        // redraws every remembered kind.
        foreach (Transform tran in container_.GetChildList())
        {
            Destroy(tran.gameObject);
        }
        
        container_.repositionNow = true;
    }

    protected BuffIconItemController CreateBuffIcon()
    {
        GameObject go = NGUITools.AddChild(container_.gameObject, buffIconPrefb);
        // The copy is activated so that it shows even when the prefab asset itself is inactive.
        go.SetActive(true);
        return go.GetComponent<BuffIconItemController>();
    }
}
