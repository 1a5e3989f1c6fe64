/// <summary>
/// Plain data holder pairing a string land with an int node.
/// </summary>
public class UnitPlace
{
	public string land;
	public int node;
}
