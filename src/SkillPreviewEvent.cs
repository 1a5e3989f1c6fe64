
/// <summary>
/// Holds one skill preview record parsed from a JSON config row: an agent id, a nature, up to four
/// skill event strings with matching before and after state strings, and attack and defend position
/// strings. ParaseData runs once, from the constructor. SkillPreviewManager links the records into
/// a doubly linked list in config order through the pre and next setters. ConvertEvent turns one
/// stored event string into a TBSkillEvent when needed.
/// </summary>
public class SkillPreviewEvent
{
    public const string AGENT_KEY = "charactorId";
    public const string NATURE_KEY = "nature";
    public const string ATTACK_POS = "attackPos";
    public const string DEFEND_POS = "defendPos";
    public const string BEFORE_STATE_PREFIX = "beforeState{0}";
    public const string AFTER_STATE_PREFIX = "afterState{0}";
    protected int agentId;
    protected int nature;
    protected SkillPreviewEvent pre;
    protected SkillPreviewEvent next;
    protected int eventCount;

    /// <summary>
    /// Slots 0 to 3 correspond to keys skill1 to skill4; beforeData and afterData follow the same
    /// numbering with beforeState and afterState.
    /// </summary>
    protected string[] eventData = new string[4];
    protected string[] beforeData = new string[4];
    protected string[] afterData = new string[4];
    /// <summary>
    /// These defaults are kept when the JSON lacks the position keys or gives them as empty
    /// strings.
    /// </summary>
    protected string attackPos = "011000";
    protected string defendPos = "001010";

	public SkillPreviewEvent( JsonValue data)
    {
        ParaseData(data);
    }

    public int GetId()
    {
        return agentId;
    }

    public int GetNature()
    {
        return nature;
    }

    public string[] GetEventData()
    {
        return eventData;
    }

    public string[] GetBeforeState()
    {
        return beforeData;
    }

    public string[] GetAfterState()
    {
        return afterData;
    }

    public void SetNextPSkillEvent(SkillPreviewEvent inNext)
    {
        next = inNext;
    }

    public void SetPrePSkillEvent(SkillPreviewEvent inPre)
    {
        pre = inPre;
    }

    public SkillPreviewEvent GetNextPSkillEvent()
    {
        return next;
    }

    public SkillPreviewEvent GetPrePSkillEvent()
    {
        return pre;
    }

    public int GetEventCount()
    {
        return eventCount;
    }
    
    /// <summary>
    /// A missing charactorId falls back to 70001, and a missing nature falls back to 0. eventCount
    /// counts non-empty skill strings, not the highest slot used: only skill1 and skill3 set gives
    /// 2, with slot 1 empty.
    /// </summary>
    protected void ParaseData(JsonValue data)
    {
        eventCount = 0;
        agentId = JsonUtility.GetInt(data, AGENT_KEY, 70001);
        nature = JsonUtility.GetInt(data, NATURE_KEY, 0);

        string format = "skill{0}";
        for ( int i = 0; i < 4; ++i )
        {
            string key = string.Format(format, i + 1);
            string beforeKey = string.Format(BEFORE_STATE_PREFIX, i + 1);
            string afterKey = string.Format(AFTER_STATE_PREFIX, i + 1);
            eventData[i] = data.Get(key).GetString();
            beforeData[i] = data.Get(beforeKey).GetString();
            afterData[i] = data.Get(afterKey).GetString();
            if (!string.IsNullOrEmpty(eventData[i]))
            {
                eventCount += 1;
            }
        }

        // An empty string from the JSON does not overwrite the current value.
        string tempStr = JsonUtility.GetString(data, ATTACK_POS, attackPos);
        if (!string.IsNullOrEmpty(tempStr))
        {
            attackPos = tempStr;
        }

        tempStr = JsonUtility.GetString(data, DEFEND_POS, defendPos);
        if (!string.IsNullOrEmpty(tempStr))
        {
            defendPos = tempStr;
        }
    }

    public string GetAttackPos()
    {
        return attackPos;
    }

    public string GetDefendPos()
    {
        return defendPos;
    }

    /// <summary>
    /// Null or empty input returns null without parsing.
    /// </summary>
    public static TBSkillEvent ConvertEvent(string data)
    {
        TBSkillEvent tempEvent = null;
        if (!string.IsNullOrEmpty(data))
        {
            JsonValue tempJson = JsonUtility.ToObjectFromJS(data);
            tempEvent = TBSkillEvent.GetSkillEventByJson(tempJson);
        }
        return tempEvent;
    }
}
