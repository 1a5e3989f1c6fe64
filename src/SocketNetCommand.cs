/*
 * A network request that carries fields, options and its own table of status handlers, and turns
 * the server reply into callbacks. Callers build it with a success callback under status 0 and an
 * optional fail callback, set options such as blocking, signing, host or which common fields to
 * add, then pass it to SocketManager.Send. When the reply arrives Response parses it, may inject a
 * fake status, broadcasts events, drops the reply if the command is destroyed or its page is gone,
 * syncs server time, lets SocketManager's global table claim it, and otherwise dispatches to its
 * own handlers. Network failures arrive as status -2000 and either resend through SocketManager or
 * call the fail callback.
 */
using System;
using UnityEngine;

public class SocketNetCommand : NetCommand{

	/// <summary>
	/// Aliases for NetProtocol codes.
	/// </summary>
	public class PROTOCAL
	{
		public const short REQ_HEADICON_LIST = NetProtocol.ON_GET_UNLOCK_ICONS;
		public const short REQ_MODIFY_HEADICON = NetProtocol.ON_MODIFY_HEAD;
		public const short REQ_MODIFY_NAME = NetProtocol.ON_MODIFY_NAME;
		public const short REQ_ICON_UNLOCK = NetProtocol.ON_UNLOCK_ICONS;
		public const short REQ_PROBLEM_BACK = NetProtocol.ON_SEND_PROBLEM;
		public const short REQ_TITLE_TYPE = NetProtocol.ON_SET_TITLE_TYPE;
	}
	
	/// <summary>
	/// Set by UseSign; OnDataNew caches a returned sign only when this is true.
	/// </summary>
	private bool isSign_;
	protected BlockType mBlockType;
	protected NetStatusHandler statusHandler_ = new NetStatusHandler();
	/// <summary>
	/// Called when the global table claims a reply, when no own handler succeeds, on status 1003
	/// and on -2000 for non-blocking commands.
	/// </summary>
	protected SystemDelegate.NetDelegate defaultFailFunc_ = null;
	/// <summary>
	/// Last -2000 reply, kept by OnNetError for SendCancle.
	/// </summary>
	protected JsonValue errorJson_;
	
	protected bool isAssignHost_;
	
	protected string host_;
	
	protected int port_;
	
	private bool isAddGID_ = true;
	
	private bool isAddMac_ = true;

	private bool isAddChannel_ = true;

	private bool isSyncTime_ = true;

	private bool isSyncDayData_ = true;

	protected bool isDoGlobalHandle_ = true;

	protected bool isCloseConnection_ = true;

	protected bool isDestroy_ = false;

	/// <summary>
	/// True for the constructors taking a MonoBehaviour; such a command's reply is dropped once
	/// that component is destroyed, since Unity compares a destroyed object equal to null.
	/// </summary>
	protected bool isPageRequest_;
	
	protected MonoBehaviour mono_;

	protected bool isConfigRequest_;

	protected bool isNoSendEvent_;

	/// <summary>
	/// Reset by SocketManager before each send and set at the start of Response, even for replies
	/// that are then dropped.
	/// </summary>
	public bool isDone = false;

	public SocketNetCommand(MonoBehaviour mono, short code, SystemDelegate.NetDelegate successFun)
	{
		Init(mono, code, successFun, null, true);
	}
	
	public SocketNetCommand(MonoBehaviour mono, short code, SystemDelegate.NetDelegate successFun, SystemDelegate.NetDelegate errorFun)
	{
		Init(mono, code, successFun, errorFun, true);
	}
	
	public SocketNetCommand (short code, SystemDelegate.NetDelegate successFun)
	{
		Init (null, code, successFun, null, false);
	}

	public SocketNetCommand (short code, SystemDelegate.NetDelegate successFun, SystemDelegate.NetDelegate errorFun)
	{
		Init (null, code, successFun, errorFun, false);
	}
	
