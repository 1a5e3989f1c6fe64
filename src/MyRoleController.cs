/*
 * Drives the local player from mouse input while at most one UI is open. Pressing the button
 * raycasts into the scene to set InputPoint, clears and re-picks the NPC, and opens another
 * player's info panel on a hit. Holding the button keeps retargeting, and navigation starts once
 * the target is more than 0.5 units away. The player's position is sent to the server on an
 * interval taken from GlobalConfig.
 */
using UnityEngine;

public class MyRoleController : PlayerLocalCtrl {

    float timeCount = 0;

	void Start () {
        // A pending walk-to-NPC request in the session is run at start, and its flag is cleared so
        // it runs only once.
        if (SessionManager.GetInstance().isMoveToNpc)
        {
            WorldMapManager.Instance.MovePlayerToTargetNpcPos(SessionManager.GetInstance().getRewardNpc,null);
            SessionManager.GetInstance().isMoveToNpc = false;
        }
	}
	
	/// <summary>
	/// 更新角色位置命令
	/// </summary>
	protected override void UpdateOperate()
	{
        // Both input handling and the position timer are skipped whenever more than one UI is
        // open.
        if (UIManager.GetInstance().GetUICount() <= 1)
        {
            // GetMouseButton is also true on the press frame. UIRayBreak drops input whose cursor
            // ray from the 2D UI camera hits a collider.
            if (Input.GetMouseButton(0) && !UIRayBreak())
            {
                if (Input.GetMouseButtonDown(0))
                {
                    RayShoot(Input.mousePosition, true);
                    WorldMapManager.Instance.ShowMouseEffect(InputPoint);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // On the release frame there is no retarget and no navigation.
                    return;
                }
                else
                {
                    RayShoot(Input.mousePosition);
                }
                if (Vector3.Distance(transform.parent.position, InputPoint) > 0.5f)
                {
                    PlayerNavigation();
                }
            }

            // The timer advances only inside the UI-count check, so it pauses while extra UI is
            // open.
            timeCount += Time.deltaTime;
            if (timeCount >= GlobalConfig.GetInstance().mainScenePlayerPosUpTime)
            {
                SendMyPosToServer();
                timeCount = 0;
            }
        }
	}

    private bool UIRayBreak()
    {
        // With no 2D camera, input is never blocked.
        if (UIManager.GetInstance().camera2D != null)
        {
            Ray ray = UIManager.GetInstance().camera2D.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray))
            {
                return true;
            }
        }
        return false;
    }

    private void RayShoot(Vector3 vc, bool isDown = false)
    {
        Ray ray = WorldMapManager.Instance.mainCamera.ScreenPointToRay(vc);
        // RaycastAll returns hits in no guaranteed order, so when several Terrain colliders are
        // hit, the one last in the array sets InputPoint.
        RaycastHit[] hits = Physics.RaycastAll(ray, 5000);
        if (isDown)
        {
            // A press clears the earlier NPC choice, so only an NPC hit by this press stays
            // selected.
            Npc = null;
        }
        if (hits.Length > 0)
        {
            Debug.DrawLine(Input.mousePosition, hits[hits.Length - 1].point, Color.red);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.CompareTag("Terrain"))
                {
                    InputPoint = hits[i].point;
                }
                if (isDown)
                {
                    if (hits[i].collider.CompareTag("NPC"))
                    {
                        Npc = hits[i].collider.gameObject;
                    }

                    if (hits[i].collider.CompareTag("OtherPlayer"))
                    {
                        OnClickOtherPlayer(hits[i].collider.gameObject);
                    }
                }
            }
        }
    }

    protected void SendMyPosToServer()
    {
        // Sends x and z as a Vector2 string without blocking; UpSuccess ignores the reply.
        SocketNetCommand command = new SocketNetCommand((short)RequestCommandId.GAMER_CHANGE_POINT, UpSuccess);
        command.AddField("point", new Vector2(myRealPos.x, myRealPos.z).ToString());
        command.SetIsBlock(false);
        SocketManager.GetInstance().Send(command);
    }

    private void UpSuccess(JsonValue r)
    {

    }

    private void OnClickOtherPlayer(GameObject otherPlayer)
    {
        BasePanelController.GetInstance().InterludeOtherPlayer.Refresh(otherPlayer.GetComponent<OtherPlayerController>().friendInfo);
        BasePanelController.GetInstance().InterludeOtherPlayer.mObj.SetActive(true);
    }
}
