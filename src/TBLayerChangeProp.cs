/*
 * Puts this object and its children on whatever layer the "battle_change_layer" event sends. The
 * listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class TBLayerChangeProp : MonoBehaviour
{
	public TBLayerChangeProp()
	{
	}

	void Awake()
	{
		EventNotificationCenter.GetInstance().AddListener<int>("battle_change_layer", Refresh);
	}

	void OnDestroy()
	{
		// Unregisters so the center does not call Refresh on a destroyed object.
		EventNotificationCenter.GetInstance().RemoveListener<int>("battle_change_layer", Refresh);
	}

	void Refresh(int curLayer)
	{
		this.gameObject.layer = curLayer;
		NGUITools.SetChildLayer(this.transform, curLayer);
	}
}
