/*
 * Shows an agent tip while the pointer hovers over this object. Each instance takes its index from
 * the shared static counter sindex in Awake, in creation order. On its first hover it uses that
 * index to fetch an AgentProxy from battleController and then caches it.
 */
using UnityEngine;



public class HeadTip : MonoBehaviour
{
    protected static int sBattleIndex = 0;
    protected int index = -1;

    public TBDPlayerModel battleController;
    public GameObject container;
    protected AgentProxy mAgentProxy;

    protected static int sindex = 0;

	void Awake () 
    {
        // Instances that wake in sequence receive 0, 1, 2 and so on; Start sets the counter back
        // to 0, and OnDestroy sets it to this instance's index.
        index = sindex;
        sindex++;
        TestRegisterEvent();
	}

    void Start() 
    {
        sindex = 0;
    }
	
	// Update is called once per frame
	void Update () 
    {
 
    }

    void OnDestroy()
    {
        Debug.Log("OnDestory........");
        sindex = index;
    }

    public void TestRegisterEvent()
    {
        UIEventListener.Get(gameObject).onHover = ShowAgentInfo;
    }

    /// <summary>
    /// 显示Agent信息
    /// </summary>
    public void ShowAgentInfo(GameObject obje, bool hover)
    {
        if (AgentTip.GetInstance() == null)
        {
            return;
        }

        // The proxy is looked up lazily and cached. When the lookup returns null, nothing is
        // shown, and the lookup is tried again on the next hover.
        if (mAgentProxy == null)
        {
            if (index >= 0)
            {
                mAgentProxy = battleController.GetAgentProxy(index);
            }

            if (mAgentProxy == null)
            {
                return;
            }
        }

        if (hover)
        {
            AgentTip.GetInstance().ShowAgent(mAgentProxy);
        }
        else 
        {
            AgentTip.GetInstance().ClearTip();
        }
    }
}
