/*
 * Base class for one state. OnEnter, OnUpdate and OnExit are hooks for subclasses, and Update
 * forwards to OnUpdate only while isUpdate_ is true.
 */
#region using so

using UnityEngine;

#endregion

public class StateAction
{
    #region 状态

    //------------------------------------------------------------------
    public StateAction()
    {
    }

    //------------------------------------------------------------------
    public virtual void OnEnter()
    {
    }

    //------------------------------------------------------------------
    public void Update()
    {
        // isUpdate_ starts true, and once StopUpdate clears it OnUpdate no longer runs; subclasses
        // can set it again because it is protected.
        if (isUpdate_)
        {
            OnUpdate();
        }
    }

    //------------------------------------------------------------------
    public virtual void OnUpdate()
    {
    }

    //------------------------------------------------------------------
    public virtual void OnExit()
    {
    }

    //------------------------------------------------------------------
    public void StopUpdate()
    {
        isUpdate_ = false;
    }

    #endregion

    #region 变量
    //------------------------------------------------------------------	
    protected bool isUpdate_ = true;
    #endregion
}
