/*
 * Keeps active halos in three groups: fire, cure and attribute halos, the last keyed by the
 * attribute each one changes. Queries sum what every halo in a group returns for a target agent,
 * so a halo whose scope excludes the target adds zero. Halos are filed by type and attribute on
 * add and looked up the same way on remove, so those must not change while a halo is registered.
 * Other halo types are ignored.
 */
using System.Collections.Generic;

public class TBAllHaloManager
{
    /// <summary>
    /// Lists are created on demand by GetAttributeHaloByType; the comparer handles the enum keys.
    /// </summary>
    private Dictionary<AgentAttributeType, List<TBHalo>> attributeHalos = new Dictionary<AgentAttributeType, List<TBHalo>>(new FastEnumIntEqualityComparer<AgentAttributeType>());

    private List<TBHalo> fireHalos = new List<TBHalo>();

    private List<TBHalo> cureHalos = new List<TBHalo>();

    public TBAllHaloManager()
    {
    }

    public void AddHalo(TBHalo halo)
    {
        switch (halo.GetHaloType())
        {
            case TBHalo.HaloType.attributeHalo:
                AddAttributeHalo(halo);
                return;
            case TBHalo.HaloType.fireHalo:
                fireHalos.Add(halo);
                return;
            case TBHalo.HaloType.cureHalo:
                cureHalos.Add(halo);
                return;
            default:
                return;
        }
    }

    public void RemoveHalo(TBHalo halo)
    {
        switch (halo.GetHaloType())
        {
            case TBHalo.HaloType.attributeHalo:
                RemoveAttributeHalo(halo);
                return;
            case TBHalo.HaloType.fireHalo:
                fireHalos.Remove(halo);
                return;
            case TBHalo.HaloType.cureHalo:
                cureHalos.Remove(halo);
                return;
            default:
                return;
        }
    }

    public int GetCureOffsetRate(TBLogicAgent target)
    {
        return HandlHalos(target, cureHalos);
    }

    public int GetFireOffsetRate(TBLogicAgent target)
    {
        return HandlHalos(target, fireHalos);
    }

    public int GetAttributeOffsetRate(TBLogicAgent target, AgentAttributeType attributeType)
    {
        List<TBHalo> attributeHaloByType = GetAttributeHaloByType(attributeType);
        return HandlHalos(target, attributeHaloByType);
    }

    protected void AddAttributeHalo(TBHalo halo)
    {
        List<TBHalo> attributeHaloByType = GetAttributeHaloByType(halo.GetChangeAttributeType());
        attributeHaloByType.Add(halo);
    }

    protected void RemoveAttributeHalo(TBHalo halo)
    {
        List<TBHalo> attributeHaloByType = GetAttributeHaloByType(halo.GetChangeAttributeType());
        attributeHaloByType.Remove(halo);
    }

    /// <summary>
    /// Sums HandlerAgent over the list, and an empty list gives 0; halos returning 50 and 30 for
    /// the target give 80.
    /// </summary>
    protected int HandlHalos(TBLogicAgent target, List<TBHalo> halos)
    {
        int total = 0;
        if (halos.Count > 0)
        {
            foreach (TBHalo current in halos)
            {
                total += current.HandlerAgent(target);
            }
        }
        return total;
    }

    /// <summary>
    /// Creates and stores an empty list for an attribute type on first request, so it never returns
    /// null and even a read-only query registers the key.
    /// </summary>
    public List<TBHalo> GetAttributeHaloByType(AgentAttributeType attributeType)
    {
        List<TBHalo> list = null;
        if (attributeHalos.ContainsKey(attributeType))
        {
            list = attributeHalos[attributeType];
        }
        else
        {
            list = new List<TBHalo>();
            attributeHalos[attributeType] = list;
        }
        return list;
    }
}
