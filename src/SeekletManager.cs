/*
 * Keeps one scene-surviving component that copies inspector-set name/value pairs into a dictionary
 * on Awake and returns them by name, including the crypt sign and crypt key entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SeekletManager : MonoBehaviour
{
    private static SeekletManager instance_ = null;

    [Serializable]
    public class SeekletPair
    {
        public string keyName;
        public string value;
    }

	private const string CRYPT_SIGN_NAME = "cryptSign";	//加密签名
	private const string CRYPT_SIGN_KEY = "cryptKey";	//加密签名钥匙

	public SeekletPair[] ysArray = new SeekletPair[0];

	private Dictionary<string, string> ysMap = new Dictionary<string, string>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

        // A second instance logs an error but still takes over instance_, and both objects survive
        // scene loads.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
		instance_ = this;

		foreach(SeekletPair sp in ysArray)
		{
			// If two pairs share a keyName, the later array element wins.
			ysMap[sp.keyName] = sp.value;
		}
    }

	public static SeekletManager GetInstance()
	{
		return instance_;
	}

	public string GetCryptSign()
	{
		// Uses the dictionary indexer, so a missing entry throws KeyNotFoundException instead of
		// returning null; GetCryptKey and GetKey behave the same way.
		return ysMap[CRYPT_SIGN_NAME];
	}

	public string GetCryptKey()
	{
		return ysMap[CRYPT_SIGN_KEY];
	}

	public string GetKey(string keyName)
	{
		return ysMap[keyName];
	}
}
