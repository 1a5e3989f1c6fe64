/*
 * Shows the time elapsed since the battle_skill_item_player_start notification. The listener is
 * added in Start and again each time AddListener is called.
 */
using UnityEngine;

public class SkillEditorTimer : MonoBehaviour {
    public UILabel timeTxt;
    float mStartTime;

    bool isStart;

    void Start() {
        AddListener();
    }

    public void AddListener() {
        EventNotificationCenter.GetInstance().AddListener("battle_skill_item_player_start", StartTimer);
    }

    void StartTimer() {
        mStartTime = Time.time;
        timeTxt.text = 0.ToString();
        isStart = true;
    }

    void Update() {
        if (isStart) {
            float time = Time.time - mStartTime;
            int secondTime = (int)time;
            // The fraction of a second is scaled to 0 to 59, so 2.5 seconds shows as 2:30.
            int miliTime = (int)((time - secondTime) * 60);
            timeTxt.text = secondTime + ":" + miliTime;
        }
    }
}
