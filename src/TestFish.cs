/*
 * Sets a flag in Awake, which Start checks, and exposes a scene id defaulting to 4.
 */
using UnityEngine;

public class TestFish : MonoBehaviour {
	private bool isLoadHere = false;
	public int sceneId = 4;

	public void Awake() {
		isLoadHere = true;
	}
	public void Start() {
		if(!isLoadHere)return;
	}
		
	private static string kStandardDateStr = "01/01/1970 08:00:00";
}
