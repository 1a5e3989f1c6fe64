/*
 * An empty MonoBehaviour whose only use is to be attached as a component.
 */
using UnityEngine;
public class TBViewConfig : MonoBehaviour
{
	
}
