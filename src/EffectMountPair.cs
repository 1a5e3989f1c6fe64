/*
 * A serializable pair holding a string key and a GameObject used as an effect mount.
 */
using UnityEngine;
using System;

[Serializable()]
public class EffectMountPair
{
	public string mountKey;
	public GameObject effectMountObj;

	public EffectMountPair()
	{ 
		
	}
}
