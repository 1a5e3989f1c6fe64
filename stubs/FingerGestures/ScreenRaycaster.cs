// Stand-in for FingerGestures (ScreenRaycaster): holds the layers to ignore and whether rays are cast; plain.
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour
{
	public static LayerMask IgnoreLayerMask;

	public bool ActiveRay = true;
}
