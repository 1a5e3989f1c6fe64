/*
 * Stores the remaining ruins battle count and, on every set, broadcasts whether any battles
 * remain.
 */
using UnityEngine;

public class RuinsBoxInfo
{
    private int remainCount_;
    private long nextChangeTime_;
    private JsonValue idsJson;

    public RuinsBoxInfo()
    {

    }

    public void SetRemainCount(int count)
    {
        remainCount_ = count;
        // Broadcasts on "trials_tip" with 10044 and whether the count is above zero; for example,
        // a count of 0 sends false.
        EventNotificationCenter.GetInstance().Broadcast<int, bool>("trials_tip", 10044, remainCount_ > 0);
    }

    public int GetRemainCount()
    {
        return remainCount_;
    }

}
