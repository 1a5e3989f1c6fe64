/// <summary>
/// Account kinds: unregister (0) and user (1).
/// </summary>
public enum AccountType
{
	unregister,
	user,
}
