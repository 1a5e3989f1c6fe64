// Stand-in for NGUI (UIFont): a bitmap or dynamic font reference; no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public Material material;
}
