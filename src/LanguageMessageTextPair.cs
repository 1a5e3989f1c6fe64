/*
 * A text pair keyed by LanguageMessageKeys; null_key counts as empty, and the enum name is the key
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageMessageTextPair : LanguageTextPair
{
	public LanguageMessageKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageMessageKeys.null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
