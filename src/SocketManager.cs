/*
 * Unity singleton that sends SocketNetCommand objects to the server and keeps the client-wide
 * network state. Send broadcasts an optional guide event, FilterCommand adds common fields, and
 * SendWithoutFilter builds a NetRequest and hands it to the blocking or async execution manager
 * with a handler that routes the reply back to the command. Each command's Response then calls
 * GlobalHandle, which checks the status table built by InitGlobalStatusHandler and can log out,
 * resync basic data or show a dialog. It also caches per-command signs, shows one loading mask at
 * a time for blocking requests and tracks the server day for resyncs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocketManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and read through GetInstance; it is null until the first Awake, and a later
	/// instance replaces it after logging an error.
	/// </summary>
	private static SocketManager instance_;

	public const short ZIP_SIGN_COMMAND=0;

	public const int ASSIST_COLLECT_COIN=100;

	/// <summary>
	/// sc and isFakeSc are read by SocketNetCommand, which writes sc into the "sc" field of every
	/// response while isFakeSc is true.
	/// </summary>
	public int sc;

	public bool isFakeSc;

	public float fakeWaitTime;

	NetStatusHandler globalHandler_ = new NetStatusHandler();
	/// <summary>
	/// Sign strings by command code; AddSign overwrites, GetSign returns empty for unknown codes,
	/// and Clear drops them all.
	/// </summary>
	Dictionary<short, string> signBucket_ = new Dictionary<short, string>();
	private string ipAddress_;
	private int port_;

	/// <summary>
	/// -1 means no day recorded yet, which keeps IsRequireSyncDayData false.
	/// </summary>
	private int day_ = -1;

	private LoadingMaskLayerController waitLayer_;
	
	/// <summary>
	/// Copied from the most recently sent command and read by OpenWaitLayer, so config requests
	/// never open the mask.
	/// </summary>
	private bool isConfigRequest_;
	
	public SocketManager ()
	{
	}
	
	void Awake()
	{
		if(instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
	}

	void Start()
	{
		// Setup waits until Start, after Awake has set instance_.
		instance_.Init();
	}
	
	public static SocketManager GetInstance()
	{
		return instance_;
	}

	/// <summary>
	/// Runs Init and logs how many wall-clock seconds it took.
	/// </summary>
	public void InitConfig ()
	{	
		TimeSpan startTime = new TimeSpan(DateTime.Now.Ticks);

		Init();
		
		TimeSpan endTime = new TimeSpan(DateTime.Now.Ticks);
		
		TimeSpan duration = endTime.Subtract(startTime).Duration();

		string consumeTime = duration.TotalSeconds.ToString();

		BJDebug.Log(GetType().Name+" : "+consumeTime);
	}
	
	public void SetIPAddress(string ipAddress, int port)
	{
		ipAddress_ = ipAddress;
		port_ = port;
	}

	public void SendWithoutFilter(SocketNetCommand command)
	{	
		// Cleared before sending; SocketNetCommand.Response sets it back to true when the reply
		// arrives.
		command.isDone = false;

		NetRequest request = new NetRequest();
		
		request.Code = command.GetCommandCode();

		isConfigRequest_ = command.IsConfigRequest();

		// Codes 0 and above send the signed wrapper with zip in both directions; negative codes
		// send the plain field JSON unzipped.
		if (request.Code >= 0) {
			
			request.Body = command.GetSignContent ();

			request.SetRequestZip (true);

			request.SetResponseZip (true);

		} else {	

			request.Body = command.GetContent();
			
			request.SetRequestZip (false);
			
			request.SetResponseZip (false);
		}

		
		request.SetDevelop (PlatformMetaData.Instance.isDebugMode);

		// A host set on the command overrides the address from SetIPAddress.
		if (command.IsAssignHost ()) {

			request.IP = command.GetHost();
			
			request.Port = command.GetPort();

		} else {

			request.IP = ipAddress_;

			request.Port = port_;
		}

		// Blocking commands go through ExecutionManager and open the mask only for block_and_mask;
		// the rest go through AsyncExecutionManager.
		if (command.IsBlock ()) {

			ExecutionManager.GetInstance().SubmitAndManage (new NetCallable (request), new BlockCallableHandler (command));

			if(command.IsMask())
			{
				OpenWaitLayer ();
			}

		} else {

			// Async replies skip the global status table, so a code such as -3 reaches only the
			// command's own handlers and fail callback.
			command.SetDoGlobalHandle(false);

			request.IsAsync = true;

			AsyncExecutionManager.GetInstance().SubmitAndManage (new NetCallable (request), new SimpleCallableHandler (command));
		}
	}
	
	public void Send(SocketNetCommand command)
	{		
		// Resends from SocketNetCommand.SendAgain call SendWithoutFilter directly, so the event
		// and the fields added here, including opId, are not added again.
		if (!command.IsNoSendEvent()) {

			EventNotificationCenter.GetInstance().Broadcast<SocketNetCommand>("guide_send_event", command);
		}

		FilterCommand(command);

		SendWithoutFilter (command);
	}

	public void FilterCommand(SocketNetCommand command)
	{
		if (command.IsAddGID()) {
			
			command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
		}
		
		if (command.IsAddMac()) {
			command.AddField("mac", SessionManager.GetInstance().GetMacAddr());
		}
		
		// A new GUID per Send, so each send carries its own opId.
		string opId = PlatformUtility.GenerateGUID();

		command.AddField("opId", opId);

		command.AddField("p", GamePlatform.GetInstance().GetStoreValue());

		command.AddField("lang", LanguageManager.GetInstance().GetLanguage());

		if (command.IsAddChannel()) {

			command.AddField("channel", GamePlatform.GetInstance().GetChannelName());
		}
	}
	
	/// <summary>
	/// A true result makes SocketNetCommand.Response call only the command's fail callback and
	/// stop.
	/// </summary>
	public bool GlobalHandle(JsonValue jsonData)
	{
		return globalHandler_.Response (jsonData);
	}
	
	/// <summary>
	/// Also called from InitConfig; each call runs InitGlobalStatusHandler again on the same
	/// globalHandler_.
	/// </summary>
	public void Init()
	{
		ExecutionManager.GetInstance().Init();
		InitGlobalStatusHandler();
	}
	
	/// <summary>
	/// Used when entering background; OnRecoveryFromBackground only re-inits the execution manager,
	/// so signs stay empty until a 1003 reply stores new ones.
	/// </summary>
	public void Clear()
	{
		signBucket_.Clear();
		ExecutionManager.GetInstance().Clear();
		CloseWaitLayer();
	}
	
	public void OnEnterBackground()
	{
		Clear ();
	}
	
	public void OnRecoveryFromBackground()
	{
		ExecutionManager.GetInstance().Init();
	}
	
	/// <summary>
	/// Never returns null: an unknown code gives an empty string, which UseSign then sends as the
	/// sign.
	/// </summary>
	public string GetSign(short command)
	{
		string sign = null;
		
		signBucket_.TryGetValue(command, out sign);
		
		if(sign == null)
			sign = string.Empty;
		
		return sign;
	}
	
	public void AddSign(short command, string sign)
	{
		signBucket_[command] = sign;
	}


	/// <summary>
	/// At most one mask exists; if the top layer cannot be created the mask is destroyed and the
	/// field reset so a later call can try again, and touch is disabled only when the mask opened.
	/// </summary>
	public void OpenWaitLayer ()
	{		
		if (waitLayer_ != null)
			return;

		if (isConfigRequest_) {
			return;
		}
		
		waitLayer_ = LoadingMaskLayerController.Create ();
		
		if (waitLayer_ == null) {
			return;
		}
		
		if (!UIManager.GetInstance ().CreateTopLayer (waitLayer_.transform)) {
			UnityEngine.Object.Destroy (waitLayer_.gameObject);
			waitLayer_ = null;
			return;
		}

		UIManager.GetInstance().EnableFirstTouch(false);
	}

	/// <summary>
	/// Does nothing when no mask is open; otherwise ends it and turns touch back on.
	/// </summary>
	public void CloseWaitLayer()
	{
		if(waitLayer_ == null)
		{
			return;
		}

		waitLayer_.End();

		UIManager.GetInstance().EnableFirstTouch(true);
		
		waitLayer_ = null;
	}

	public void SetDay (int day){
		
		day_ = day;
	}
	
	/// <summary>
	/// E.g. day_ -1 gives false; day_ 5 with day 6 gives true; day_ 5 with day 5 gives false.
	/// </summary>
	public bool IsRequireSyncDayData(int day){

		return day_!=-1 && day_ != day;
	}
	
	/// <summary>
	/// Each entry pairs a server status code with localized text and an action: Logout for session
	/// codes, SyncBasicData for resource or level shortages, ServerBreak for -13 and -1, none for
	/// -2 and -8. Text is looked up once here, so it uses the language active at Init.
	/// </summary>
	private void InitGlobalStatusHandler()
	{
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-15, GetLocalText(LanguageErrorKey.server_close.ToString()), Logout));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-13, GetLocalText(LanguageErrorKey.net_maitain_error.ToString()), ServerBreak));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-1, GetLocalText(LanguageErrorKey.net_unknow_error.ToString()), ServerBreak));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-2, GetLocalText(LanguageErrorKey.net_param_error.ToString()), null));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-8, GetLocalText(LanguageErrorKey.command_sign_error.ToString()), null));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1000, GetLocalText(LanguageErrorKey.no_enough_money.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1026, GetLocalText(LanguageErrorKey.no_enough_vip_level.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1001, GetLocalText(LanguageErrorKey.no_enough_props.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1318, GetLocalText(LanguageErrorKey.talent_no_open.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1002, GetLocalText(LanguageErrorKey.no_enough_exp.ToString()), SyncBasicData));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(1004, GetLocalText(LanguageErrorKey.no_enough_physical_power.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1047, GetLocalText(LanguageErrorKey.player_basic_data_isnt_sync.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(1005, GetLocalText(LanguageErrorKey.no_enough_player_level.ToString()), SyncBasicData));

		globalHandler_.AddItemHandler(new NetStatusItemHandler(-3, GetLocalText(LanguageErrorKey.login_in_other_place.ToString()), Logout));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(-4, GetLocalText(LanguageErrorKey.force_relogin.ToString()), Logout));
		
		globalHandler_.AddItemHandler(new NetStatusItemHandler(1015, GetLocalText(LanguageErrorKey.error_state.ToString()), Logout));
	}
	
	/// <summary>
	/// The json argument is ignored; it sends an ON_LOGIN command bound to this component through
	/// Send, so common fields are added, and handles the reply in SyncBasicOver.
	/// </summary>
	public void SyncBasicData(JsonValue json)
	{
		SocketNetCommand cmmd = new SocketNetCommand(this, NetProtocol.ON_LOGIN, SyncBasicOver);
		
		GetInstance().Send(cmmd);
	}

	void SyncBasicOver(JsonValue json)
	{
		// A missing "exist" counts as 1, so only an explicit other value skips the profile
		// broadcast.
		int exist = JsonUtility.GetInt(json, "exist", 1);

		if(exist == 1)
		{
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", json.Get("gameProfile"));
		}

		BJDebug.LogWarning("json:"+json);
	}

	void Logout(JsonValue json)
	{
		HTSceneManager.GetInstance().Logout();
	}
	
	string GetLocalText(string text)
	{
		return LanguageManager.GetInstance().GetText(text);
	}
	
	void ServerBreak(JsonValue json)
	{
		// The dialog appears only in debug mode; otherwise nothing happens.
		if(PlatformMetaData.Instance.isDebugMode)
		{
			BasicWidgetFactory.GetInstance().CreateInfoDlg(null, LanguageManager.GetInstance().GetText(LanguageErrorKey.dialog_server_unusual.ToString()));
		}
	}

	/// <summary>
	/// Resyncs only on a day change and with a non-empty gpId; day_ itself changes only through
	/// SetDay.
	/// </summary>
	public void SyncDayData (int day){
		
		if (IsRequireSyncDayData (day)) {
			
			if (PlayerInfo.GetInstance ().GetGpId () == null || PlayerInfo.GetInstance ().GetGpId () == string.Empty)
				return;
			
			SyncBasicData (null);
		}
	}

	public string GetIPAddress(){

		return ipAddress_;
	}

	public int GetPort(){

		return port_;
	}

	public int GetFakeSc () {

		return sc;
	}

	public bool IsUseFakeSc () {

		return isFakeSc;
	}
}
