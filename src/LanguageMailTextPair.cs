/*
 * A text pair keyed by LanguageMailKeys; mail_null_key means empty, and the enum name is the key
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageMailTextPair : LanguageTextPair
{
	public LanguageMailKeys basicKey;

	protected override bool CheckNull()
	{
		return this.basicKey == LanguageMailKeys.mail_null_key;
	}

	public override string GetKeyStr()
	{
		return this.basicKey.ToString();
	}
}
