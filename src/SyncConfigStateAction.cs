/*
 * Points the socket manager at the current server's host and port, so later game-server commands
 * reach it, then creates the GameModuleLoadController.
 */
using UnityEngine;

public class SyncConfigStateAction : StateAction {
    private SocketNetCommand loadCommand_;

    public override void OnEnter() {
        BJDebug.LogCG("[State] SyncConfig");
        AreaServerInfo info = SessionManager.GetInstance().GetCurrentServer();
        SocketManager.GetInstance().SetIPAddress(info.GetHost(), info.GetPort());

		GameModuleLoadController.Create ();

    }
}
