/// <summary>
/// Empty serializable class with no members.
/// </summary>
[System.Serializable]
public class FactoryItemPair
{
}
