/// <summary>
/// Enum with four values, numbered 0 to 3 in declared order.
/// </summary>
public enum direction
{
	leftToRight,
	rightToLeft,
	downToUp,
	upToDown,
}
