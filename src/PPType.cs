/// <summary>
/// Four constants, none at 0 through maxPp at 3.
/// </summary>
public enum PPType
{
	none,
	buyPp,
	miniPp,
	maxPp,
}
