/*
 * Static helpers that turn currency amounts into display strings: abbreviations with w, k or m
 * suffixes, thousands separators, and a localised price text for coin and goods costs.
 */
using UnityEngine;

public class CurrencyUtility
{
    public enum MoneyType
    {
        None = 0,
        Coin = 1,
        Diamond = 2,
    }

    private const string TEN_THOUSAND_FORMAT = "{0}w";

    private const string CURRENCY_FORMAT = "{0:N0}";

    private const int LONG_NUM = 10000; // 超过这个数字显示为XX万
    private const int LONG_EN_NUM = 1000; // 超过这个数字显示为XXK

    private const string THOUSAND_FORMAT = "{0}k";
    private const string MILLION_FORMAT = "{0}m";

    /// <summary>
    ///  虽然上面已经做了除1万处理，但是神奇的是Unity4.2之后不知道为什么除数之后约去数字也被约去0。。。
    ///  这是无语的BUG所以要在*1
    /// </summary>
    /// <returns>The down number by w.</returns>
    /// <param name="val">Value.</param>
    public static string CutDownNumByW(int val)
    {
        // Divides as float, so 25000 gives "2.5w" and 30000 gives "3w".
        return string.Format(TEN_THOUSAND_FORMAT, (1f * val / 10000f) * 1f);
    }

    public static string CutDownNumByK(int val)
    {
        return string.Format(THOUSAND_FORMAT, (1f * val / 1000f) * 1f);
    }

    public static string CutDownNumIntByK(long val)
    {
        string str = val.ToString();
        if (val >= 100000)
        {
            // From 100000 up, val / 1000 is integer division before CeilToInt, so 123456 shows as
            // "123k"; smaller values print in full.
            str = string.Format(THOUSAND_FORMAT, Mathf.CeilToInt(val / 1000));
        }
        return str;
    }

    public static string CutDownNumByM(int val)
    {
        return string.Format(MILLION_FORMAT, (1f * val / 1000f * 1f / 1000f) * 1f);
    }

    /// <summary>
    /// 完整显示货币数字，仅仅添加千位分割
    /// </summary>
    /// <returns></returns>
    public static string GetCommaNum(long val)
    {
        // N0 adds group separators with no decimals, so 1234567 becomes "1,234,567" under an
        // English culture.
        string valStr = string.Format(CURRENCY_FORMAT, val);
        string lang = LanguageManager.GetInstance().GetLanguage();
        return valStr;
    }

    public static string GetCommaNum(string val)
    {
        string lang = LanguageManager.GetInstance().GetLanguage();
        return val;
    }

    public static string GetPointNum(string val)
    {
        string lang = LanguageManager.GetInstance().GetLanguage();
        return val;
    }

    public static string CutDownNum(int val)
    {
        // Picks the largest suffix that applies: 999 stays "999", 1500 becomes "1.5k" and 2500000
        // becomes "2.5m".
        if (val >= 1000000)
        {
            return CutDownNumByM(val);
        }
        else if (val >= LONG_EN_NUM)
        {
            return CutDownNumByK(val);
        }

        return val.ToString();
    }

    public static string GetFeeText(int coin, int goods)
    {
        string coinStr = LanguageManager.GetInstance().GetDialogText("coinBuy");
        coinStr = string.Format(coinStr, coin);
        string goodsStr = LanguageManager.GetInstance().GetDialogText("goodsBuy");
        goodsStr = string.Format(goodsStr, goods);
        // When both amounts are zero or below the method returns null, so callers must handle that
        // case.
        if (coin > 0 && goods <= 0)
        {
            return coinStr;
        }
        else if (goods > 0 && coin <= 0)
        {
            return goodsStr;
        }
        else if (goods > 0 && coin > 0)
        {
            // With both costs positive, the goods text comes first, joined by the "and" dialog
            // text.
            return goodsStr + LanguageManager.GetInstance().GetDialogText("and") + coinStr;
        }

        return null;
    }
}
