/// <summary>
/// Holds a land id and node id set once in the constructor. EidolonAIController reads the land id
/// to choose wander targets.
/// </summary>
public class EidolonPos
{
    private string mLandId;
    private int mNodeId;

    public EidolonPos(string landId, int nodeId)
    {
        mLandId = landId;
        mNodeId = nodeId;
    }

    public string GetLandId()
    {
        return mLandId;
    }

    public int GetNodeId()
    {
        return mNodeId;
    }
}
