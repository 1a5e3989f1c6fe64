/*
 * Renders one chat entry and its optional translation. Refresh stores the ChatInfo and the owning
 * ChatController, then RefreshCompleteUI fills in the name, icon, channel, time and message. It
 * also chooses what a tap on the background does: content that is a JSON object with field "t"
 * either opens a zone panel (1) or joins a team battle (2), and plain text toggles the translate
 * button. Translations are cached on the ChatInfo, and each height change calls
 * mChatCtr.RepositionTable so the list reflows. StringColor only holds color constants.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;

namespace Base
{
	public class ChatItemController
	{
		private const string ICON_START_NAME = "70008";
		private const string ICON_ATLAS_START_NAME = "player_icons_atlas";

		private LSharpBehavior mBehavior;
		private ChatInfo mData;

		private UISprite mSpeakerIcon;
		private UILabel mChannelLabel;
		private UILabel mNameLabel;
		private UILabel mTimeLabel;
		private RichDialogBaseNGUI mDialog;
		private UISprite mBg;
		private GameObject mTranslateBtn;
		private UILabel mTranslateBtnLab;
		private UILabel mTranslateTip;

		/// <summary>
		/// False when the content is a type 1 or type 2 JSON link, which keeps the translate button
		/// hidden. RefreshCompleteUI resets it to true.
		/// </summary>
		private bool isShowTsBtn =true;
		/// <summary>
		/// True while the translate button is hidden. Each background tap in OnShowTS flips it, and
		/// RefreshCompleteUI resets it to true.
		/// </summary>
		private bool hideTsBtn = true;


		private KnapsackIconView mIconView;		
		public ChatController mChatCtr;
		private GameObject mCompleteObj;

		private ChatPanelState mState;

		private int mStoryId;
		private string mTeamId;
		private NightmareConfig mConfig;

		//翻译
		private bool isOnClickTranslate;
		private LanguageType lang;
		private string hadTranslateCon = string.Empty;

		public ChatItemController(){}

		public ChatItemController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mSpeakerIcon =						mBehavior.GetSprite ("userImg");
			mChannelLabel =						mBehavior.GetLabel ("channelLabel");

			mNameLabel =						mBehavior.GetLabel ("nameLabel");
			mDialog =							mBehavior.GetCtrl ("msgLabel").GetComponent<RichDialogBaseNGUI>();

			mTimeLabel =						mBehavior.GetLabel ("time");

			mCompleteObj =						mBehavior.GetCtrl ("completeItem");
			mIconView =							mCompleteObj.GetComponent<KnapsackIconView> ();

			mBg =								mBehavior.GetSprite ("bg");
			mTranslateBtn =						mBehavior.GetCtrl ("translateBtn");
			mTranslateBtnLab =					mBehavior.GetLabel ("translateBtnLab");
			mTranslateTip =						mBehavior.GetLabel ("translatedTip");
			if (mTranslateBtn) { 
				mTranslateBtn.SetActive (false);
				mTranslateTip.gameObject.SetActive (false);
				UIEventListener.Get (mTranslateBtn).onClick = OnTranslate;
			}
			UIEventListener.Get (mSpeakerIcon.gameObject).onClick = OnClickUserIcon;
		}

		private void OnClickUserIcon(GameObject go){
			// No profile lookup is made for messages from gpId "10000" or for system messages.
			if (mData.GetFromGpId () == "10000") {
				return;
			}

			if (mData.GetChatType () == ChatType.System) {
				return;
			}
			SendGetTeamInfo ();
		}

		void SendGetTeamInfo(){
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess);
			cmd.AddField ("gpId", PlayerInfo.GetInstance().GetGpId());
			cmd.AddField ("targetGpId", GetFromGpId());
			cmd.AddField ("teamKey", "attackTeam");
			SocketManager.GetInstance ().Send (cmd);
		}

		void OnGetInfoSuccess(JsonValue jsonData)
		{
			JsonValue infoJson = jsonData.Get ("targetInfo");
			// int.Parse needs the sender gpId to be numeric.
			FriendInfoPanelController.Create (new FriendInfo (infoJson) {
				isFriend = FriendManager.GetInstance().IsFrienByGpid(int.Parse(GetFromGpId()))
			});
		}


		public void Refresh(ChatInfo data, ChatController c)
		{
			mData = data;
			mChatCtr = c;
			
			mCompleteObj.SetActive (true);
			RefreshCompleteUI ();
		}

		public void ChangeParent(Transform t){
			mBehavior.transform.parent = t;
		}
		
		private void RefreshCompleteUI()
		{
			isShowTsBtn = true;
			hideTsBtn = true;
			// Resets the icon sprite to the default atlas and name on every refresh, before
			// mIconView.Refresh sets the entry's icon.
			NGUIUtility.SetAtlas(ICON_ATLAS_START_NAME, mIconView.icon_.transform, ICON_START_NAME);
			
			mNameLabel.text = "[D2C1A6FF]" + GetNameStr () + "[-]";
			// System entries and entries from gpId "10000" keep 99999. Every other entry uses the
			// sender's icon.
			int icon=99999;
			if(mData.GetChatType()==ChatType.System||mData.GetFromGpId()=="10000"){
				if(mTranslateBtn) mTranslateBtn.SetActive(false);
			}else{
				icon=mData.GetFromIcon();
				// Only messages from other players get the translate button.
				if(mData.GetFromGpId() != PlayerInfo.GetInstance().GetGpId() && mTranslateBtn) mTranslateBtn.SetActive(true);			
			}
			mIconView.Refresh (icon, 1, true);

			mChannelLabel.text = GetChannelStr ();

			string json_str = mData.GetContent ();
			// Content counts as JSON only when it starts with '{' and ends with '}'. For example,
			// {"t":2,"sd":5,"id":"abc"} sets mStoryId 5, mTeamId "abc" and the config for story 5.
			if (json_str [0] == '{' && json_str [json_str.Length - 1] == '}') {
				JsonValue json = JsonUtility.ToObject (json_str);
				if (!json.IsNull ()) {
					JsonValue jst = json.Get ("t");
					if (jst != null) {
						int msgType = jst.GetInt ();
						switch (msgType) {
						case 1:
							UIEventListener.Get (mBg.gameObject).onClick = OnToZone;
							isShowTsBtn = false;
							break;
						// team battle
						case 2:
							mStoryId = json.Get ("sd").GetInt ();
							mTeamId = json.Get ("id").GetString ();
							mConfig = NightmareManager.GetInstance ().GetConfigByStoryId (mStoryId);
							isShowTsBtn = false;
							UIEventListener.Get (mBg.gameObject).onClick = OnGo;
							break;
						default:
							// Unknown types and malformed JSON clear the handler, so a handler
							// from an earlier Refresh of this reused item does not stay active.
							UIEventListener.Get (mBg.gameObject).onClick = null;
							break;
						}
					} else {
						UIEventListener.Get (mBg.gameObject).onClick = null;
					}
				} else {
					UIEventListener.Get (mBg.gameObject).onClick = null;
				}
			} else {
				UIEventListener.Get (mBg.gameObject).onClick = OnShowTS;
			}

			// Set before SetMsgLab, which sizes the background from mDialog.height.
			mDialog.SetOffsetHeight (40);
			if (mData.GetIsShowTranslate ()) {
				SetMsgLab (mData.GetTSContent ());
			} else {
				SetMsgLab (GetMsgStr ());
			}

			mTimeLabel.text = mData.GetTimeStr ();
			// Deactivating and then reactivating makes Unity run OnDisable and OnEnable on the
			// item's components after the update.
			mBehavior.gameObject.SetActive(false);
			mBehavior.gameObject.SetActive(true);
		}

		private void OnShowTS (GameObject go)
		{
			// Entries that can't be translated always keep the short layout of 80 plus the dialog
			// height, and this path skips repositioning.
			if (mData.GetChatType () == ChatType.System || mData.GetFromGpId () == "10000" || mData.GetFromGpId () == PlayerInfo.GetInstance ().GetGpId () || !isShowTsBtn) {
				mTranslateBtn.SetActive (false);
				mTranslateTip.gameObject.SetActive (false);
				mBg.height = 80 + mDialog.height;
				return;
			}
			// Alternate taps show and hide the button. With a dialog height of 60, the background
			// grows to 180 when the button shows and shrinks back to 140 when it hides.
			if (hideTsBtn == false) {
				hideTsBtn = true;
				mTranslateBtn.SetActive (false);
				mTranslateTip.gameObject.SetActive (false);
				mBg.height = 80 + mDialog.height;
			} else {
				hideTsBtn = false;
				if (mData.GetIsShowTranslate ()) {
					mTranslateBtnLab.text = LanguageManager.GetInstance ().GetText ("re_language_translate");
					mTranslateBtn.SetActive (true);
					mTranslateTip.gameObject.SetActive (true);
					mTranslateTip.text = LanguageManager.GetInstance ().GetText ("language_translated_tip");
				} else {
					mTranslateBtnLab.text = LanguageManager.GetInstance ().GetText ("language_translate");
					mTranslateBtn.SetActive (true);
					mTranslateTip.gameObject.SetActive (false);
				}
				mBg.height = 120 + mDialog.height;
			}
			// The row height changed, so the table must re-lay its rows.
			mChatCtr.RepositionTable ();
		}

		void OnToZone(GameObject go)
		{
			JsonValue jsonStr=JsonUtility.ToObjectFromJS(mData.GetContent());
			string strs = mData.GetFromGpId ();
			if(!string.IsNullOrEmpty(strs)){
				MainZonePanelCtr.Create(strs);
			}
			mChatCtr.OnClose(null);
		}

		private void OnGo(GameObject go){
			if (NightmareTeamReadyCtrl.isOnTeamPanel) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("you_already_in_team"), true);
				return;
			}
			if (GetFromGpId () == PlayerInfo.GetInstance ().GetGpId ()) {
				// A player's own team message gets the same time-out tip as an expired invitation.
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("nightmare_team_time_out"), true);
				return;
			}

			NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig (10101);
			if(data != null && GuideCondition.IsFulfil (data.conditionConfig, true) == false){
				return;
			}

			// The invitation expires 120 time units after the message. For example, a message time
			// of 1000 and a current time of 1121 give 1120 < 1121, so the invitation has expired.
			// A story with no config is treated the same way.
			if (mData.GetTime () + 120 < GameManager.GetInstance ().GetCurrentTime () || mConfig == null) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("nightmare_team_time_out"), true);
				return;
			}

			CallJoinTeam ();
		}

		private void CallJoinTeam(){
			// Cleared before the join request is sent. JoinOver or JoinFail handles the reply.
			NightmareManager.GetInstance ().isTeamBattle = false;
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_NIGHTMARE_JOIN_FLOOR,JoinOver,JoinFail);
			cmd.AddField ("teamId", mTeamId);
			cmd.AddField ("storyId", mStoryId);
			SocketManager.GetInstance ().Send (cmd);
		}

		private void JoinOver(JsonValue json){
			// Closes every open UI and opens the nightmare screen. The ready panel follows only
			// when the reply has a non-null teamInfo.
			UIManager.GetInstance ().CloseAllUI (true, true);
			NightmareCtrl.Create ();
			JsonValue teamInfoJson = json.Get ("teamInfo");
			if (teamInfoJson == null || teamInfoJson.IsNull())
				return;
			NightmareTeamInfo teamInfo = new NightmareTeamInfo (teamInfoJson);
			NightmareTeamReadyCtrl.Create (teamInfo);
		}

		private void JoinFail(JsonValue json){
			NightmareErrorCodeHelper.OnTips (json);
		}

		private string GetMsgStr(){
			return ChatManager.GetInstance().GetMsgStr(mData,ChatPanelState.complete);
		}

		private string GetNameStr(){
			return ChatManager.GetInstance().GetNameStr(mData,ChatPanelState.complete);
		}

		private string GetChannelStr(){
			return ChatManager.GetInstance().GetChannelStr(mData);
		}

		public int GetCellHight(){
			return mBg.height;
		}
		public int GetNewPos(){
			// Equals the height minus 41. For example, a height of 140 gives 99.
			return 71 + mBg.height-112;
		}
		public ChatType GetChatType(){
			return mData.GetChatType();
		}
		public GameObject GetItemObj(){
			return mBehavior.gameObject;
		}
		public string GetFromGpId()
		{
			return mData.GetFromGpId ();
		}
		private string GetColorString(string color, string str)
		{
			return ChatManager.GetInstance().GetColorString (color, str);
		}
		//***************************翻译**********************
		void SetMsgLab(string content)
		{
			mDialog.realStr = content;

			// These conditions match OnShowTS, with hideTsBtn added. The method never activates
			// the button itself; it only relabels it or hides it.
			if (mData.GetChatType () == ChatType.System || mData.GetFromGpId () == "10000" || mData.GetFromGpId () == PlayerInfo.GetInstance ().GetGpId () || !isShowTsBtn || hideTsBtn) {
				if (mTranslateBtn) {
					mTranslateBtn.SetActive (false);
					mTranslateTip.gameObject.SetActive (false);
				}
				mBg.height = 80 + mDialog.height;
				return;
			}

			// Offers "re-translate" while the translation is showing and "translate" while the
			// original is showing.
			if (mData.GetIsShowTranslate ()) {
				mTranslateBtnLab.text = LanguageManager.GetInstance ().GetText ("re_language_translate");
				mTranslateTip.gameObject.SetActive (true);
				mTranslateTip.text = LanguageManager.GetInstance ().GetText ("language_translated_tip");
			} else {
				mTranslateBtnLab.text = LanguageManager.GetInstance ().GetText ("language_translate");
				mTranslateTip.gameObject.SetActive (false);
			}

			mBg.height = 120 + mDialog.height;
		}
		void OnTranslate(GameObject go)
		{
			if (mData.GetChatType () == ChatType.System || mData.GetFromGpId () == "10000" || mData.GetFromGpId () == PlayerInfo.GetInstance ().GetGpId ()) {
				return;
			}
			if (isOnClickTranslate) {
				return;
			}
			isOnClickTranslate = true;
			// A translation that is already cached just flips between the original and the
			// translation, with no request, and releases the lock at once.
			if (mData.GetIsTranslated ()) {
				// 隐藏/还原
				if (mData.GetIsShowTranslate ()) {
					mData.SetIsShowTs (false);
					SetMsgLab (GetMsgStr ());
				} else {
					mData.SetIsShowTs (true);
					SetMsgLab (mData.GetTSContent ()); 
				}
				isOnClickTranslate = false;
				return;
			}
			Translate ();
		}

		void Translate()
		{
			string msgStr = GetMsgStr ();
			// Removes every "$" and then deletes each #hex_or_underscore# face token, one per
			// match. For example, "#1a#$#2b#" leaves nothing, and "hi #1a#" leaves "hi ".
			string str_face = msgStr.Replace ("$", string.Empty);
			string strn = msgStr.Replace ("$", string.Empty);
			Regex reg_face = new Regex ("(\\#[0-9a-fA-F\\_]*\\#)");
			foreach (Match m in reg_face.Matches(str_face)) {
				strn = reg_face.Replace (strn, string.Empty, 1);
			}

			// A message made only of faces is marked as translated with its original text, and no
			// request is sent.
			if (string.IsNullOrEmpty (strn)) {
				mData.SetIsShowTs (true);
				mData.SetIsTranslated ();
				mData.SetTSContent(GetMsgStr ());
				SetMsgLab (mData.GetTSContent ());
				mChatCtr.RepositionTable ();
				isOnClickTranslate = false;
				return;
			} 

			//获取文字语言 刷选出来
			string param = string.Empty;
			// Parses the current language name from LanguageManager into the Language enum. The
			// enum value then gives the target-language code that is sent as "to".
			Language langtype = (Language)Enum.Parse(typeof(Language), LanguageManager.GetInstance().GetLanguage());
			lang = LanguageType.GetLangByType(langtype);
			//得到当前语言
			param = lang.GetTranlateLang ();

			// Sends the full original message, face tokens included, not the stripped text.
			mBehavior.StartCoroutine (showWWW (param, GetMsgStr())); 
		}
		IEnumerator showWWW(string param , string content)
		{
			Debug.Log ("showWWW");
			string appId = "YOUR_TRANSLATOR_APP_ID";
			// "from" is left empty and the text is percent-encoded by ToUrlEncode.
			string urlEncode = "http://api.microsofttranslator.com/v2/Http.svc/Translate?appId=" + appId + "&text=" + ToUrlEncode(content) + "&from=&to=" + param + string.Empty;
			Debug.Log ("showWWW to:" + param);
			WWW www = new WWW(urlEncode);
			
			yield return www;
			
			if(string.IsNullOrEmpty(www.error))
			{
				
				string result = www.text;
				www.Dispose();
				// The greedy match runs from the first '>' to the last '<', and Groups[0] includes
				// both brackets. Every '<' and '>' is then removed. For example, <string
				// x="y">Hola</string> matches ">Hola<" and gives "Hola".
				string reg = ">([\\S\\s]*)<";
				Regex translate = new Regex(reg);
				if (translate.IsMatch (result)) {
					Match match = translate.Match (result);
					hadTranslateCon = match.Groups[0].ToString();
					hadTranslateCon = hadTranslateCon.Replace ("<", string.Empty);
					hadTranslateCon = hadTranslateCon.Replace (">", string.Empty);
					mData.SetIsShowTs (true);
					mData.SetIsTranslated ();
					mData.SetTSContent (hadTranslateCon);
					SetMsgLab (hadTranslateCon);
					mChatCtr.RepositionTable ();
				}
				// If no match is found, nothing is stored, but the lock is still released.
				isOnClickTranslate = false;
			}
			else
			{
				isOnClickTranslate = false;
				Debug.Log("@@@@@@@string.IsNullOrEmpty (www.error)");
			}
		}
		/// <summary>
		/// Escapes each UTF-8 byte that is not an ASCII letter or digit as %xx in lowercase hex.
		/// For example, "a b" becomes "a%20b", and "é" (bytes C3 A9) becomes "%c3%a9". Bytes of 128
		/// or more convert to non-ASCII chars, which the regex rejects, so they are always escaped.
		/// </summary>
		public string ToUrlEncode(string strCode) 
		{ 
			StringBuilder sb = new StringBuilder(); 
			byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode); 
			Regex regKey = new Regex("^[A-Za-z0-9]+$"); 
			for (int i = 0; i < byStr.Length; i++) 
			{ 
				string strBy = Convert.ToChar(byStr[i]).ToString(); 
				if (regKey.IsMatch(strBy)) 
				{ 
					sb.Append(strBy); 
				} 
				else 
				{ 
					sb.Append("%" + Convert.ToString(byStr[i], 16).PadLeft(2, '0')); 
				} 
			} 
			return (sb.ToString()); 
		} 
	}
	/// <summary>
	/// Hex colors in RRGGBBAA form. MINI_ORANGE_NAME has the same value as the name color written
	/// literally in RefreshCompleteUI.
	/// </summary>
	public class StringColor
	{
		//以YELLOW开头
		public const string YELLOW_GUILD = @"ffa304ff";
		//以RED开头
		public const string RED_SYS_CHANNEL = @"ff1e33ff";
		//以GREEN开头
		public const string GREEN_WORLD = @"03d63fff";
		//以_开头
		public const string _CROSS = @"ff6666CC";
		public const string _PRIVATE = @"ff6666CC";
		//以MINI开头
		public const string MINI_ORANGE_NAME = @"D2C1A6FF";
		public const string MINI_WHITE_CONTENT = @"FFFFFFFF";
		//以RED开头
		public const string RED_SYS_CONTENT = @"ff6666FF";
		//以PURPLE开头
		public const string PURPLE_CONTENT = @"fb83ffff";
	}


}
