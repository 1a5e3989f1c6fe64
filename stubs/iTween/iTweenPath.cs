// Stand-in for iTween (iTweenPath): a list of path nodes.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };
}
