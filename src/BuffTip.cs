/*
 * Shows the latest buff event in a label. It listens for BUFF_MOUNT_EVENT from Awake until
 * OnDestroy and writes the event, cast and target ids.
 */
using UnityEngine;

public class BuffTip : MonoBehaviour {
    public UILabel tip;

    #region Unity functions
    void Awake() {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent> ("BUFF_MOUNT_EVENT", UpdateBuff);
    }

    void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent> ("BUFF_MOUNT_EVENT", UpdateBuff);
    }
    #endregion

    public void UpdateBuff(TBSkillEvent skillEvent) {
        // A null event leaves the label unchanged.
        if(skillEvent != null) {
            string msg = string.Format("buffId: {0} \ncast id: {1},\ntargetId: {2}", skillEvent.GetEventId(), skillEvent.GetCastId(), skillEvent.GetTarget());
            // Mount and unmount events get a prefix line, while other event types show only the
            // ids.
            switch(skillEvent.GetType()) {
                case TBEventType.buffMount:
                    msg = "mount buff \n" + msg;
                    break;
                case TBEventType.buffUnmount:
                    msg = "unmount buff \n" + msg;
                    break;
                default:
                    break;
            }
            tip.text = msg;
        }
    }
}
