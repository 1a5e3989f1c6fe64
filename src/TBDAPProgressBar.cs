/*
 * Shows an agent's AP fraction as a progress bar. UpdateProgress runs through the player model's
 * update delegates and is registered by Init. The agent setter decides whether Init runs at once
 * or waits for the new agent's initDel_.
 */
using UnityEngine;

/// <summary>
/// AP进度条 
/// </summary>
public class TBDAPProgressBar : TBDCharactorProgressBar
{
    protected bool isCallInit;

    public TBDViewAgent agent
    {
        set
        {
            if (mAgent != null)
            {
                mAgent.initDel_ -= Init;
                if (isCallInit)
                {
                    RemoveUpdate();
                }
            }

            mAgent = value;

            // The first assignment calls Init immediately. Once Init has run, a later assignment
            // removes the current update and re-registers it only when the new agent fires
            // initDel_.
            if (isCallInit)
            {
                mAgent.initDel_ += Init;
            }
            else
            {
                Init();   
            }
        }

        get
        {
            return mAgent;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Setting this flag makes any later agent change go through the deferred path in the
        // setter.
        isCallInit = true;
        TBViewBattleData.GetInstance().playerModel.AddUpdateDel(UpdateProgress);
    }

    /// <summary>
    /// 移除update进度数据
    /// </summary>
    public void RemoveUpdate()
    {
        TBViewBattleData.GetInstance().playerModel.RemoveUpdateDel(UpdateProgress);
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    private void UpdateProgress()
    {
        // Reads the AP fraction from the proxy and applies it without animation, through Refresh's
        // default argument.
        AgentProxy proxy = agent.GetAgentProxy();
        float percent = proxy.GetApPercent();
        Refresh(percent);
    }
}
