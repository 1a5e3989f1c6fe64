/// <summary>
/// Mutable pair of integers, Start and End, both zero by default.
/// </summary>
public class StartAndEndPos
{
	public int Start;
	public int End;
}
