/*
 * Controls one message row on a player zone's message board. Init fills the name, icon, time and
 * text from a MessageInfo and keeps two owner callbacks. Clicking the icon opens the sender's info
 * panel, using the parent's mTempInfos cache or else fetching the info from the server and caching
 * it. Clicking the row background hands the message to the select callback. The delete button asks
 * the server to delete the message and reports back through the update callback. Clicks on the
 * player's own messages are ignored for both the info panel and selection.
 */
namespace Base
{
	using UnityEngine;

	public class MainZoneChatItemCtr
	{
		/// <summary>
		/// Callback type used both to drop a deleted message from the list and to select a message.
		/// </summary>
		public delegate void UpdataList(MessageInfo info);

		private UILabel mNameLab;
		private UILabel mTimeLab;
		private UILabel mMsgLabel;
		private GameObject mIconBg;
		private GameObject mDeleteBtn;
		private GameObject mBg;
		private KnapsackIconView mIconView;
		private LSharpBehavior mBehavior;

		private MessageInfo mChatInfo;
		UpdataList mUpdataList;
		UpdataList mSelectMsginfo;
		private MainZonePanelCtr mParentCtr;

		/// <summary>
		/// Blocks repeated delete requests until the server replies.
		/// </summary>
		private bool isCanClick = true;

		public MainZoneChatItemCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mNameLab = mBehavior.GetLabel ("nameLabel");
			mTimeLab = mBehavior.GetLabel ("time");
			mMsgLabel = mBehavior.GetLabel ("msgLabel");
			mIconView = mBehavior.GetCtrl ("userImg").GetComponent<KnapsackIconView> ();
			mBg = mBehavior.GetCtrl ("bg");
			mDeleteBtn = mBehavior.GetCtrl ("DeleteBtn");
			UIEventListener.Get (mIconView.gameObject).onClick = OnCreateInfoPanel;
			UIEventListener.Get (mDeleteBtn).onClick = OnDelete;
			UIEventListener.Get (mBg).onClick = OnSelect;
		}

		public void Init(MessageInfo info, UpdataList dele, UpdataList selectDelegate,bool showDeletebtn,MainZonePanelCtr parentCtr)
		{
			mParentCtr = parentCtr;
			mDeleteBtn.SetActive (showDeletebtn);
			mChatInfo = info;
			mUpdataList = dele;
			mSelectMsginfo = selectDelegate;
			string mateGpid = info.GetToGpId ();
			// A non-empty target gpId marks a reply, shown through the zone_msg_reply format with
			// the sender and target names.
			if (!string.IsNullOrEmpty (mateGpid)) {
				mNameLab.text = string.Format (
					LanguageManager.GetInstance().GetText("zone_msg_reply"),info.GetFromName(),info.GetToName());
			} else {
				mNameLab.text = info.GetFromName();
			}

			mIconView.Refresh (info.GetLeaverIcon (), 0, true);
			// Shown as month/day hours:minutes, e.g. 03/07 14:05.
			mTimeLab.text = info.GetLeaveTime ().ToString ("MM/dd HH:mm");
			mMsgLabel.text = info.GetContent ();
		}

		/// <summary>
		/// 转菊花隐藏删除按钮。
		/// </summary>
		/// <param name="isShow">If set to <c>true</c> is show.</param>
		public void SetBtn(bool isShow)
		{
			mDeleteBtn.SetActive (isShow);
		}

		private void OnCreateInfoPanel(GameObject go)
		{
			if (mChatInfo.GetFromId () == PlayerInfo.GetInstance ().GetGpId ()) {
				return;
			}
			// Sender info is cached in the parent by sender gpId, so later clicks on the same
			// sender reuse it.
			if(mParentCtr.mTempInfos.ContainsKey(mChatInfo.GetFromId())){
				FriendInfoPanelController ctr = FriendInfoPanelController.Create (mParentCtr.mTempInfos [mChatInfo.GetFromId ()]);
				ctr.mMainzonePanelCtr = mParentCtr;
			}
			else{			
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SHOW_PLAYER_EVENT_ID, SuccessOpen,FailOpen);
				cmd.AddField ("targetGpId", mChatInfo.GetFromId());
				cmd.AddField ("mbIndex", 0);
				cmd.AddField ("mbPageSize", 0);
				SocketManager.GetInstance ().Send (cmd);
			}
		}

		private void FailOpen(JsonValue json)
		{
		}

		private void SuccessOpen(JsonValue json)
		{
			FriendInfo info = new FriendInfo (json.Get("targetInfo"));
			// Caching here lets later icon clicks for the same sender skip the request.
			mParentCtr.mTempInfos [mChatInfo.GetFromId ()] = info;
			FriendInfoPanelController ctr = FriendInfoPanelController.Create (mParentCtr.mTempInfos [mChatInfo.GetFromId ()]);
			ctr.mMainzonePanelCtr = mParentCtr;
		}

		private void OnSelect(GameObject go)
		{
			if (mChatInfo.GetFromId () == PlayerInfo.GetInstance ().GetGpId ()) {
				return;
			}
			if (mSelectMsginfo != null) {
				mSelectMsginfo (mChatInfo);
			}
		}

		private void OnDelete(GameObject go)
		{
			if (isCanClick) {
				isCanClick = false; 
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.DELETE_MESSAGE_BOARD_NEWS, SuccessDelete,Fail);
				cmd.AddField ("id", mChatInfo.GetMessageId());
				SocketManager.GetInstance ().Send (cmd);
			}
		}

		private void Fail(JsonValue json)
		{
			isCanClick = true;
			GameObject.Destroy (mBehavior.gameObject);
		}

		private void SuccessDelete(JsonValue json)
		{
			// The row is not removed here; the update callback receives the message to drop it.
			isCanClick = true;
			if (mUpdataList != null) {
				mUpdataList (mChatInfo);				
			}
		}
	}
}
