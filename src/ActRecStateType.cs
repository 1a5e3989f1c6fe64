/// <summary>
/// Five receive states numbered from zero: one allows receiving and four block it for different
/// reasons.
/// </summary>
public enum ActRecStateType
{
    cantReceive_noReach = 0,
    canReceive,
    cantReceive_received,
    cantReceive_waitTime,
    cantReceive_outTime,
    
}
