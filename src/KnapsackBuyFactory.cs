/*
 * A lazily created singleton that maps a currency or item id to the panel that lets the player get
 * more of it. CreateBuyInfo chooses the route. Diamonds open a panel by asset name. Stamina, coin
 * and red crystal check the player's remaining purchase count and open either a buy panel or a
 * no-times tip. Every other id, including guild contribution and arena honor, opens the path
 * panel. Panels are reached through RefEnv.CallStatic by class and method name strings, so the
 * Type arrays passed must match the target Create signatures.
 */
using UnityEngine;

public class KnapsackBuyFactory
{
    private static KnapsackBuyFactory instance_;
    private KnapsackBuyFactory()
    {
    }

    public static KnapsackBuyFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new KnapsackBuyFactory();
        }
        return instance_;
    }

    public void CreateBuyInfo(int id)
    {
        // An id not listed here, for example 1007, falls to the default branch and opens the path
        // panel for that id.
        switch (id)
        {
            case 1002: //钻石
                CreateBuyDiamond();
                break;
            case 1004: //体力
                CreateBuyPP();
                break;
            case 1001: //金币
                CreateBuyCoin();
                break;
            case 1006: //红色水晶
                CreateBuyHsc();
                break;
            case 1003: //工会贡献
                CreateGuildDevote();
                break;
            case 1005: //竞技场荣誉
                CreateHonor();
                break;
            default:
                CreatePath(id);
                break;
        }
    }

    public void CreatePath(int id)
    {
        // The controller and method are named only by strings, so the compiler does not check this
        // call. The single int in the Type array must match Create's parameter.
        RefEnv.Instance.CallStatic("Base.GetPathPanelController", "Create",
            new System.Type[] { typeof(int) }, new object[] { id });
    }

    //购买钻石
    public void CreateBuyDiamond()
    {
        AssetBundleLoad.Instance.CreateGameObject("VipPanel");
    }

    //购买体力
    public void CreateBuyPP()
    {
        CoinPpInfo buypp_ = PlayerInfo.GetInstance().GetBuyPpInfo();
        // While RemainTimes is above 0, the buy panel gets the info and currency id 1004. At 0 or
        // below, the tip shows the purchase count already used, together with a title key.
        if (buypp_.RemainTimes > 0)
        {
            RefEnv.Instance.CallStatic("Base.BuyMoneyPanelController", "Create", new System.Type[] { typeof(CoinPpInfo), typeof(int) }, new object[] { buypp_, 1004 });
        }
        else
        {
            string times = buypp_.CurBuyTimes.ToString();
            string title = "buy_money_pp_title_label";
            RefEnv.Instance.CallStatic("Base.BuyMoneyNoTimesTipController", "Create", new System.Type[] { typeof(string), typeof(string) }, new object[] { times, title });
        }
    }

    //购买红水晶
    public void CreateBuyHsc()
    {
        CoinPpInfo buyhsc_ = PlayerInfo.GetInstance().GetBuyHscInfo();
        // This follows the same rule as stamina, but with the red crystal info, id 1006 and its
        // own title key.
        if (buyhsc_.RemainTimes > 0)
        {
            RefEnv.Instance.CallStatic("Base.BuyMoneyPanelController", "Create", new System.Type[] { typeof(CoinPpInfo), typeof(int) }, new object[] { buyhsc_, 1006 });
        }
        else
        {
            string times = buyhsc_.CurBuyTimes.ToString();
            string title = "buy_hsc_title_label";
            RefEnv.Instance.CallStatic("Base.BuyMoneyNoTimesTipController", "Create", new System.Type[] { typeof(string), typeof(string) }, new object[] { times, title });
        }
    }

    //购买金币
    public void CreateBuyCoin()
    {
        CoinPpInfo buycoin_ = PlayerInfo.GetInstance().GetBuyCoinInfo();
        // This follows the same rule as stamina, but with the coin info, id 1001 and its own title
        // key.
        if (buycoin_.RemainTimes > 0)
        {
            RefEnv.Instance.CallStatic("Base.BuyMoneyPanelController", "Create", new System.Type[] { typeof(CoinPpInfo), typeof(int) }, new object[] { buycoin_, 1001 });
        }
        else
        {
            string times = buycoin_.CurBuyTimes.ToString();
            string title = "buy_money_coin_title_label";
            RefEnv.Instance.CallStatic("Base.BuyMoneyNoTimesTipController", "Create", new System.Type[] { typeof(string), typeof(string) }, new object[] { times, title });
        }
    }

    //购买工会贡献
    public void CreateGuildDevote()
    {
        // Guild contribution and arena honor have no buy panel. Both pass their own id to the path
        // panel, the same as the default branch.
        CreatePath(1003);
    }

    //购买竞技场荣誉
    public void CreateHonor()
    {
        CreatePath(1005);
    }
}
