/*
 * Test component that registers two handlers on the same event, "start_new_scene1"; each logs an
 * error-level message when the event fires.
 */
using UnityEngine;

public class TestEventDel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        EventNotificationCenter.GetInstance().AddListener("start_new_scene1", NetLoadInfo);
        EventNotificationCenter.GetInstance().AddListener("start_new_scene1", NetLoadInfo2);
	}

	void NetLoadInfo ()
    {
		// Also logs this object's local position.
		Debug.LogError("event del called " + transform.localPosition);

    }

    void NetLoadInfo2()
    {
        Debug.LogError("event del2 called" );

    }
       
}
