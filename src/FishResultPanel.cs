/*
 * Holds result-panel label fields and a prefab path, but both Create overloads return null without
 * building anything.
 */
using UnityEngine;

public class FishResultPanel : MonoBehaviour
{
	private static string RESULT_PATH = "Fish/GUI/FishResultPanel";

	public UILabel feeTxt;

	public UILabel coinTxt;

	public UILabel cheatTxt;

	public UILabel titleTxt;

	public UILabel confirmTxt;

	private bool isSweep_;

	public static FishResultPanel Create(int gameCost, int coinReward)
	{
		return null;
	}

	public static FishResultPanel Create(long score, int coin, bool isSweep = false)
	{
		return null;
	}
}
