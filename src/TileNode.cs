/*
 * Unity component that holds one public int, idx, and a TileType enum with a single value.
 */
using UnityEngine;

public class TileNode : MonoBehaviour
{
	public enum TileType
	{
		Normal,
	}

	public int idx;
}
