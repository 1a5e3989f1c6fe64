/*
 * Holds one rune item's display data from JSON, namely the rune id, item id and three sprite or
 * texture names, plus fixed sprite-name constants.
 */
using UnityEngine;

public class RuneItemInfo {
 int mRuneItemId;
    string mRuneItemBg;
    string mRuneStone;
    string mRuneTexture;
    int mRuneId;
    /// <summary>
    /// GetChipBorderName returns this constant, so it is the same for every item.
    /// </summary>
    public const string CHIP_BORDER = "jl_fw_jindu";
    public const string RUNE_ITEM_BG = "js_suipian_bg";
    public const string RUNE_BG = "fuwen_bg";
    public const string RUNE_BORDER = "fuwen_gaoguang";

    public RuneItemInfo(JsonValue json) {
        mRuneId = json.Get("runeId").GetInt();
        mRuneItemId = json.Get("itemId").GetInt();
        // Filled from the "runeBg" key; it is separate from the RUNE_BG constant.
        mRuneItemBg = json.Get("runeBg").GetString();
        mRuneStone = json.Get("runeStone").GetString();
        mRuneTexture = json.Get("runeTexture").GetString();
    }

    public int GetRuneId()
    { 
        return mRuneId;
    }

    public int GetItemId()
    {
        return mRuneItemId;
    }
    public string GetItemBgName()
    {
        return mRuneItemBg;
    }

    public string GetStoneName()
    {
        return mRuneStone;
    }

    public string GetTextureName()
    {
        return mRuneTexture;
    }

    public string GetChipBorderName()
    {
        return CHIP_BORDER;
    }
}
