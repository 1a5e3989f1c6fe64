/*
 * Shows an agent tip for whatever the mouse points at, but only while Time.timeScale is 0. Each
 * frame, Update raycasts from the camera through the mouse position and stores the hit object in
 * mPickUpObj. It calls ShowAgentInfo only when that object changes, and a miss clears both the
 * pick and the tip.
 */
using UnityEngine;

public class RayModel : MonoBehaviour
{
    protected static RayModel sInstance;

    public Camera camera;
    protected bool isEnable = false;
    protected GameObject mPickUpObj;
    
    void Awke() 
    {
        sInstance = this;
    }

    void Start()
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
    }

    void OnDestory()
    {
        sInstance = null;
    }

    void Update()
    {
        // The time-scale check runs every frame; at any nonzero scale the method returns early and
        // leaves any current tip as it is.
        isEnable = Time.timeScale == 0;

        if (!isEnable)
        {
            return;
        }

        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
    
        bool hit = Physics.Raycast(ray, out hitInfo);

        if (hit)
        {
            if (AgentTip.GetInstance() == null)
            {
                return;
            }

            GameObject target = hitInfo.transform.gameObject;

            // A hit whose name does not start with "player" clears the pick and the tip. Because
            // mPickUpObj is then null, the check below still runs ShowAgentInfo for that object.
            if (!target.name.StartsWith("player"))
            {
                mPickUpObj = null;
                AgentTip.GetInstance().ClearTip();
            }

            // Comparing with the last pick keeps the tip from being rebuilt every frame while the
            // mouse stays on one object.
            if (mPickUpObj != target)
            {
                mPickUpObj = target;
                ShowAgentInfo();
            }
        }
        else 
        {
            mPickUpObj = null;

            if (AgentTip.GetInstance() != null)
            {
                AgentTip.GetInstance().ClearTip();
            }
        }
    }

    /// <summary>
    /// 显示Agent信息
    /// </summary>
    protected void ShowAgentInfo()
    {
        if (mPickUpObj != null && AgentTip.GetInstance() != null)
        {
            // Searches the hit object and its parents for an agent view; if none is found, the tip
            // is cleared.
            TBDViewAgent agent = NGUITools.FindInParents<TBDViewAgent>(mPickUpObj);

            if (agent != null)
            {
                AgentTip.GetInstance().ShowAgent(agent.GetAgentProxy());
            }
            else
            {
                AgentTip.GetInstance().ClearTip();
            }
        }
    }
}