	void Init(MonoBehaviour mono, short code, SystemDelegate.NetDelegate successFun, SystemDelegate.NetDelegate defaultFailFunc, bool isPageRequest)
	{	
		mono_ = mono;
	
		code_ = code;
		
		isPageRequest_ = isPageRequest;

		// Status 0 is the success entry; AddSuccessFun adds more callbacks to it.
		NetStatusItemHandler handler = new NetStatusItemHandler (0, false, null, successFun);

		statusHandler_.AddItemHandler (handler);

		defaultFailFunc_ = defaultFailFunc;

		// No setter has run yet, so this sees mBlockType's default value; SetBlockType and
		// SetIsBlock register another -2000 entry for the new mode.
		if (IsBlock ()) {
		
			this.AddItemHandler(-2000, OnNetError);
		
		} else {
			
			this.AddItemHandler(-2000, OnNetErrorWithNoBlock);
		}
		
		isAddGID_ = true;
		
		isAddMac_ = true;
	}

	public void AddSuccessFun (SystemDelegate.NetDelegate fun) {

		NetStatusItemHandler handler = statusHandler_.GetItemHandler (0);

		handler.AddFun (fun);
	}

	private bool IsInvalid ()
	{
		return (isPageRequest_ && mono_ == null);
	}

	private void FakeSc(JsonValue jsonData)
	{
		if (SocketManager.GetInstance().IsUseFakeSc())
		{
			// Added before any handling, so status dispatch and the global table see the fake
			// code.
			jsonData.Add("sc", SocketManager.GetInstance().GetFakeSc());
		}
	}

	public override void Response(string recvStr)
	{
		JsonValue jsonData = JsonUtility.ToObject(recvStr);
		FakeSc(jsonData);

		isDone = true;
		
		// RESPONSE_EVENT goes out before the validity check, so listeners also see replies the
		// command itself drops.
		if(!isNoSendEvent_)
		{
			EventNotificationCenter.GetInstance().Broadcast<int, JsonValue>("RESPONSE_EVENT", code_, jsonData);
		}

		if (IsDestroy () || IsInvalid ()) {
		
			UnityEngine.Debug.Log(GetCommandCode()+"[SocketNetCommand] Invalid SocketNetCommand "+IsInvalid());
			
			return;
		}

		// Server time "tc" updates the game clock unless UnSyncTime was called.
		if (isSyncTime_ && !jsonData.Get("tc").IsNull()) {

			long ctm = jsonData.Get("tc").GetLong();
			
			GameManager.GetInstance().SetCurrentTime (ctm);
		}

		// When the global table claims the reply, only the fail callback runs; the guide, day and
		// chat events below are skipped.
		if(isDoGlobalHandle_ && SocketManager.GetInstance().GlobalHandle(jsonData))
		{
			if(defaultFailFunc_ != null)
			{
				defaultFailFunc_(jsonData);
			}
			return;
		}
		
		bool succeed = statusHandler_.Response (jsonData);

		if (!succeed && defaultFailFunc_ != null) {

			defaultFailFunc_(jsonData);
		}
		
		if(!isNoSendEvent_)
		{
			EventNotificationCenter.GetInstance().Broadcast<int>("guide_network_event", code_);
		}

		// A "d" day field can trigger SocketManager's basic-data resync when the server day
		// changed.
		if (isSyncDayData_ && !jsonData.Get("d").IsNull()) {
			SocketManager.GetInstance().SyncDayData (jsonData.Get("d").GetInt());
		}

		if (!isNoSendEvent_) {

			if (!jsonData.Get ("chat").IsNull ()) {
				EventNotificationCenter.GetInstance ().Broadcast<JsonValue> ("fetch_chat_info", jsonData);
			}

			if (!jsonData.Get ("dailyTaskInfo").IsNull ()) {

				EventNotificationCenter.GetInstance ().Broadcast<JsonValue> ("daily_init", jsonData);
			}

			if (!jsonData.Get ("societyDailyTaskInfo").IsNull ()) {
				
				EventNotificationCenter.GetInstance ().Broadcast<JsonValue> ("GUILD_TASK_INIT", jsonData);
			}
		}
	}

