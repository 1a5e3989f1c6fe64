// Stand-in for the Unity engine (Font, FontStyle, GUI text types): values held, nothing drawn.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0
	}

	public struct CharacterInfo
	{
		public int index;
		public float width;
		public int size;
		public FontStyle style;
		public int advance { get; set; }
		public int glyphWidth { get; set; }
		public int glyphHeight { get; set; }
		public int maxX { get; set; }
		public int maxY { get; set; }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public int fontSize { get; set; } = 16;
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int w = size <= 0 ? fontSize : size;
			if (ch > 0x2E80) { } else w = w / 2;
			info = new CharacterInfo { index = ch, size = size, style = style, width = w, advance = w, glyphWidth = w, glyphHeight = size, maxX = w, maxY = size };
			return true;
		}
	}
}
