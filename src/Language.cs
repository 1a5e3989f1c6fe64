

/// <summary>
/// Numbers are explicit from 1, so 0 names no language.
/// </summary>
public enum Language
{
    /// <summary>多语言数据 - 中文简</summary>
    zh = 1,
    /// <summary>多语言数据 - 中文繁</summary>
    tw = 2,
    /// <summary>多语言数据 - 国服英文(日文)</summary>
    r2_en = 3,
    /// <summary>多语言数据 - 国际服英文</summary>
    gv_en = 4,
    /// <summary>多语言数据 - 俄文</summary>
    ru = 5,
    /// <summary>多语言数据 - 土耳其</summary>
    tr = 6,
    /// <summary>多语言数据 - 法文</summary>
    fr = 7,
    /// <summary>多语言数据 - 德文</summary>
    de = 8,
    /// <summary>多语言数据 - 泰文</summary>
    th = 9,
    /// <summary>多语言数据 - 葡萄牙文</summary>
    pt = 10,
    /// <summary>多语言数据 - 西班牙文</summary>
    es = 11,
    /// <summary>
    /// xd_zh is 12; en follows at 13, and id ends the list at 15.
    /// </summary>
    xd_zh = 12,
    /// <summary>多语言数据 - 英文</summary>
    en = 13,
    /// <summary>多语言数据 - 阿拉伯文</summary>
    ar = 14,
    /// <summary>多语言数据 - 印尼文</summary>
    id = 15,
}
