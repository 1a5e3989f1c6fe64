// Stand-in for the Unity engine (Font, FontStyle, GUI text types): values held, nothing drawn.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0
	}

	public sealed class Font : Object
	{
		public Font() { }
	}
}
