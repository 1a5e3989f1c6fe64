/// <summary>
/// 精灵genan表
/// </summary>
public class EidolonBaseConfig 
{
    protected int id_;
    /// <summary>
    /// Reads only "eidolonId". Subclasses can override both Init and GetId.
    /// </summary>
    public virtual void Init(JsonValue json) { id_ = json.Get("eidolonId").GetInt(); }

    public virtual int GetId() {  return id_;}
}
