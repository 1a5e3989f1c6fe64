/*
 * Represents one battle event snapshot: caster and target ids, damage and status values, a free
 * JSON bag in data_, and child events of three kinds (per-target events for area attacks, named
 * extras and one attach event). ToJson writes the tree recursively and GetSkillEventByJson
 * rebuilds it, and Copy uses that round trip. Hurt, power offset, armor, absorb, attack, skill
 * name, buff, camera and guide values are not written, so a copy has them at their defaults.
 * Guard, teammate and extra key live inside data_, so they do travel.
 */
using System.Collections.Generic;

public class TBSkillEvent
{
    protected int castId_;
    protected TBEventType type_;
    /// <summary>
    /// -1 is the value when no id is given, and also the fallback GetSkillEventByJson uses.
    /// </summary>
    private int eventId_ = -1;

    private bool isDodge_;
    private bool isCrit_;
    private bool isBlockHurt_;
    private bool isImmune_;
    private bool isAbsorb_;
    private int immuneNum_;
    private int natureHurtType_;

    private int hpOffset_;
    private int hurt_;
    private int powerOffset_;
    private int targetId_;
    private int hpArmor_;

    /// <summary>
    /// Free-form JSON bag; every constructor fills it with an empty object through GetData.
    /// </summary>
    protected JsonValue data_;
    /// <summary>
    /// Set by AddTargetData and never cleared, so it stays true even after RemoveTargetData empties
    /// the list.
    /// </summary>
    protected bool isAoe_;

    protected bool isAttack_;

    protected bool isRevive_;
    private bool mIsCamera;
    private bool mIsGuide;

    /// <summary>
    /// A single linked event, serialized under attachEvent; it is separate from isAttachEvent,
    /// which only flags this event as being one.
    /// </summary>
    protected TBSkillEvent attachEvent;
    protected string skillName_;
    protected bool isDeadSkill;
    protected bool isAttachEvent;
    protected bool isReboundDead;
    protected bool isLastKill_;
    protected bool cancelSend;
    protected bool canBuffAddHurt;
    protected int buffValue_;

    /// <summary>
    /// Per-target child events of an area event; each may hold children of its own.
    /// </summary>
    protected List<TBSkillEvent> targetDatas_ = new List<TBSkillEvent>();
    /// <summary>
    /// Named child events; AddExtra also writes the name into the child's data_ so the child knows
    /// its key.
    /// </summary>
    protected Dictionary<string, TBSkillEvent> extrals_ = new Dictionary<string, TBSkillEvent>();
    /// <summary>
    /// Starts at 1, matching the fallback used when deserializing.
    /// </summary>
    protected int comboCount = 1;

    /// <summary>
    /// -1 means no buff to remove; ToJson and GetSkillEventByJson both use this default.
    /// </summary>
    protected int removeBuffId = -1;
    protected bool canTriggerPostAttack = true;

    protected List<int> buffKind_ = new List<int>();

    /// <summary>
    /// Leaves ids at their defaults (castId 0, eventId -1, targetId 0) and only makes sure data_
    /// exists.
    /// </summary>
    public TBSkillEvent()
    {
        GetData();
    }

    public TBSkillEvent(int castId, TBEventType eventType, int eventId)
    {
        this.castId_ = castId;
        this.type_ = eventType;
        this.eventId_ = eventId;
        // The target defaults to the caster until SetTarget changes it.
        this.targetId_ = this.castId_;
        GetData();
    }

    /// <summary>
    /// Copies only the caster id, event type and event id; targetId_ stays 0 and no flags, values
    /// or children are taken, unlike Copy.
    /// </summary>
    public TBSkillEvent(TBSkillEvent copiedEvent)
    {
        this.castId_ = copiedEvent.GetCastId();
        this.type_ = copiedEvent.GetType();
        this.eventId_ = copiedEvent.GetEventId();
        GetData();
    }
    
    public void SetCanTriggerPAck(bool flag)
    {
        this.canTriggerPostAttack = flag;
    }
    public bool CanTriggerPAck()
    {
        return canTriggerPostAttack;
    }

