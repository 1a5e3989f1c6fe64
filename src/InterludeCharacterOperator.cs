/*
 * Each frame, checks every key registered in keyOperateDic and calls its handler once, on the
 * frame the key goes down. Subclasses fill the dictionary with their key bindings.
 */
using UnityEngine;
using System.Collections.Generic;


public class InterludeCharacterOperator : MonoBehaviour
{
    protected delegate void OperateFunc();
    protected Dictionary<KeyCode, OperateFunc> keyOperateDic = new Dictionary<KeyCode, OperateFunc>(new FastEnumIntEqualityComparer<KeyCode>());

    void Update()
    {
        foreach (var key in keyOperateDic.Keys)
        {
            if (Input.GetKeyDown(key))
            {
                if (keyOperateDic[key] != null)
                    keyOperateDic[key]();
            }
        }
    }
}
