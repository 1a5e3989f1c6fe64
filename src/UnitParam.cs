/// <summary>
/// Holds the shared layer name constant, set to "Tile".
/// </summary>
public class UnitParam
{
    public const string UNIT_LAYER = "Tile";
     
}