    public void SetCanBuffAddHurt(bool flag)
    {
        this.canBuffAddHurt = flag;
    }
    public bool CanBuffAddHurt()
    {
        return canBuffAddHurt;
    }
    public void SetBuffKind(List<int> list_)
    {
        this.buffKind_ = list_;
    }
    public List<int> GetBuffKind()
    {
        return buffKind_;
    }

    public void SetBuffValue(int i)
    {
        this.buffValue_ = i;
    }

    public int GetBuffValue()
    {
        return buffValue_;
    }
    

    public void SetSkillName(string skillName)
    {
        // Passing the name compared here is ignored, so any earlier name is kept.
        if ("普通攻击".Equals(skillName))
        {
            return;
        }
        skillName_ = skillName;
    }

    public string GetSkillName()
    {
        return skillName_;
    }

    public int GetCastId()
    {
        return castId_;
    }
    public void SetCastId(int castId)
    {
        this.castId_ = castId;
    }
    public bool IsCancelSend()
    {
        return cancelSend;
    }
    public void SetCancelSend(bool flag)
    {
        this.cancelSend = flag;
    }

    /// <summary>
    /// Hides object.GetType with new, so it returns TBEventType only through a TBSkillEvent-typed
    /// reference; called through object it still returns System.Type.
    /// </summary>
    public new TBEventType GetType()
    {
        return type_;
    }

    public void SetEventType(TBEventType eventType)
    {
        this.type_ = eventType;
    }

    public void SetDeadSkillEvent(bool flag)
    {
        this.isDeadSkill = flag;
    }
    public bool IsDeadSkillEvent()
    {
        return isDeadSkill;
    }

    public bool IsReboundDead()
    {
        return isReboundDead;
    }

    public void SetReboundDead(bool flag)
    {
        this.isReboundDead = flag;
    }

    public int GetEventId()
    {
        return eventId_;
    }
    public int GetRemoveBuffId()
    {
        return removeBuffId;
    }
    public void SetRemoveBuffId(int buffId)
    {
        this.removeBuffId = buffId;
    }

    public void SetData(JsonValue data)
    {
        this.data_ = data;
    }

    // 获取event数据,设置数据时可用.Add("key","value")
    public JsonValue GetData()
    {
        // A null or JSON-null bag, for example after SetData(null), is replaced by an empty
        // object, so callers can always Add to the result.
        if (data_ == null || data_.IsNull())
        {
            data_ = JsonValue.Object();
        }
        return data_;
    }

    public bool IsAoe()
    {
        return isAoe_;
    }
    public bool IsRevive()
    {
        return isRevive_;
    }
    public void SetRevive(bool isRevive)
    {
        isRevive_ = isRevive;
    }

    public bool IsLastKill()
    {
        return isLastKill_;
    }
    public void SetLastKill(bool isLastKill)
    {
        isLastKill_ = isLastKill;
    }

    public void SetIsAttach(bool flag)
    {
        this.isAttachEvent = flag;
    }


    public bool IsAttachEvent()
    {
        return isAttachEvent;
    }

    public int GetComboCount()
    {
        return comboCount;
    }

    public void SetComboCount(int count)
    {
        comboCount = count;
    }

    public TBSkillEvent GetAttachEvent()
    {
        return attachEvent;
    }

    public void SetAttachEvent(TBSkillEvent inEvent)
    {
        this.attachEvent = inEvent;
    }

    public void AddTargetData(TBSkillEvent skillEvent)
    {
        // Having any target child marks the event as an area event.
        isAoe_ = true;
        targetDatas_.Add(skillEvent);
    }

    public List<TBSkillEvent> GetTargetDatas()
    {
        return targetDatas_;
    }

    /// <summary>
    /// Depth-first search by reference: true if skillEvent is this event or appears anywhere under
    /// its target children; extras and the attach event are not searched.
    /// </summary>
    public bool HasTargetSkillEvent(TBSkillEvent skillEvent)
    {
        bool result = skillEvent == this;
        if (!result && isAoe_)
        {
            foreach (var v in targetDatas_)
            {
                result = v.HasTargetSkillEvent(skillEvent);
                if(result)
                {
                    break;
                }
            }
        }
        return result;
    }
    public void RemoveTargetData(TBSkillEvent removed)
    {
        targetDatas_.Remove(removed);
    }

