/*
 * A text pair keyed by LanguageStoryKeys; null_key means empty, and the enum name is the key
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageStoryTextPair : LanguageTextPair
{
	public LanguageStoryKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageStoryKeys.null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
