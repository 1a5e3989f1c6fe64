/// <summary>
/// One position constant, Artifact, with the fixed value 6.
/// </summary>
public enum POSITION
{
    Artifact = 6,
}
