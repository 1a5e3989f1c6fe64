/// <summary>
/// Maps item identifiers to numbers; DIAMOND, the only member, is 1002.
/// </summary>
public enum ITEM_ID
{
	DIAMOND = 1002,
}
