using UnityEngine;

public class TestMove : MonoBehaviour
{
	public UIMoveToItemAction moveAction;
	public int moveIndex;
	public bool isMove;

	public TestMove()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Inspector toggle: ticking isMove fires one move to moveIndex and then resets itself.
		if(isMove == true)
		{
			moveAction.MoveToIndex(moveIndex, false, 1);
			isMove = false;
		}
	}
}
