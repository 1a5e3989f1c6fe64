/*
 * Inspector-set tile size and node counts per axis; no behavior here.
 */
using UnityEngine;

public class MapNav : MonoBehaviour
{
	public float tileSize = 1f;
	public int nodesXCount = 0;
	public int nodesYCount = 0;
}
