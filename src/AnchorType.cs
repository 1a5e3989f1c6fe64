/// <summary>
/// Two anchor kinds with explicit values starting at one, so zero matches neither.
/// </summary>
public enum AnchorType
{
         
    arrow = 1,
     
    screen = 2,
}
