/// <summary>
/// Two card kinds valued zero and one: month card and final card.
/// </summary>
public enum CardType
{
    monthCard,
    finalCard,
}
