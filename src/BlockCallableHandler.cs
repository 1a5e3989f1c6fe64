/*
 * Runs the base success or fail handling for a socket command, then closes the shared wait layer
 * once no task remains.
 */
using UnityEngine;

public class BlockCallableHandler : SimpleCallableHandler
{
    public BlockCallableHandler(SocketNetCommand command) : base(command)
    {
     
    }

    protected override void SuccessCallbackImpl(NetResponse response)
    {
        base.SuccessCallbackImpl(response);

        FinalCallback();
    }

    public override void FailCallback()
    {
        base.FailCallback();

        FinalCallback();
    }

    public override void FinalCallback()
    {
        // The wait layer stays open while ExecutionManager still reports a task.
        if (!ExecutionManager.GetInstance().HasTask ())
        {
            SocketManager.GetInstance().CloseWaitLayer () ;
        }
    }
}
