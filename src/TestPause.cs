/*
 * Passes a fixed arithmetic expression string to Formula.Compute on Start and logs whatever it
 * returns.
 */
using UnityEngine;

public class TestPause : MonoBehaviour
{
	public TestPause()
	{
	}

	public void Start()
	{
		var s = Formula.Compute("( 1 + ( ( 55 - 5.0 ) / ( 4 + 1 ) ) )");
		Debug.Log(s);
	}
}
