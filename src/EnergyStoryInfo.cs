/// <summary>
/// Holds the remaining energy story battle count taken from player info.
/// </summary>
public class EnergyStoryInfo
{
    private int remainCount_;
    private long nextChangeTime_;     //下次变化的时间
    private JsonValue idsJson;

    public EnergyStoryInfo()
    {

    }

    public void SetRemainCount(int count)
    {
        this.remainCount_ = count;
        // Each set broadcasts "trials_tip" with a flag that is true while battles remain; a count
        // of 0 sends false.
        EventNotificationCenter.GetInstance().Broadcast<int,bool>("trials_tip", 10045, this.remainCount_ > 0);
    }

    public int GetRemainCount()
    {
        return remainCount_;
    }
}
