/*
 * Entering this state logs it and creates the GameBundleInitController.
 */
using UnityEngine;

public class SyncBundleInitialize : StateAction
{
    public override void OnEnter()
    {
        BJDebug.LogCG("[State] SyncBundleInitialize");

        GameBundleInitController.Create();
    }
}
