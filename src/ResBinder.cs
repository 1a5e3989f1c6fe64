/*
 * Holds one static, shared map from string keys to ResBinderManage.ResConfig entries.
 */
using System.Collections.Generic;
using UnityEngine;


public static partial class ResBinder
{ 
    /// <summary>
    /// No initializer here, so it stays null until something assigns it.
    /// </summary>
    public static Dictionary<string, ResBinderManage.ResConfig> m_mapData;
}
