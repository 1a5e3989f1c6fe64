/// <summary>
/// Groups two nested enums: six nature kinds and three hurt outcomes, each with None at 0.
/// </summary>
public class R_PlayerEnum
{
    public enum NatureType
    {
        None,
        Fire,
        Water,
        Tree,
        Light,
        Dark,
    }

    public enum HurtType
    {
        None,
        Hurt,
        Block,
    }
}
