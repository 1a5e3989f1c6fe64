/// <summary>
/// Separates a normal activity from a new player one, valued zero and one.
/// </summary>
public enum ActivityType
{
    normal,
    newPlayer,
}
