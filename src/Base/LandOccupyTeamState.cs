/*
 * Enum of four team land-occupation states, valued 0 to 3 in order.
 */
namespace Base
{
    public enum LandOccupyTeamState
    {
        TeamNoOccupyTime,
        TeamFullyOccupied,
        TeamTheFreezing,
        TeamOccupationProgress
    }
}