	public void UnAddGID()
	{
		isAddGID_ = false;
	}
	
	public bool IsAddGID()
	{
		return isAddGID_;
	}

	public void UnAddMac()
	{
		isAddMac_ = false;
	}

	public void UnSyncTime ()
	{
		isSyncTime_ = false;
	}
	
	public bool IsAddMac()
	{
		return isAddMac_;
	}

	public bool IsAddChannel()
	{
		return isAddChannel_;
	}
	
	public void UnAddChannel()
	{
		isAddChannel_ = false;
	}
	
	/// <summary>
	/// Call after the constructor: it adds the cached sign for this code (empty if none) and
	/// registers 1003 so a refreshed sign is stored and the fail callback runs; the next signed
	/// command then sends the new sign.
	/// </summary>
	public void UseSign()
	{
		isSign_ = true;
		
		AddField("sign", SocketManager.GetInstance().GetSign(GetCommandCode()));
		
		AddItemHandler(1003, OnDataNew);
	}
	
	public void OnDataNew(JsonValue jsonData)
	{
		if(isSign_ && !jsonData.Get("sign").IsNull())
		{
			SocketManager.GetInstance().AddSign(GetCommandCode(), jsonData.Get("sign").GetString());
		}
		
		if(defaultFailFunc_ != null)
		{
			defaultFailFunc_(jsonData);
		}
	}
	
	public void SetHandler(NetStatusHandler statusHandler)
	{
		statusHandler_ = statusHandler;
	}
	
	public NetStatusHandler GetHandler()
	{
		return statusHandler_;
	}
	
	/// <summary>
	/// Entries added here carry an empty message.
	/// </summary>
	void AddItemHandler(int statusCode, SystemDelegate.NetDelegate fun)
	{
		statusHandler_.AddItemHandler(new NetStatusItemHandler(statusCode, false, string.Empty, fun));
	}
	
	/// <summary>
	/// Plain field JSON, sent for negative command codes.
	/// </summary>
	public string GetContent()
	{
		return JsonUtility.ToString(fieldMap_);
	}
	
	/// <summary>
	/// Wraps the fields as {sign, command, root}; sign is Md5Sum of the field JSON joined by
	/// "&amp;" to the crypt sign, e.g. fields F and crypt value K hash "F&amp;K".
	/// </summary>
	public string GetSignContent()
	{	
		JsonValue json = JsonValue.Object ();
		json.Add ("sign", Md5Sum.Encode (JsonUtility.ToString (fieldMap_) + "&" + SeekletManager.GetInstance ().GetCryptSign ()));
		json.Add ("command", code_);
		json.Add ("root", fieldMap_);
				
		return JsonUtility.ToString (json);
	}
	
	public JsonValue GetContentJson()
	{
		return fieldMap_;
	}
	
	/// <summary>
	/// no_block is the only non-blocking type; block_and_mask also shows the wait mask, and any
	/// other type blocks without it.
	/// </summary>
	public bool IsBlock()
	{
		return mBlockType != BlockType.no_block;
	}

	public bool IsMask()
	{
		return mBlockType == BlockType.block_and_mask;
	}

	public void SetIsNoSendEvent(bool isNoSendEvent)
	{
		isNoSendEvent_ = isNoSendEvent;
	}

	public bool IsNoSendEvent()
	{
		return isNoSendEvent_;
	}

	public void SetBlockType(BlockType blockType)
	{
		mBlockType = blockType;

		if(IsBlock())
		{
			AddItemHandler(-2000, OnNetError);
		}
		else
		{
			AddItemHandler(-2000, OnNetErrorWithNoBlock);
		}
	}

