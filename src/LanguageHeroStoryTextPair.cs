/*
 * A text pair keyed by LanguageHeroStoryKeys; null_key counts as empty, and the enum name is the
 * key string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageHeroStoryTextPair : LanguageTextPair
{
	public LanguageHeroStoryKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageHeroStoryKeys.null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
