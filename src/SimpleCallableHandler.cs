/*
 * Connects socket callbacks to a SocketNetCommand. It records the round-trip time, feeds ping
 * samples for time-sync commands, and passes the reply body to the command, optionally after an
 * artificial delay. On failure it builds a local reply with NET_ERROR and a translated message, so
 * the command handles timeouts through the same Response path.
 */
using UnityEngine;
using System.Collections;


public class SimpleCallableHandler : NetCallableHandler
{
	protected SocketNetCommand	command_ ;
	
	public SimpleCallableHandler(SocketNetCommand command)
	{
		command_ = command ;
	}

	public void SuccessCallback(NetResponse response) 
	{
		command_.spanTime = response.SpanTime;
		if (response.Code == NetProtocol.ON_GET_SAME_TIME)
		{
			// Only ON_GET_SAME_TIME replies feed NetPingManager, so other commands leave the ping
			// statistics unchanged.
			NetPingManager.GetInstance().AddPing(command_.spanTime);
		}

        if (SocketManager.GetInstance().fakeWaitTime > 0)
        {
            // The coroutine runs on SocketManager because this class is not a MonoBehaviour; a
            // positive fakeWaitTime delays Response by that many seconds.
            SocketManager.GetInstance().StartCoroutine(DelaySuccessCallback(response));
        }else
        {
            SuccessCallbackImpl(response);
        }
    }

    protected IEnumerator DelaySuccessCallback(NetResponse response)
    {
        yield return new WaitForSeconds(SocketManager.GetInstance().fakeWaitTime);
        SuccessCallbackImpl(response);
    }

    protected virtual void SuccessCallbackImpl(NetResponse response)
    {
        command_.Response(response.Body);
    }

    public virtual void FailCallback()
    {
		// -1 marks a failed round trip, and for time-sync commands this value is still passed to
		// AddPing.
		command_.spanTime = -1;
		if (command_.GetCommandCode () == NetProtocol.ON_GET_SAME_TIME)
		{
			NetPingManager.GetInstance().AddPing(command_.spanTime);
		}
        Error("server_timeout");
    }

    public virtual void FinalCallback() 
	{
		
	}

	protected void Error(string errorStr)
	{
		JsonValue json = new JsonValue();
		json.Add(NetStatus.ON_ERROR_MSG, LanguageManager.GetInstance().GetText(errorStr));
        json.Add(NetStatus.ON_STATUS_CODE, NetStatusCode.NET_ERROR);
        // The command receives the same JSON shape as a server reply, with sc set to -2000.
        command_.Response(JsonUtility.ToString(json));
        BJDebug.Log("[SimpleCallableHandler] net has a error: " + errorStr);
    }
}
