/// <summary>
/// Holds one item's price entry read from JSON: item id, guide ids string, currency type, price,
/// quality and level limit. The constructor reads each field once by key and exposes it through a
/// getter. The parameterless constructor leaves every field at its default value, and guide ids
/// stay a raw, unparsed string.
/// </summary>
public class ItemPriceConfig {
    private int itemId_;
    private string guideIds_;
    private int currencyType_;
    private int price_;
    private int quality_;
    private int levelLimit_;

    public ItemPriceConfig() {

    }

    public ItemPriceConfig(JsonValue json) {
        this.itemId_ = json.Get("itemId").GetInt();
        this.guideIds_ = json.Get("guideIds").GetString();
        this.currencyType_ = json.Get("currencyType").GetInt();
        this.price_ = json.Get("price").GetInt();
        this.quality_ = json.Get("quality").GetInt();
        this.levelLimit_ = json.Get("levelLimit").GetInt();
    }

    public int GetItemId() {
        return itemId_;
    }

    /// <summary>
    /// 等级限制
    /// </summary>
    public int GetLevelLimit() {
        return levelLimit_;
    }

    public string GetGuideIds() {
        return guideIds_;
    }

    public int GetPrice() {
        return price_;
    }

    public int GetCurrencyType() {
        return currencyType_;
    }

    public int GetQuality() {
        return quality_;
    }

}
