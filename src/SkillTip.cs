/*
 * Writes debug text about each cast skill into a label. It listens for PLAYING_EFFECT_EVENT from
 * Awake until OnDestroy. For castSkill events it prints the skill, caster and target ids, and,
 * when the event data has an "info" object, their names as well.
 */
using UnityEngine;

public class SkillTip : MonoBehaviour
{
    public UILabel tip;

    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, bool> ("PLAYING_EFFECT_EVENT", UpdateSkillInfo);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, bool>("PLAYING_EFFECT_EVENT", UpdateSkillInfo);
    }

    public void UpdateSkillInfo(TBSkillEvent skillEvent, bool flag)
    {
        // Null events and events of other types leave the label unchanged, and the bool flag is
        // not read.
        if (skillEvent != null && skillEvent.GetType() == TBEventType.castSkill)
        {
            string skillInfo = string.Format("skill id: {0}\ncast id : {1}\ntarget id: {2}\n", 
                                             skillEvent.GetEventId(), skillEvent.GetCastId(), skillEvent.GetTarget());

            tip.text = skillInfo + GetInfo(skillEvent);
        }
    }

    public string GetInfo(TBSkillEvent skillEvent)
    {
        // A missing or JSON-null "info" yields an empty string, so only the id lines appear;
        // missing fields inside "info" print as empty.
        JsonValue info = skillEvent.GetData().Get("info");
        if (info != null && !info.IsNull())
        {
            string skillName = JsonUtility.GetString(info, "name", string.Empty);
            string castName = JsonUtility.GetString(info, "cast", string.Empty);
            string targetName = JsonUtility.GetString(info, "target", string.Empty);
            string skillInfo =  string.Format("skill name: {0}\ncast name: {1}\ntarget name: {2}\n", 
                                              skillName, castName, targetName);
            return skillInfo;
        }

        return string.Empty;
    }
}
