/*
 * Holds a string key with its string name as settable properties.
 */
using UnityEngine;

public class LanguageEntity
{
    public string key { get; set; }

    public string name { get; set; }
}
