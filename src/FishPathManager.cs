/*
 * Returns one of the inspector-assigned paths at random; the array must not be empty.
 */
using UnityEngine;

public class FishPathManager : MonoBehaviour
{
	public FishPathParam[] fishPathParams;

	public FishPathParam GetPath()
	{
		FishPathParam param = fishPathParams[Random.Range(0, fishPathParams.Length)];

		return param;
	}
}
