/*
 * A lazily created singleton that loads localized text and serves lookups by key. Init is a
 * coroutine. It registers with the monitor manager and counts the numbered language config chunks
 * for the current language suffix. It then loads each chunk into a key-to-text dictionary and
 * sorts keys that start with digit 0, 1 or 2 into name lists for random names. Finally it rewrites
 * the digit table from the loaded text. The suffix comes from the session manager's current
 * language. The LanguageTextPair classes tie a UI label to an enum key and fill the label through
 * this singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguageManager : IBaseManager {
    public const string LANGUAGE_PREFIX_CONFIG_NAME = "GameConfigLanguage";
    public const string CONFIG_FILE_NAME = "GameConfigConfigFile";
    public const string LANGUAGE_SUFFIX_ZH_CN = "_zh";
    public const string LANGUAGE_SUFFIX_TW = "_tw";
    public const string LANGUAGE_SUFFIX_EN = "_en";
    public const string LANGUAGE_SUFFIX_VN = "_vn";
    public const string LANGUAGE_SUFFIX_TH = "_th";
    public const string LANGUAGE_SUFFIX_ID = "_id";
    public const string LANGUAGE_ZH_CN = "zh";
    public const string LANGUAGE_TW = "tw";
    public const string LANGUAGE_EN = "en";
    public const string LANGUAGE_TH = "th";
    public const string LANGUAGE_VN = "vn";
    public const string LANGUAGE_ID = "id";

    private static LanguageManager instance_;
    private string languageSuffix_ = LANGUAGE_SUFFIX_ZH_CN;
    /// <summary>
    /// Number of chunks, GameConfigLanguage&lt;suffix&gt;_1 up to _N, that Init loads; Init
    /// recomputes it, replacing any value set earlier through the public overload.
    /// </summary>
    protected int LanguageLength_ = 0;
    
    private Dictionary<string, string> languageDic_ = new Dictionary<string,string>();
    /// <summary>
    /// namesList_ gets every key whose first character is 0, 1 or 2, familyNameList_ only those
    /// starting with 0, and firstNameList_ those starting with 1 or 2.
    /// </summary>
    private List<string> namesList_ = new List<string>();
    private List<string> familyNameList_ = new List<string>();
    private List<string> firstNameList_ = new List<string>();

    // 替数字顺序：0 1 2 3 4 5 6 7 8 9;
    protected string[] mNums = new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
    /// <summary>
    /// Digit keys, index-aligned with mNums; after loading, each mNums entry becomes the text for
    /// the matching key, or keeps its ASCII digit when the key is absent.
    /// </summary>
    protected string[] keys = new[] {
        "zero_num", "one_num", "two_num", "three_num", "four_num", "five_num", "six_num", "seven_num", "eight_num", "nine_num"
    };

    /// <summary>
    /// The instance exists after the first call, but lookups only return localized text once Init
    /// has run.
    /// </summary>
    public static LanguageManager GetInstance() {
        if (instance_ == null) {
            instance_ = new LanguageManager();
        }
        return instance_;
    }

    /// <summary>
    /// Only deregisters from the monitor manager; loaded text and name lists stay in memory.
    /// </summary>
    public void Clear() {
        MonitorManager.GetInstance().Remove(this);
    }

    public void FetchLanguage() {
        languageSuffix_ = LANGUAGE_SUFFIX_ZH_CN;
    }

    private void Reset() {
        languageDic_.Clear();
        namesList_.Clear();
        familyNameList_.Clear();
        firstNameList_.Clear();
    }
    
    /// <summary>
    /// Yields 1 after each chunk that loaded and 0 at the very end; the chunk count must be
    /// computed and the collections reset before loading starts.
    /// </summary>
    public System.Collections.IEnumerator Init() {
        MonitorManager.GetInstance().Add(this);
        
        SetLanguageLength();
        Reset();
        // Chunks are numbered from 1; for example, suffix "_en" with a count of 3 loads
        // GameConfigLanguage_en_1, _en_2 and _en_3 in that order.
        for (int j = 1; j <= LanguageLength_; j++) {
            RootEntity<List<LanguageEntity>> rootData = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<LanguageEntity>>>(
                                                         LANGUAGE_PREFIX_CONFIG_NAME + GetLanguageSuffix() + "_" + j);
            if (rootData != null && rootData.root != null) {
                List<LanguageEntity> data = rootData.root;
                for (int i = 0; i < data.Count; i++) {
                    LanguageEntity info = data[i];
                    
                    // Empty keys are skipped, and the first chunk that defines a key wins, so
                    // later chunks cannot override it.
                    if (string.IsNullOrEmpty(info.key) || languageDic_.ContainsKey(info.key))
                        continue;
                    
                    // Char.GetNumericValue gives -1 for non-digit characters, which fall to
                    // default; e.g. a key starting '0' becomes a family name, one starting '2' a
                    // first name, and one starting '7' no name.
                    int prefix = (int)Char.GetNumericValue(info.key[0]);
                    switch (prefix)
                    {   
                        case 0:
                        case 1:
                        case 2:
                            namesList_.Add(info.key);
                            if (prefix == 0) {
                                familyNameList_.Add(info.key);
                            }
                            else {
                                firstNameList_.Add(info.key);
                            }
                            break;
                        default:
                            break;
                    }

                    // Name keys are stored here too, which is how GetRandomName turns a picked key
                    // into text.
                    languageDic_.Add(info.key, JsonUtility.UnEscapeJavascriptString(info.name));
                }
                // A chunk that is missing or has no root produces no yield and is skipped
                // silently.
                yield return 1;
            }
        }

        // 替换数字
        for (int i = 0; i < 10; ++i) {
            // For example, if "three_num" maps to a localized three, mNums[3] becomes that text,
            // and GetNums uses it for every '3'.
            mNums[i] = GetText(keys[i], mNums[i]);
        }
        yield return 0;
    }

    public string GetRandomName() {
        // Random.Range with int bounds excludes the upper bound, so indexes run 0..Count-1; an
        // empty list gives index 0 and the lookup throws, so both name lists need entries.
        return GetText(GetRandomNameKey(familyNameList_)) + GetText(GetRandomNameKey(firstNameList_));
    }

    public string GetRandomNameKey(List<string> nameList) {
        return nameList[UnityEngine.Random.Range(0, nameList.Count)];
    }

    /// <summary>
    /// Returns the raw key, not its localized text, unlike GetRandomName.
    /// </summary>
    public string GetRandomSingleName() {
        return namesList_[UnityEngine.Random.Range(0, namesList_.Count)];
    }
    
    /// <summary>
    /// A null key yields an empty string; an unknown key is returned unchanged, so a missing
    /// translation shows the key itself.
    /// </summary>
    public string GetText(string key) {
        
        if (key == null) {
            return string.Empty;
        }
        if (languageDic_.ContainsKey(key)) {
            return languageDic_[key];
        }
        
        return key;
    }
    
    public string GetText(string key, string defaultText) {
        
        // The key must not be null, because Dictionary.ContainsKey throws on a null key; unknown
        // keys return defaultText.
        if (languageDic_.ContainsKey(key)) {
            return languageDic_[key];
        }
        
        return defaultText;
    }

    public string GetDialogText(string key) {
        // The key is first mapped through GlobalConfig.GetDialogLocalName; on a miss the original,
        // unmapped key is returned.
        if (languageDic_.ContainsKey(GlobalConfig.GetDialogLocalName(key)))
            return languageDic_[GlobalConfig.GetDialogLocalName(key)];

        return key;
    }

    public string GetLanguageSuffix() {
        // Without a session manager the suffix falls back to simplified Chinese.
        if (!SessionManager.GetInstance()) {
            return LANGUAGE_SUFFIX_ZH_CN;
        }

        SystemLanguage type = SessionManager.GetInstance().GetCurLanguage();
        switch (type)
        {
            case SystemLanguage.Chinese:
            {
                // The generic Chinese setting is split by the session's simplified-Chinese flag.
                if (SessionManager.GetInstance().GetIsSimpleChinese())
                {
                    return LANGUAGE_SUFFIX_ZH_CN;
                }
                else
                {
                    return LANGUAGE_SUFFIX_TW;
                }
            }
            case SystemLanguage.ChineseSimplified:
            {
                return LANGUAGE_SUFFIX_ZH_CN;
            }
            case SystemLanguage.ChineseTraditional:
            {
                return LANGUAGE_SUFFIX_TW;
            }
            case SystemLanguage.Thai:
            {
                return LANGUAGE_SUFFIX_TH;
            }
            case SystemLanguage.English:
            {
                return LANGUAGE_SUFFIX_EN;
            }
            case SystemLanguage.Indonesian:
            {
                return LANGUAGE_SUFFIX_ID;
            }
            case SystemLanguage.Vietnamese:
            {
                return LANGUAGE_SUFFIX_VN;
            }
            default:
                // Any other system language uses the English tables.
                return LANGUAGE_SUFFIX_EN;
        }

    }

    public bool IsChinese() {
        string suffix = GetLanguageSuffix();
        // True for both simplified ("_zh") and traditional ("_tw") Chinese.
        return suffix == LANGUAGE_SUFFIX_ZH_CN || suffix == LANGUAGE_SUFFIX_TW;
    }

    public string GetLanguage() {

        string s = GetLanguageSuffix();
        // Strips the underscore, e.g. "_en" becomes "en"; this value is sent as the lang field of
        // server-list requests.
        s = s.Replace("_", string.Empty);
        
        return s;
    }

    public string GetNums(string nums) {
        // Replacements run from 0 to 9, so a localized digit that itself contains a later ASCII
        // digit would be replaced again; with no localized digits, "2024" comes back unchanged.
        for (int i = 0; i < 10; ++i) {
            nums = nums.Replace("" + i, mNums[i]);
        }
        return nums;
    }

    public void SetLanguageLength(int LanguageLength)
    {
        BJDebug.Log("LanguageLength===" + "=================:" + LanguageLength);
        LanguageLength_ = LanguageLength;
    }

    /// <summary>
    /// Merges config ids from the external and bundled lists into a set, so an id in both counts
    /// once. It then counts ids containing prefix + suffix + "_"; e.g. with suffix "_en", ids
    /// GameConfigLanguage_en_1, GameConfigLanguage_en_2 and GameConfigLanguage_zh_1 give 2.
    /// </summary>
    private void SetLanguageLength()
    {
        LanguageLength_ = 0;
        HashSet<string> set = new HashSet<string>();
        var list = DorberioDataManager.GetInstance().LoadExteralConfig<List<ConfigFileItem>>(LanguageManager.CONFIG_FILE_NAME);
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                ConfigFileItem configFileItem = list[i];
                
                set.Add(configFileItem.GetConfigId());
            }
        }
        list = DorberioDataManager.GetInstance().LoadAssetsConfig<List<ConfigFileItem>>(LanguageManager.CONFIG_FILE_NAME);
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                ConfigFileItem configFileItem = list[i];
                set.Add(configFileItem.GetConfigId());
            }
        }
        foreach (string configId in set) {
            if (configId.Contains(LanguageManager.LANGUAGE_PREFIX_CONFIG_NAME + GetInstance().GetLanguageSuffix()+"_"))
            {
                LanguageLength_++;
            }
        }
        BJDebug.LogCG("LanguageLength_------------"+LanguageLength_);
    }


}





/// <summary>
/// Serializable base that binds a label to a localized key; subclasses supply the key string and
/// say when the key is the null_key placeholder.
/// </summary>
[System.Serializable]
public abstract class LanguageTextPair
{
	public UILabel label;
    protected abstract bool CheckNull();
    public abstract string GetKeyStr();

    public void Refresh()
    {
        // When the key is null_key, the label keeps its current text.
        if (!CheckNull())
        {
            label.text = LanguageManager.GetInstance().GetText(GetKeyStr());
        }
    }

    public void Refresh(string arg)
    {
        if (!CheckNull())
        {
            // The localized text is used as a String.Format pattern, so its {0}-style placeholders
            // receive the arguments.
            label.text = String.Format(LanguageManager.GetInstance().GetText(GetKeyStr()), arg);
        }
    }
    public void AddStr(string arg)
    {
        if (!CheckNull())
        {
            label.text = LanguageManager.GetInstance().GetText(GetKeyStr()) + arg;
        }
    }

    public void Refresh(string[] args)
    {
        if (!CheckNull())
        {
            label.text = String.Format(LanguageManager.GetInstance().GetText(GetKeyStr()), args);
        }
    }

    public void Refresh(string arg1, string arg2)
    {
        if (!CheckNull())
        {
            label.text = String.Format(LanguageManager.GetInstance().GetText(GetKeyStr()), arg1, arg2);
        }
    }
    
    /// <summary>
    /// Unlike the Refresh methods, Replace, Active and SetNull skip the null_key check and only
    /// need the label assigned.
    /// </summary>
    public void Replace(string key) {
        label.text = LanguageManager.GetInstance().GetText(key);
    }

    public void Active(bool isActive)
    {
        label.gameObject.SetActive(isActive);
    }

    public void SetNull()
    {
        label.text = string.Empty;
    }
}

[System.Serializable]
public class LanguageBasicTextPair : LanguageTextPair
{
    /// <summary>
    /// The enum member's name is the lookup key, so member names must match the keys in the
    /// language configs.
    /// </summary>
    public LanguageBasicKey basicKey;
    protected override bool CheckNull()
    {
        return basicKey == LanguageBasicKey.null_key;
    }
    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}

[System.Serializable]
public class LanguageTitleTextPair : LanguageTextPair
{
    public LanguageTitleKey basicKey;
    protected override bool CheckNull()
    {
        return basicKey==LanguageTitleKey.null_key;
    }
    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
