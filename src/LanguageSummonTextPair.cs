/*
 * A text pair keyed by LanguageSummonKeys; summon_null_key counts as empty, and the enum name is
 * the key string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageSummonTextPair : LanguageTextPair
{
	public LanguageSummonKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageSummonKeys.summon_null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