	/// <summary>
	/// true maps to block_and_mask and false to no_block.
	/// </summary>
	public void SetIsBlock(bool isBlock)
	{
		mBlockType = isBlock ? BlockType.block_and_mask : BlockType.no_block;
		
		if(IsBlock())
		{
			AddItemHandler(-2000, OnNetError);
		}
		else
		{
			AddItemHandler(-2000, OnNetErrorWithNoBlock);
		}
	}

	public void SetDoGlobalHandle(bool doGlobalHandle)
	{
		isDoGlobalHandle_ = doGlobalHandle;
	}

	public void SetIsCloseConnection(bool isCloseConnection)
	{
		isCloseConnection_ = isCloseConnection;
	}
	
	public bool IsCloseConnection()
	{
		return isCloseConnection_;
	}

	/// <summary>
	/// Also marks the command as host-assigned and silences its events; SetPort alone has no effect
	/// on routing unless a host was set.
	/// </summary>
	public void SetHost(string host)
	{
		host_ = host;
		
		isAssignHost_ = true;
		isNoSendEvent_ = true;
	}
	
	public void SetPort(int port)
	{
		port_ = port;
	}
	
	public string GetHost()
	{
		return host_;
	}
	
	public int GetPort()
	{
		return port_;
	}
	
	public bool IsAssignHost()
	{
		return isAssignHost_;
	}

	/// <summary>
	/// true makes Response drop the reply after setting isDone and broadcasting RESPONSE_EVENT.
	/// </summary>
	public void SetDestroy(bool val)
	{
		isDestroy_ = val;
	}

	public bool IsDestroy()
	{
		return isDestroy_;
	}
	
	public void SetIsSyncDayData (bool isSyncDayData){

		isSyncDayData_ = isSyncDayData;
	}

	public void SetIsConfigRequest (bool val)
	{
		isConfigRequest_ = val;
	}

	public bool IsConfigRequest ()
	{
		return isConfigRequest_;
	}

	/// <summary>
	/// Config requests resend at once without a dialog; replies without "notSendAgain" show the
	/// localized errorMsg in a dialog whose callback resends; otherwise the dialog only informs and
	/// the login state returns to Idle.
	/// </summary>
	private void OnNetError(JsonValue json)
	{
		errorJson_ = json;

		if (IsConfigRequest ()) {
		
			SendAgain(null);
		
		} else if (json.Get ("notSendAgain").IsNull ()) {
		
			BasicWidgetFactory.GetInstance ().CreateInfoDlg (SendAgain, LanguageManager.GetInstance ().GetText (JsonUtility.UnEscapeJavascriptString (json.Get ("errorMsg").GetString ())));
		
		} else {
		
			BasicWidgetFactory.GetInstance ().CreateInfoDlg (null, LanguageManager.GetInstance ().GetText (JsonUtility.UnEscapeJavascriptString (json.Get ("errorMsg").GetString ())));

			LoginManager.GetInstance ().UpdateState (LoginState.Idle);
		}
	}

	/// <summary>
	/// Skips FilterCommand so the fields from the first Send, including opId, are reused.
	/// </summary>
	private void SendAgain(GameObject go)
	{
		SocketManager.GetInstance().SendWithoutFilter(this);
	}
	
	public SystemDelegate.NetDelegate GetDefaultFailFun()
	{
		return defaultFailFunc_;
	}
	
	/// <summary>
	/// Passes the json stored by the last OnNetError to the fail callback.
	/// </summary>
	private void SendCancle()
	{
		if(defaultFailFunc_ != null)
		{
			defaultFailFunc_(errorJson_);
		}
	}
	
	private void OnNetErrorWithNoBlock(JsonValue jsonData)
	{
		if(defaultFailFunc_ != null)
		{
			defaultFailFunc_(jsonData);
		}
	}
	
	private static int GetStatusCode(JsonValue jsonData)
	{
		return jsonData.Get("sc").GetInt();
	}
}
