/*
 * Lazily created single instance that loads the "GameStoryDialogConfig" JSON array once, in its
 * constructor. Each element becomes a StoryDialogConfig stored under its id. Entries can be looked
 * up by id or by a comma-separated list of ids, and unknown ids give null or are skipped. If the
 * config is missing or null, the map stays empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 剧情对话管理器
/// </summary>
public class StoryDialogManager
{
    public const string STORYDIALOGCONFIG = "GameStoryDialogConfig";
    protected Dictionary<int, StoryDialogConfig> mAllDialogs = new Dictionary<int, StoryDialogConfig>();
    protected StoryDialogManager()
    {
        JsonValue data = BJUtility.LoadJsonConfig(STORYDIALOGCONFIG);
        if (data != null && !data.IsNull())
        {
            int len = data.GetLength();
            for (int i = 0; i < len; i++)
            {
                StoryDialogConfig val = new StoryDialogConfig(data.Get(i));
                // Dictionary.Add throws on a repeated id, which aborts construction of the
                // manager.
                mAllDialogs.Add(val.GetDialogId(), val);
            }
        }
    }

    public static StoryDialogManager GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = new StoryDialogManager();
        }
        return sInstance;
    }

    public StoryDialogConfig GetStoryDialogById(int inDialogId)
    {
        if (mAllDialogs.ContainsKey(inDialogId))
        {
            return mAllDialogs[inDialogId];
        }
        return null;
    }

    public List<StoryDialogConfig> GetStoryDialogsByString(String sequence)
    {
        // For example, "3,5,9" returns the configs for ids 3, 5 and 9 in that order, leaving out
        // any that are not loaded. An empty string, or an empty or non-numeric item such as
        // "3,,5", makes int.Parse throw.
        string[] allIds = sequence.Split(',');
        List<StoryDialogConfig> configs = new List<StoryDialogConfig>();
        for (int i = 0, len = allIds.Length; i < len; i++)
        {
            int id = int.Parse(allIds[i]);
            StoryDialogConfig config = GetStoryDialogById(id);
            if (config != null)
            {
                configs.Add(config);
            }
        }
        return configs;
    }
    protected static StoryDialogManager sInstance = null;
}
