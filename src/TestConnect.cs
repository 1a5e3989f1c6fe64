/*
 * Test component that sends one server-list request half a second after Start, to the host and
 * port set on it, with fixed area, language and version fields. It logs success or failure.
 */
using UnityEngine;
using System.Collections;

public class TestConnect : MonoBehaviour
{
	public string host="192.168.2.15";
	public int  port = 2234;
	// Use this for initialization
	void Start () {
		StartCoroutine(DelaySend());
	}
	
	protected virtual IEnumerator DelaySend()
	{
		// Waits half a second before building and sending the request.
		yield return new WaitForSeconds(0.5f);
		SocketNetCommand loadCommand = new SocketNetCommand(this,NetProtocol.ON_GET_SERVERS, GetServerSuccess, GetServerFail);
		// Non-blocking, with global handling off, so only the two callbacks here react to the
		// reply.
		loadCommand.SetIsBlock(false);
		loadCommand.SetDoGlobalHandle(false);
		loadCommand.SetHost(host);
		loadCommand.SetPort(port);
		loadCommand.UnAddGID();
		loadCommand.AddField("areaId", 0);
		loadCommand.AddField("lang", "zh");
		loadCommand.AddField("versionCode", "1");
		SocketManager.GetInstance().Send(loadCommand);

		
	}

	private void GetServerSuccess(JsonValue json)
	{
		Debug.Log("success ");
	}

	private void GetServerFail(JsonValue json)
	{
		Debug.Log("fail ");
	}

}
