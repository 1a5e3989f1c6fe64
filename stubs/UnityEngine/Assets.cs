// Stand-in for the Unity engine (textures, materials, shaders, meshes, clips): values held, nothing drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureWrapMode
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public class Texture2D : Texture
	{
		byte[] mData = new byte[0];

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		/// <summary>
		/// Pixels are never kept here: SetPixel and ReadPixels do nothing and both encoders return
		/// an empty array, where Unity returns the encoded image.
		/// </summary>
		public byte[] EncodeToPNG() { return mData; }
		public byte[] EncodeToJPG() { return mData; }
		public void Apply() { }
		public void SetPixel(int x, int y, Color color) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		static readonly System.Collections.Generic.Dictionary<string, object> sGlobals = new System.Collections.Generic.Dictionary<string, object>();
		public static void SetGlobalInt(string name, int value) { sGlobals[name] = value; }
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}
}
