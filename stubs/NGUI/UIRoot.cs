// Stand-in for NGUI (UIRoot): the top of a UI hierarchy; one screen pixel is one UI unit.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public float pixelSizeAdjustment { get { return 1f; } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return (root != null) ? root.pixelSizeAdjustment : 1f;
	}
}
