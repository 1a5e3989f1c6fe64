/// <summary>
/// Plain value struct holding macrotiaRelicMaxProduceNum and macrotiaRelicProduceRateUnitMin, both
/// zero by default.
/// </summary>
public struct MacrotiaRelicParam
{
    public int macrotiaRelicMaxProduceNum;
    public int macrotiaRelicProduceRateUnitMin;
}
