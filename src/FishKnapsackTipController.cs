/*
 * Holds layout fields and a GUI path for a fish reward tip panel; its static CreateFish returns
 * null for any arguments.
 */
using UnityEngine;

public class FishKnapsackTipController {

    public UILabel fishRewardLabel;
    public Transform goodsTrans;
    public float miniGoodsY;
    public float miniLabelY;
    public float miniBgSizeY;
    private const string GUI_PATH = "Fish/FishKnapsackTipPanel";
    public static FishKnapsackTipController CreateFish(string weakTip, SystemDelegate.GoDelegate callback)
    {
        return null;
    }

}
