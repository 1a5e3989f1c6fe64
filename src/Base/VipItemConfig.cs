
/*
 * Holds one per-level VIP perk row read from a JSON config entry: item id, level, type, value and
 * a display flag. The name is a localization key whose text is formatted with the value.
 */
namespace Base
{
    public class VipItemConfig
    {
        int id_;//道具id
        string name_;//道具name
        int level_;//道具对应等级
        int type_;//道具类型
        int value_;//道具数值
        bool isDisplay_;//是否显示
        public VipItemConfig() {}

        public void Init(JsonValue jsonData)
        {
            id_ = jsonData.Get("itemId").GetInt();
            name_ = jsonData.Get("name").GetString();
            level_ = jsonData.Get("level").GetInt();
            type_ = jsonData.Get("type").GetInt();
            value_ = jsonData.Get("value").GetInt();
            // Any positive integer counts as displayed; zero or a negative number hides the row.
            isDisplay_ = jsonData.Get("isDisplay").GetInt() > 0 ;
        }

        public int GetId() { return id_; }
        public int GetLevel() { return level_; }
        public int GetItemType() { return type_; }

        public string GetLocalName()
        { return string.Format(LanguageManager.GetInstance().GetText(name_), value_); }

        public int GetNum() { return value_; }

        public bool IsDisplay()
        { return isDisplay_; }

    }
}