    public void AddExtra(string name, TBSkillEvent tbEvent)
    {
        // A second call with the same name replaces the earlier extra.
        extrals_[name] = tbEvent;
        //记录添加的key。客户端db处理显示使用
        tbEvent.SetExtraKey(name);
    }

    public TBSkillEvent GetExtra(string name)
    {
        // Returns null when no extra has this name.
        if (extrals_.ContainsKey(name))
        {
            return extrals_[name];
        }
        return null;
    }

    /// <summary>
    /// 用于拼接界面
    /// </summary>
    public void SetExtraKey(string name)
    {
        // Precondition: data_ must be non-null, which the constructors ensure unless SetData was
        // given null.
        data_.Add("extra_key", name);
    }
    /// <summary>
    /// 判断快照是否是附加的快照。
    /// </summary>
    public bool IsExtraEvent()
    {
        // Only a non-empty extra_key makes this true, so an event counts as extra once AddExtra
        // has tagged it.
        return !string.IsNullOrEmpty(GetExtraKey());
    }
    /// <summary>
    /// 用于拼接界面
    /// </summary>
    /// <returns>附加快照的key</returns>
    public string GetExtraKey()
    {
        // Returns an empty string both when data_ is null and when the key is missing.
        if(data_  == null || data_.Get("extra_key").IsNull())
        {
            return string.Empty;
        }
        return data_.Get("extra_key").GetString();
    }

    public void SetTarget(int targetId)
    {
        this.targetId_ = targetId;
    }

    public int GetTarget()
    {
        return targetId_;
    }

    public void SetHpOffset(int hpOffset)
    {
        this.hpOffset_ = hpOffset;
    }

    public int GetHpOffset()
    {
        return hpOffset_;
    }

    public void SetHurt(int hurt)
    {
        this.hurt_ = hurt;
    }

    public int GetHurt()
    {
        return hurt_;
    }

    public int GetHpArmor()
    {
        return hpArmor_;
    }
    public void SetHpArmor(int hpArmor)
    {
        hpArmor_ = hpArmor;
    }

    public void SetPowerOffset(int powerOffset)
    {
        this.powerOffset_ = powerOffset;
    }

    public int GetPowerOffset()
    {
        return powerOffset_;
    }
    public void SetCrit(bool isCrit)
    {
        this.isCrit_ = isCrit;
    }

    public void SetAttack(bool isAttack)
    {
        this.isAttack_ = isAttack;
    }

    public void SetDodge(bool isDodge)
    {
        this.isDodge_ = isDodge;
    }

    public void SetBlockHurt(bool isBlockHurt)
    {
        this.isBlockHurt_ = isBlockHurt;
    }

    public void SetImmune(bool isImmune)
    {
        this.isImmune_ = isImmune;
    }

    public bool IsImmune()
    {
        return isImmune_;
    }

    public void SetAbsorb(bool isAbsorb)
    {
        this.isAbsorb_ = isAbsorb;
    }

    public bool IsAbsorb()
    {
        return isAbsorb_;
    }

    public void SetNatureHurtType(int hurtType)
    {
        this.natureHurtType_ = hurtType;
    }

    public void SetGuard(bool isGuard)
    {
        // Stored as 1 or 0 inside data_ rather than in a field, so it survives ToJson and Copy
        // under the data key.
        data_.Add("guard", isGuard ? 1 : 0);
    }

    public void SetTeamMate(bool isTeammate)
    {
        data_.Add("isTeamate", isTeammate ? 1 : 0);
    }

    public void SetCameraAnim(bool isCamera)
    {
        mIsCamera = isCamera;
    }
    public bool IsCameraAnim()
    {
        return mIsCamera;
    }

    public void SetGuide(bool isGuide)
    {
        mIsGuide = isGuide;
    }

