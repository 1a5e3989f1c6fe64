/*
 * Destroys its GameObject when a countdown runs out, or at once when a battle_state_event arrives
 * with battle type 1. It subscribes in Awake and unsubscribes in OnDestroy, so the event center
 * keeps no handler for a destroyed object.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    private float life_;
    public float lifeTime_ = 3f;

	void Awake () {
        life_ = lifeTime_;
        EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", OnBattleStateChange);
    }

    public void SetLifeTime(float lifeTime)
    {
        life_ = lifeTime;
    }

	void Update () {

        life_ -= Time.deltaTime;
        if(life_ < 0) {
            Destroy(gameObject);
        }
	}

    public void OnBattleStateChange(int battleType, int battleResult) {
        if (battleType == 1) {
            Destroy(gameObject);
        }
    }

    public void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener<int, int>("battle_state_event", OnBattleStateChange);
    }
}
