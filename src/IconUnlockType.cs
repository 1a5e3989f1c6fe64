/// <summary>
/// Three icon unlock kinds, numbered implicitly 0, 1 and 2 in order.
/// </summary>
public enum IconUnlockType
{
	NORMAL,
	SOCIAL,
	SPECIAL,
}
