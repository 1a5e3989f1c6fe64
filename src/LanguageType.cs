/*
 * Maps a Language enum value to a game language code, an enabled flag and a translation language
 * tag. GetLangByType builds a new instance on each call, and the getters expose the three values.
 */
using UnityEngine;

public class LanguageType {
    /// <summary>
    /// The game language code, equal to the enum member's name in every case below.
    /// </summary>
    public string gameLang_;
    public bool enable_;
    /// <summary>
    /// Translation tag, using region forms such as "zh-CN" and "zh-TW" for Chinese.
    /// </summary>
    public string tranlateLang_;
    public LanguageType(string gameLang, bool enable, string tranlateLang){
        gameLang_ = gameLang;
        enable_ = enable;
        tranlateLang_ = tranlateLang;
    }

    /// <summary>
    /// Returns null for any Language value without a case. zh and xd_zh both translate to zh-CN,
    /// and r2_en, gv_en and en all translate to en. Only tw, gv_en and th are created disabled.
    /// </summary>
    public static LanguageType GetLangByType(Language type)
    {
        LanguageType languageType = null;
        switch (type)
        {
            case Language.zh:
                languageType = new LanguageType("zh", true, "zh-CN");
                break;

            case Language.tw:
              languageType = new LanguageType("tw", false, "zh-TW");
                break;

            case Language.r2_en:
                languageType = new LanguageType("r2_en", true, "en");
                break;

            case Language.gv_en:
                languageType = new LanguageType("gv_en", false, "en");
                break;

            case Language.ru:
                languageType = new LanguageType("ru", true, "ru");
                break;

            case Language.tr:
                languageType = new LanguageType("tr", true, "tr");
                break;

            case Language.fr:
                languageType = new LanguageType("fr", true, "fr");
                break;

            case Language.de:
                languageType = new LanguageType("de", true, "de");
                break;

            case Language.th:
                languageType = new LanguageType("th", false, "th");
                break;

            case Language.pt:
                languageType = new LanguageType("pt", true, "pt");
                break;

            case Language.es:
                languageType = new LanguageType("es", true, "es");
                break;

            case Language.xd_zh:
                languageType = new LanguageType("xd_zh", true, "zh-CN");
                break;
            case Language.en:
                languageType = new LanguageType("en", true, "en");
                break;
            case Language.ar:
                languageType = new LanguageType("ar", true, "ar");
                break;
            case Language.id:
                languageType = new LanguageType("id", true, "id");
                break;
        }
        return languageType;
    }

    public string GetGameLang() {
        return gameLang_;
    }

    public string GetTranlateLang() {
        return tranlateLang_;
    }

    public bool GetEnable() {
        return enable_;
    }
}
