/*
 * Shows a debug label for one agent proxy: ShowAgent stores it and refreshes at once, then each
 * frame writes its show info followed by the original agent info JSON, until ClearTip drops the
 * proxy.
 */
using UnityEngine;

public class AgentTip : MonoBehaviour {
    public UILabel tip;

    public AgentProxy proxy;

    protected static AgentTip mInstance = null;
    public static AgentTip GetInstance() {
        return mInstance;
    }

    void Awake() {
        mInstance = this;
    }

    void OnDestroy() {
        mInstance = null;
    }

    public void ClearTip() {
        tip.text = string.Empty;
        proxy = null;
    }

    public void ShowAgent(AgentProxy inProxy) {
        proxy = inProxy;
        // Calls Update directly so the label fills in this frame instead of the next one.
        Update();
    }

    void Update() {
        if (proxy != null) {
            AgentInfo agentInfo = proxy.GetAgentInfo();
            string jsonString = agentInfo.GetOriginal().ToString();
            tip.text = proxy.GetShowInfo() + "\n原来的info----------\n" + jsonString;
        }
    }
}
