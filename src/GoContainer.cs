/*
 * Holds GameObjects assigned in the Inspector and finds one by name.
 */
using UnityEngine;

public class GoContainer : MonoBehaviour
{

    public GameObject[] gos;

    /// <summary>
    /// Matches case-insensitively through ToLower; null slots are skipped, the first match wins,
    /// and null is returned when none matches.
    /// </summary>
    public GameObject GetPrefab(string name)
    {
        foreach (GameObject go in gos)
        {
            if (go == null)
            {
                continue;
            }
            if (name.ToLower() == go.name.ToLower())
            {
                return go;
            }
        }
        return null;
    }
}
