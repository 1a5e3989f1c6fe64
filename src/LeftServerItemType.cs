/// <summary>
/// Four server list item kinds, normalServer at 0 through lastLoginServer at 3.
/// </summary>
public enum LeftServerItemType
{
	normalServer,
	recommandServer,
	NohaveServer,
	lastLoginServer,
}
