/*
 * Lazily creates a single instance that loads the root array of GameConfigSkillPreview and builds
 * a SkillPreviewEvent for each row. The records are indexed by agent id and linked in row order.
 * The current record starts at the first row, and callers can move it by object or by id.
 */
using System.Collections.Generic;

public class SkillPreviewManager
{
    public const string CONFIG_NAME = "GameConfigSkillPreview";

    protected Dictionary<int, SkillPreviewEvent> allEvents = new Dictionary<int, SkillPreviewEvent>();
    protected SkillPreviewEvent curPSkillEvent;

    protected static SkillPreviewManager sInstance;

    protected SkillPreviewManager()
    {
        JsonValue config = BJUtility.LoadJsonConfig(CONFIG_NAME).Get("root");

        int count = config.GetLength();
        SkillPreviewEvent prePSkillEvent = null;
        SkillPreviewEvent curEvent = null;
        for ( int i = 0; i < count; ++i )
        {
            curEvent = new SkillPreviewEvent(config.Get(i));
            // Dictionary.Add throws on a repeated key, so agent ids in the config must be unique.
            allEvents.Add(curEvent.GetId(), curEvent);

            curEvent.SetPrePSkillEvent(prePSkillEvent);
            if (prePSkillEvent != null)
            {
                prePSkillEvent.SetNextPSkillEvent(curEvent);
            }
            prePSkillEvent = curEvent;


            // An empty config leaves curPSkillEvent null.
            if ( 0 == i )
            {
                curPSkillEvent = prePSkillEvent;
            }
           
        }
    }
    
    public static SkillPreviewManager GetInstance()
    {
        if ( null == sInstance )
        {
            sInstance = new SkillPreviewManager();
        }
        return sInstance;
    }

    public SkillPreviewEvent GetPSkillEventById( int agentId )
    {
        if (allEvents.ContainsKey(agentId))
        {
            return allEvents[agentId];
        }
        return null;
    }

    public SkillPreviewEvent GetCurPSkillEvent()
    {
        return curPSkillEvent;
    }

    public void SetCurPSkillEvent(SkillPreviewEvent pSkillEvent)
    {
        curPSkillEvent = pSkillEvent;
    }
    
    /// <summary>
    /// An unknown id returns false and leaves the current record unchanged.
    /// </summary>
    public bool SetCurPSkillEvent(int agentId)
    {
        SkillPreviewEvent pSkillEvent = GetPSkillEventById(agentId);
        if (null != pSkillEvent)
        {
            SetCurPSkillEvent(pSkillEvent);
            return true;
        }
        return false;
    }
}
