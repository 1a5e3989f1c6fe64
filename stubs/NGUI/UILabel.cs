// Stand-in for NGUI (UILabel): holds its text and text settings; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
	}

	string mText = "";

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public int fontSize = 16;
	public FontStyle fontStyle = FontStyle.Normal;
	public UIFont bitmapFont;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public bool supportEncoding = true;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public string processedText { get { return mText; } }

	/// <summary>
	/// Always null here; NGUI returns the link under that point when the text has url tags.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos) { return null; }
}
