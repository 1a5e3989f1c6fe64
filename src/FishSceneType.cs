/// <summary>
/// Coin is 1 and Material is 2; no member has the value 0.
/// </summary>
public enum FishSceneType
{
    Coin=1,//浅海
    Material=2,//深海

}
