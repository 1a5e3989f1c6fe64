/*
 * A text pair keyed by LanguageUnitKey; null_key means empty, and the enum name is the key string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageUnitTextPair : LanguageTextPair
{
	public LanguageUnitKey basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageUnitKey.null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
