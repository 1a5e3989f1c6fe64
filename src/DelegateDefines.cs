/*
 * Declares callback delegate types: parameterless, byte-array, AssetBundle, and two with identical
 * window, object, data and function-name parameters.
 */
using UnityEngine;
using System;

public class DelegateDefines
{
    public delegate void VoidVoidDelegate();
    public delegate void ByteDelegate(byte[] bytes);
    public delegate void VoidDelegate(string strWnd, UnityEngine.Object obj, System.Object data, string callfunction);
    public delegate void VoidObjectDelegate(string strWnd, UnityEngine.Object obj, System.Object data, string callfunction);
    public delegate void VoidBundleDelegate(AssetBundle ab);
}
