/// <summary>
/// Mutable pair of integer x and y, with a constructor that sets both.
/// </summary>
public struct Vector2i
{
    public int x;
    public int y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
