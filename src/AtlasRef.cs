/*
 * Serializable pairing of an atlas name with the objects requesting it.
 */
using UnityEngine;

[System.Serializable]
public class AtlasRef
{
    public string atlasName;
    public GameObject[] atlasRequestGOs;
}
