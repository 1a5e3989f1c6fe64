/*
 * Hides all effect children on Awake and shows them again one frame later. Without an Animator on
 * this object, it works on the children of the first child rather than its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectDelayActive : MonoBehaviour {
	private List<GameObject> mActiveObjs = new List<GameObject>();
	void Awake()
	{
		Animator ani = this.gameObject.GetComponent<Animator>();
		Transform childTran = transform;
		// GetChild(0) requires at least one child when no Animator is present.
		if (ani == null)
			childTran = transform.GetChild(0);

		for (int i = 0; i < childTran.childCount;i++ )
		{
			Transform child = childTran.GetChild(i);
			mActiveObjs.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}

		StartCoroutine(DelayActive());
	}

	IEnumerator DelayActive()
	{
		// Waits one frame before turning the stored children back on.
		yield return 0;
		foreach (GameObject child in mActiveObjs)
		{
			child.SetActive(true);
		}
	}
}
