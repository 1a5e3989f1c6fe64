/*
 * A text pair keyed by LanguageSignInKeys; signIn_null_key counts as empty, and the enum name is
 * the key string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageSignInTextPair : LanguageTextPair
{
	public LanguageSignInKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageSignInKeys.signIn_null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
