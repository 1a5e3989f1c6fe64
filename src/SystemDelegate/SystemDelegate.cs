/*
 * Shared callback delegate types, named after their parameters: none, one or two ints, a bool with
 * or without an int, one or two strings, a JsonValue with or without an int, a GameObject, a list
 * item with its index, and a Texture2D. FloatDelegate takes a double, and IntIntDelegate is the
 * only one that returns a value.
 */
using UnityEngine;

namespace SystemDelegate
{
    public delegate void VoidDelegate();
    public delegate void IntDelegate(int value);
    public delegate int IntIntDelegate(int value);
    public delegate void DoubleIntDelegate(int first, int second);
    public delegate void FloatDelegate(double value);
    public delegate void BoolDelegate(bool value);
    public delegate void BoolIntDelegate(bool flag, int value);
    public delegate void StringDelegate(string value);
    public delegate void DoubleStrDelegate(string first, string second);
    public delegate void NetDelegate(JsonValue json);
    public delegate void NetIntDelegate(JsonValue json, int value);
    public delegate void GoDelegate(GameObject go);
    public delegate void LoadGODelegate(GameObject go);
    public delegate void InitItemDelegate(GameObject item, int index);
    public delegate void TexDelegate(Texture2D tex);
}
