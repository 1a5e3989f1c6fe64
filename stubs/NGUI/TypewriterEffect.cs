// Stand-in for NGUI (TypewriterEffect): holds its typing speed; the label's text is shown at once.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
}
