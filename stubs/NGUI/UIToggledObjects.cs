// Stand-in for NGUI (UIToggledObjects): shows or hides objects with the toggle on the same object.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		if (!enabled) return;
		bool val = UIToggle.current.value;
		for (int i = 0; i < activate.Count; ++i) if (activate[i] != null) activate[i].SetActive(val);
		for (int i = 0; i < deactivate.Count; ++i) if (deactivate[i] != null) deactivate[i].SetActive(!val);
	}
}
