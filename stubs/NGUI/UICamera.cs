// Stand-in for NGUI (UICamera): sends the UI events to the objects they are meant for (SendMessage), no real input.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	static List<UICamera> list = new List<UICamera>();

	public static Camera currentCamera;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public class MouseOrTouch { public Vector2 pos { get { return lastTouchPosition; } } }
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static GameObject hoveredObject;
	public static VectorDelegate onDrag;

	public static bool isOverUI { get { return hoveredObject != null; } }

	public static Camera mainCamera
	{
		get
		{
			for (int i = 0; i < list.Count; ++i)
				if (list[i] != null) return list[i].GetComponent<Camera>();
			return null;
		}
	}

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	/// <summary>
	/// No raycast is made, unlike NGUI: hoveredObject is cleared and false is returned for every
	/// position.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		return false;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (funcName == "OnDrag" && onDrag != null && obj is Vector2) onDrag(go, (Vector2)obj);
		}
	}
}
