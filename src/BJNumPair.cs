/*
 * A named, serialized slot holding an int, float, string and bool side by side; the caller picks
 * which getter to read.
 */
using System;

[Serializable]
public class BJNumPair {
    public string name;
    public int intField = 0;
    public float floatField = .0F;
    public string strField;
    public bool boolField = false;

    public int GetInt() {
        return intField;
    }
    public float GetFloat() {
        return floatField;
    }
    public string GetString() {
        return strField;
    }
    public bool GetBool() {
        return boolField;
    }
}
