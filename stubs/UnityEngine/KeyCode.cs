// Stand-in for the Unity engine (UnityEngine.KeyCode): Unity's key values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		A = 97, I = 105,
		Q = 113, S = 115,
		Home = 278
	}
}
