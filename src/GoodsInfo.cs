/*
 * Holds one shop goods entry, filled from a JSON object by Init after the empty constructor runs.
 * Init reads most keys unconditionally but reads itemName, rmbPrice and thPrice only when present,
 * so otherwise those keep their earlier values. Init never sets the remaining-day count or the
 * bought-id list; callers fill them with SetRemainDay and SetBoughtGoodIds. SetMoneyGift can
 * replace the gift amount read from JSON.
 */
using System.Collections.Generic;
using System.Text;

public class GoodsInfo
{
    #region DATA
    private int id_;
	private string name_;
	private string itemName_;
	private string desc_;
    private float price_;		 // 产品售价
    private float rmbPrice_;		 // 产品售价
    private float thPrice_;	 // 泰国售价
    private int money_;			// 获得钻石数量
	private int moneyGift_;		// 赠送钻石数量
	private int type_;
	private int icon_;
	private string iapId_;

    private int remainDay_;    //月卡剩余可购买天数
    private string localIap_;   // 支付平台key
    private int normalPrice;    // 月卡标准价格
    private int buyTimes;   //月卡时间

    /// <summary>
    /// Starts as an empty list, so GetBoughtGoodIds returns a usable list before any set call.
    /// </summary>
    private List<int> boughtGoodIds_ = new List<int> ();    //已经购买商品id的列表
    #endregion

    public GoodsInfo()
    {

    }

    #region 基本接口
    /// <summary>
    /// Calling Init again on the same instance overwrites every unconditional field, but a missing
    /// optional key leaves the value from the earlier call in place.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get ("id").GetInt();
        name_ = jsonData.Get("name").GetString();
        if (jsonData.Get("itemName").IsNull() == false)
        {
            itemName_ = jsonData.Get("itemName").GetString();
        }

        desc_ = jsonData.Get("desc").GetString();
        price_ = jsonData.Get("price").GetFloat();
        if (jsonData.Get("rmbPrice").IsNull() == false)
        {
            rmbPrice_ = jsonData.Get("rmbPrice").GetFloat();
        }
        if (jsonData.Get("thPrice").IsNull() == false)
        {
            thPrice_ = jsonData.Get("thPrice").GetFloat();
        }

        normalPrice = jsonData.Get ("normalPrice").GetInt ();
        buyTimes = jsonData.Get ("buyTimes").GetInt ();

        money_ = jsonData.Get("money").GetInt();
        moneyGift_ = jsonData.Get("moneyGift").GetInt();
        type_ = jsonData.Get("type").GetInt();
        icon_ = jsonData.Get("icon").GetInt();
        iapId_ = jsonData.Get("iapId").GetString();
        localIap_ = jsonData.Get ("localIap").GetString ();
    }

    public int GetID()
    {
        return id_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetItemName()
    {
        return itemName_;
    }

    public string GetDesc()
    {
        return desc_;
    }

    public float GetPrice()
    {
        return price_;
    }

    public float GetRMBPrice()
    {
        return rmbPrice_;
    }

    public float GetTHPrice()
    {
        return thPrice_;
    }

    public int GetMoney()
    {
        return money_;
    }

    public int GetMoneyGift()
    {
        return moneyGift_;
    }

    public void SetMoneyGift(int moneyGift)
    {
        moneyGift_ = moneyGift;
    }

    /// <summary>
    /// Having no parameters, this hides object.GetType: through a GoodsInfo reference it returns
    /// the goods type number, and through an object reference it returns the runtime Type.
    /// </summary>
    public int GetType()
    {
        return type_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public string GetIapId()
    {
        return iapId_;
    }

    public void SetRemainDay(int day)
    {
        remainDay_ = day;
    }

    public int GetRemainDay()
    {
        return remainDay_;
    }

    public int GetBuyTimes()
    {
        return buyTimes;
    }

    public int GetNormalPrice()
    {
        return normalPrice;
    }

    public string GetLocalIap()
    {
        return localIap_;
    }

    /// <summary>
    /// Stores the caller's list reference as is, so later changes to that list show up through
    /// GetBoughtGoodIds. Passing null makes GetBoughtGoodIds return null.
    /// </summary>
    public void SetBoughtGoodIds (List<int> bought)
    {
        boughtGoodIds_ = bought;
    }

    public List<int> GetBoughtGoodIds()
    {
        return boughtGoodIds_;
    }
    #endregion
}
