/*
 * Before swimming, spawns a random number of fish from preFishs at the marker transforms, destroys
 * the markers immediately, then hands off to FishGroup.StartSwim.
 */
using UnityEngine;

public class RegularFishGroup : FishGroup
{
	public int min;

	public int max;

	public Transform[] fishPosTrans;

	public GameObject[] preFishs;

	public override void StartSwim(FishPathParam pathParam, float depth, float sceneSpeedRate)
	{
		GenFishs();

		foreach (Transform trans in fishPosTrans)
		{
			DestroyImmediate(trans.gameObject);
		}

		base.StartSwim(pathParam, depth, sceneSpeedRate);
	}

	public override int GetEmergeRate()
	{
		// The spread between max and min serves as this group's emerge rate.
		return max - min;
	}

	private void GenFishs()
	{
		// max is clamped to the marker count, and a 0/0 range becomes 0..1 so at least one fish
		// spawns.
		max = Mathf.Min(max, fishPosTrans.Length);

		if (max == min && min == 0)
		{
			max = 1;
		}

		// The integer Random.Range excludes max, so min 2 and max 5 yield 2, 3 or 4.
		int count = UnityEngine.Random.Range(min, max);

		if (count <= 1)
		{
		    CreateFish(fishPosTrans[0].localPosition);
		    return;
		}

		// The first count − 1 markers get a fish each. The last fish lands on a random marker from
		// index count − 1 onward, so no two fish share a marker.
		for (int i = 0; i < count - 1; i++)
		{
			CreateFish(fishPosTrans[i].localPosition);
		}

		int radomIndex = UnityEngine.Random.Range(count - 1, fishPosTrans.Length);

		CreateFish(fishPosTrans[radomIndex].localPosition);
	}

	private void CreateFish(Vector3 pos)
	{
		GameObject preFish = preFishs[Random.Range(0, preFishs.Length)];

		GameObject fishObj = BJUtility.BuildPrefab(preFish, transform);

		fishObj.transform.localPosition = pos;
	}
}
