/// <summary>
/// Goods function codes; Luancy maps to 1004.
/// </summary>
public enum EnumGoodsFunction
{
    Luancy = 1004,
}
