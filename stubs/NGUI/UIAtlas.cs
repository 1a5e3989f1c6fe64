// Stand-in for NGUI (UIAtlas): a named list of sprite entries; no texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// Nothing here adds to this list, unlike NGUI's spriteList, so GetSprite gives null for every
	/// name.
	/// </summary>
	List<UISpriteData> mSprites = new List<UISpriteData>();

	public UIAtlas replacement;

	public UISpriteData GetSprite(string name)
	{
		if (replacement != null) return replacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		if (replacement != null) return replacement.GetListOfSprites();
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && !string.IsNullOrEmpty(mSprites[i].name)) list.Add(mSprites[i].name);
		return list;
	}
}