    public bool IsGuide()
    {
        return mIsGuide;
    }

    public bool IsAttack()
    {
        return isAttack_;
    }

    public bool IsCrit()
    {
        return isCrit_;
    }

    public bool IsDodge()
    {
        return isDodge_;
    }

    public bool IsBlockHurt()
    {
        return isBlockHurt_;
    }


    public int GetNatureHurtType()
    {
        return natureHurtType_;
    }

    public void SetImmuneNum(int immuneNum)
    {
        immuneNum_ = immuneNum;
    }

    public int GetImmuneNum()
    {
        return immuneNum_;
    }

    public bool IsGuard()
    {
        // A missing key means false, and any stored value above 0 means true.
        if (data_.Get("guard").IsNull())
        {
            return false;
        }
        return data_.Get("guard").GetInt() > 0;
    }

    public bool IsTeamMate()
    {
        if (data_.Get("isTeamate").IsNull())
        {
            return false;
        }
        return data_.Get("isTeamate").GetInt() > 0;
    }

    //深拷贝
    public TBSkillEvent Copy()
    {
        // The copy gets its own child TBSkillEvent objects, each rebuilt by GetSkillEventByJson.
        JsonValue json = this.ToJson();
        TBSkillEvent skill = TBSkillEvent.GetSkillEventByJson(json);
        return skill;
    }

    public JsonValue ToJson()
    {
        // Booleans are written as 1 or 0 because GetSkillEventByJson treats only 1 as true.
        JsonValue data = JsonValue.Object();
        data.Add("eventId", eventId_);
        data.Add("eventType", (int)type_);
        data.Add("castId", castId_);
        data.Add("targetId", targetId_);
        data.Add("hpOffset", hpOffset_);
        data.Add("isDodge", isDodge_ ? 1 : 0);
        data.Add("isCrit", isCrit_ ? 1 : 0);
        data.Add("isBlockhurt", isBlockHurt_ ? 1 : 0);
        data.Add("isRevive", isRevive_ ? 1 : 0);
        data.Add("isImmune", isImmune_ ? 1 : 0);
        data.Add("natureHurtType", natureHurtType_);
        if (data_ != null)
        {
            data.Add("data", data_);
        }
        data.Add("isReboundDead", isReboundDead ? 1 : 0);
        data.Add("deadSkillEvent", isDeadSkill ? 1 : 0);
        data.Add("is_attach_event", isAttachEvent ? 1 : 0);
        data.Add("immuneNum", immuneNum_);
        data.Add("comboCount", comboCount);
        data.Add("removebuff_id", removeBuffId);

        // An empty target list writes no targetData key, so the rebuilt event keeps isAoe_ false;
        // null entries are skipped.
        if (targetDatas_.Count > 0)
        {
            JsonValue targetData = JsonValue.Array();
            foreach (var val in targetDatas_)
            {
                if (val != null)
                {
                    targetData.Add(val.ToJson());
                }

            }
            data.Add("targetData", targetData);
        }
        if (extrals_.Count > 0)
        {

            JsonValue extralData = JsonValue.Object();
            // Extras are keyed by their names, and null extras are left out.
            foreach (var key in extrals_.Keys)
            {
                TBSkillEvent extra = extrals_[key];
                if (extra != null)
                {
                    extralData.Add(key, extra.ToJson());
                }
            }

            data.Add("extraData", extralData);
        }
        // The attach event is serialized recursively, like the target and extra children.
        if (attachEvent != null)
        {
            data.Add("attachEvent", attachEvent.ToJson());
        }
        return data;
    }

