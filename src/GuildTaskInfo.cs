/*
 * Holds one guild daily task's id and progress value.
 */
using UnityEngine;

public class GuildTaskInfo
{
    private int mGuildTask;
    private int mDtv;

    public GuildTaskInfo()
    {
    }

    /// <summary>
    /// A key that is null in the JSON leaves that field unchanged, which is 0 on a new object.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        if (!jsonData.Get("societyDailyTask").IsNull())
        {
            mGuildTask = jsonData.Get("societyDailyTask").GetInt();
        }

        if (!jsonData.Get("sdtv").IsNull())
        {
            mDtv = jsonData.Get("sdtv").GetInt();
        }
    }

    public int GetGuildTask()
    {
        return mGuildTask;
    }

    public int GetDtv()
    {
        return mDtv;
    }

    /// <summary>
    /// Sets the given task id with progress 0 by building a small JsonValue and reading both values
    /// back from it.
    /// </summary>
    public void Init(int guildTask)
    {
        var json = new JsonValue();
        json.Add("societyDailyTask", guildTask);
        json.Add("sdtv", 0);
        mGuildTask = json.Get("societyDailyTask").GetInt();
        mDtv = json.Get("sdtv").GetInt();
    }
}
