// Stand-in for NGUI (NGUIText): text helpers.
public static class NGUIText
{
	public static string EscapeSymbols(string text)
	{
		if (text != null)
		{
			for (int i = 0, imax = text.Length; i < imax; ++i)
			{
				char c = text[i];
				if (c == '[')
				{
					text = text.Insert(i + 1, "[]");
					i += 2;
					imax += 2;
				}
			}
		}
		return text;
	}
}
