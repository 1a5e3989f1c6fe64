/*
 * Serializable entry linking a unit type to its object, bundle name, selection texture and display
 * name.
 */
using UnityEngine;
[System.Serializable]
public class UnitTypeItem
{
    public string unitType;
    /// <summary>
    /// Still serialized; HideInInspector only hides it in the Inspector.
    /// </summary>
    [HideInInspector]
    public GameObject unitObj;
    public string bundleName;
    public Texture2D selBulidTex;
    public string unitName;

    public string GetunitName()
    {
        return unitName;
    }

    public GameObject GetUnitObj()
    {
        return unitObj;
    }

    public string GetUnitType()
    {
        return unitType;
    }

    public Texture2D GetUnitSelBulidTex()
    {
        return selBulidTex;
    }
}
