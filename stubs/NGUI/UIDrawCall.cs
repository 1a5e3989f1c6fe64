// Stand-in for NGUI (UIDrawCall): a panel's draw call; holds its render queue, nothing is drawn.
public class UIDrawCall
{
	public int renderQueue = 3000;
}