    public static TBSkillEvent GetSkillEventByJson(JsonValue data)
    {
        // Fallbacks mirror the field defaults: eventId -1, comboCount 1, removebuff_id -1, and
        // everything else 0 or false.
        int eventId = JsonUtility.GetInt(data, "eventId", -1);
        TBEventType type = (TBEventType)JsonUtility.GetInt(data, "eventType", 0);
        int castId = JsonUtility.GetInt(data, "castId", 0);
        int targetId = JsonUtility.GetInt(data, "targetId", 0);
        int hpOffset = JsonUtility.GetInt(data, "hpOffset", 0);
        // Only exactly 1 counts as true; for example, an isDodge of 2 reads back as false.
        bool isDodge = JsonUtility.GetInt(data, "isDodge", 0) == 1;
        bool isCrit = JsonUtility.GetInt(data, "isCrit", 0) == 1;
        bool isBlockHurt = JsonUtility.GetInt(data, "isBlockhurt", 0) == 1;
        bool isRevive = JsonUtility.GetInt(data, "isRevive", 0) == 1;
        bool isDeadSkillEvent = JsonUtility.GetInt(data, "deadSkillEvent", 0) == 1;
        bool isImmune = JsonUtility.GetInt(data, "isImmune", 0) == 1;
        bool isAttachEvent = JsonUtility.GetInt(data, "is_attach_event", 0) == 1;
        bool isReboundDead = JsonUtility.GetInt(data, "isReboundDead", 0) == 1;
        int immuneNum = JsonUtility.GetInt(data, "immuneNum", 0);
        int natureHurtType = JsonUtility.GetInt(data, "natureHurtType", 0);
        int comboCount = JsonUtility.GetInt(data, "comboCount", 1);
        int removeBuffId = JsonUtility.GetInt(data, "removebuff_id", -1);

        // The constructor first sets targetId to castId, then SetTarget overwrites it with the
        // stored targetId, which is 0 if the key is absent.
        TBSkillEvent ret_data = new TBSkillEvent(castId, type, eventId);
        ret_data.SetTarget(targetId);
        ret_data.SetComboCount(comboCount);
        ret_data.SetHpOffset(hpOffset);
        ret_data.SetCrit(isCrit);
        ret_data.SetDodge(isDodge);
        ret_data.SetBlockHurt(isBlockHurt);
        ret_data.SetRevive(isRevive);
        ret_data.SetDeadSkillEvent(isDeadSkillEvent);
        ret_data.SetNatureHurtType(natureHurtType);
        ret_data.SetImmune(isImmune);
        ret_data.SetImmuneNum(immuneNum);
        ret_data.SetIsAttach(isAttachEvent);
        ret_data.SetRemoveBuffId(removeBuffId);
        ret_data.SetReboundDead(isReboundDead);
        // If stored data is missing, the empty object made in the constructor stays.
        JsonValue tmpVal = data.Get("data");
        if (tmpVal != null && !tmpVal.IsNull())
        {
            ret_data.SetData(tmpVal);
        }

        JsonValue targetData = data.Get("targetData");

        if (targetData != null && !targetData.IsNull() && targetData.IsArray())
        {
            int len = targetData.GetLength();
            for (int i = 0; i < len; i++)
            {
                JsonValue val = targetData.Get(i);
                if (val != null)
                {
                    TBSkillEvent skillEvent = GetSkillEventByJson(val);
                    // AddTargetData sets isAoe_ on the rebuilt parent, so the flag is restored
                    // from the presence of children.
                    ret_data.AddTargetData(skillEvent);
                }
            }

        }

        JsonValue extralDatas = data.Get("extraData");

        if (extralDatas != null && !extralDatas.IsNull())
        {
            string[] keys = extralDatas.GetKeys();
            if (keys != null)
            {
                foreach (var key in keys)
                {
                    JsonValue val = extralDatas.Get(key);
                    if (val != null)
                    {
                        TBSkillEvent extra = GetSkillEventByJson(val);
                        // AddExtra writes the key into the rebuilt child's extra_key again,
                        // matching the value already inside its data.
                        ret_data.AddExtra(key, extra);
                    }
                }
            }
        }

        JsonValue attachEventObj = data.Get("attachEvent");
        if (attachEventObj != null && !attachEventObj.IsNull())
        {
            // Attach events are rebuilt recursively, so a nested attach chain is restored to its
            // full depth.
            TBSkillEvent attachEvent = GetSkillEventByJson(attachEventObj);
            ret_data.SetAttachEvent(attachEvent);
        }
        return ret_data;
    }
}
