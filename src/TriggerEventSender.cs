/*
 * Passes this object's trigger enter, stay and exit events, with their Collider, to target through
 * SendMessage. A script there can then react to this collider, and target needs no handler.
 */
using UnityEngine;

public class TriggerEventSender : MonoBehaviour {

	public GameObject target;

	public void OnTriggerEnter(Collider collision)
	{
		target.SendMessage("OnTriggerEnter",collision,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTriggerStay(Collider collision)
	{
		target.SendMessage("OnTriggerStay",collision,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTriggerExit(Collider collision)
	{
		target.SendMessage("OnTriggerExit",collision,SendMessageOptions.DontRequireReceiver);
	}
}
