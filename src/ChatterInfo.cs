/*
 * Describes a chat partner by gpId, name, level, icon and chat type, plus a weight counter that
 * only grows through IncWeight. CompareTo sorts by descending weight, so a List sort puts the
 * heaviest chatter first, and Equals matches on gpId alone. Copy duplicates every field except
 * weight, which starts at zero in the copy. ChatterInfoContainer is just a List of these.
 */
using System;

public class ChatterInfoContainer : System.Collections.Generic.List<ChatterInfo>
{

}

public class ChatterInfo : System.IComparable<ChatterInfo>, System.IEquatable<ChatterInfo>
{
    private string gpId_ ;
    private string name_ ;
    private int level_ ;
    private int icon_ ;
    private ChatType chatType_;

    private int weight_;

    public string GetGpId()
    {
        return gpId_;
    }
    public void SetGpId(string val)
    {
        gpId_ = val;
    }

    public string GetName()
    {
        return name_;
    }
    public void SetName(string val)
    {
        name_ = val;
    }

    public int GetLevel()
    {
        return level_;
    }
    public void SetLevel(int val)
    {
        level_ = val;
    }

    public int GetIcon()
    {
        return icon_;
    }
    public void SetIcon(int val)
    {
        icon_ = val;
    }

    public void SetChatType(ChatType type)
    {
        chatType_ = type;
    }

    public ChatType GetChatType()
    {
        return chatType_;
    }

    public int GetWeight()
    {
        return weight_;
    }
    public void IncWeight()
    {
        weight_++;
    }

    #region Override Method
    public int CompareTo(ChatterInfo other)
    {
        // Example: weights 5 and 2 give 2 - 5 = -3 for the weight-5 object, so it sorts first.
        return other.GetWeight() - GetWeight();
    }

    public bool Equals(ChatterInfo b)
    {
        return GetGpId() == b.GetGpId();
    }
    #endregion

    #region Public Method
    public ChatterInfo Copy()
    {
        ChatterInfo chatter = new ChatterInfo();
        chatter.SetGpId(gpId_);
        chatter.SetName(name_);
        chatter.SetLevel(level_);
        chatter.SetIcon(icon_);
        chatter.SetChatType(chatType_);

        return chatter;
    }
    #endregion
}
