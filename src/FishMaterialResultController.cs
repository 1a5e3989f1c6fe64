/*
 * Keeps references to a result panel's labels, grid and item prefab, plus a panel resource path
 * and a sweep flag. Both factory methods return null without building anything.
 */
using UnityEngine;

/// <summary>
/// 渔具结算逻辑
/// </summary>

public class FishMaterialResultController
{
	//Label
	public UILabel scoreTxt;
	//Grid
	public UIGrid grid;
	//Items
	public GameObject preItem;

	//End
	public UILabel titleTxt;
	public UILabel confirmTxt;

	static string GUI_PATH = "Fish/GUI/FishMaterialResultPanel";
	

	//判断是否是快速计算模式
	bool isSweep_;
	
	public static FishMaterialResultController Create(int score)
	{
        return null;
    }

    #region v3
    public static FishMaterialResultController CreateByReward(int score, RewardInfo rewardInfo)
    {
        return null;
    }
    #endregion
}
