/*
 * Forwards Unity's Update to the script object's Update only while IsUpdate is set, and always
 * forwards OnDestroy.
 */
using UnityEngine;

public class LSharpUpdateBehavior : LSharpBehavior
{
    [HideInInspector]
    public bool IsUpdate = false;


    protected void Update()
    {
        if (IsUpdate)
        {
            CallMethod("Update",  true);
        }
    }

    public override void OnDestroy()
    {
        CallMethod("OnDestroy",  true);
        BJDebug.Log("OnDestroy");
    }

}
