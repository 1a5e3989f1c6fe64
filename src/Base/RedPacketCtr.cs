/*
 * Drives the red packet panel for a married player. It fills the labels with localized text and
 * with the weekly amount still available. It checks an entered amount against a VIP-based cap and
 * the held count of item 1002 before sending it to the server. It also fetches the packet log on
 * request and passes it to RedPacketLogsCtr. Both requests are socket commands whose callbacks
 * update MarriageManager's weekly counter or open the log panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class RedPacketCtr
	{
		

		const string PATH = "RedPacketPanel";
		private LSharpBehavior mBehavoir;
		private UIComponent mRoot;

		private GameObject mCloseBtn;
		private GameObject mSendBtn;

		private List<RedPacketLog> mlogs = new List<RedPacketLog>();

		private UILabel mShowLog;

		private UILabel mInfoTitle;
		private UILabel mInfoContent;
		private UILabel mInputLab;
		private UILabel mSendBtnLab;
		private UILabel mInfoDetailLab;

		private UIInput mInput;

		/// <summary>
		/// Upper bound for a single send, taken from the VIP score in the constructor; OnSend
		/// rejects any amount above it.
		/// </summary>
		private int weekMaxNum_;
		private int alreadySend_;

		/// <summary>
		/// Amount of the request in flight, kept so OnSendSuccess can add it to the weekly counter
		/// once the server confirms.
		/// </summary>
		private int moneyNum;
		private string mLogPath = string.Empty;

		private long mLastTime = 0;

		public RedPacketCtr (LSharpBehavior behavior)
		{
			mBehavoir = behavior;
			mRoot = mBehavoir.GetComponent<UIComponent> ();
			mCloseBtn = mBehavoir.GetCtrl ("CloseBtn");
			mSendBtn = mBehavoir.GetCtrl ("info_confirm_btn");

			mShowLog = mBehavoir.GetLabel ("shoe_log_lab");
			mInfoTitle = mBehavoir.GetLabel ("info_title_label");
			mInfoContent = mBehavoir.GetLabel ("info_content_label");
			mInputLab = mBehavoir.GetLabel ("cdkey_label");
			mInfoDetailLab = mBehavoir.GetLabel ("info_detail_lab");
			mSendBtnLab = mBehavoir.GetLabel ("dialog_button_enter");
			mInput = mBehavoir.GetCtrl("cdKey_code_input").GetComponent<UIInput>();
				
			mInfoContent.text = LanguageManager.GetInstance ().GetText ("red_packet_info_lab");
			// The remaining weekly amount is weeklyPayMoney minus weeklyMoneyGiftCount, so 500 and
			// 200 give 300; OnSendSuccess recomputes it the same way.
			mInfoDetailLab.text = string.Format (LanguageManager.GetInstance ().GetText ("red_packet_detail_lab"), 
				MarriageManager.GetInstance ().weeklyPayMoney - MarriageManager.GetInstance ().weeklyMoneyGiftCount);
			mShowLog.text = LanguageManager.GetInstance ().GetText ("red_packet_get_log");
			mInfoTitle.text = LanguageManager.GetInstance ().GetText ("red_packet_title");
			mSendBtnLab.text = LanguageManager.GetInstance ().GetText ("red_packet_send_lab");
			weekMaxNum_ =  VipManager.GetInstance().GetVipScore();


			AddLisiter ();
		}



		public static RedPacketCtr Create()
		{
			// Unmarried players get a tip and no panel is built.
			if (!MarriageManager.GetInstance ().isMarried) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("no_marriaged_tip"),true);
				return null;
			}

			GameObject go = AssetBundleLoad.Instance.CreateGameObject (PATH);
			RedPacketCtr guild = BaseBehavior.GetControllerObj<RedPacketCtr> (go);

			return null;
		}

		private void AddLisiter()
		{
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
			UIEventListener.Get(mSendBtn).onClick = OnSend;
			UIEventListener.Get (mShowLog.gameObject).onClick = OnShowLog;
		}

		void OnShowLog(GameObject go)
		{
			// The list is replaced on every request, so duplicate filtering in SuccessRequest only
			// works within one server response.
			mlogs = new List<RedPacketLog> ();
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.RED_PACKET_LOG,
				                       SuccessRequest, FailRequest);
			cmd.AddField ("count", 50);
			cmd.AddField ("lastLogTime", mLastTime);
			cmd.AddField ("targetGpId", PlayerInfo.GetInstance ().GetGpId ());
			SocketManager.GetInstance ().Send (cmd);
		}

		private void FailRequest(JsonValue json)
		{
			
		}

		private void SuccessRequest(JsonValue json)
		{
			JsonValue logs = json.Get ("logs");
			if (logs.IsNull ()) {
				return;
			}

			// Records are walked from the last to the first, so the list ends up in reverse of the
			// server order, and any record whose id is already present is skipped.
			for (int i = logs.GetLength () - 1; i >= 0; --i) {
				var record = logs.Get (i);
				var v = new RedPacketLog ();
				v.Init (record);
				if (mlogs.Exists ((g) => {
					return g.id == v.id;
				})) {
					continue;
				}
				mlogs.Add (v);

				// When the 50th entry is added it is removed again at index 49, so the list holds
				// at most 49 entries and any further records are added and dropped in turn.
				if (mlogs.Count == 50) {
					mlogs.RemoveAt (49);
				}
			}

			// The log panel opens even if no record was added; only an absent logs field returns
			// before this point.
			RedPacketLogsCtr.Create (mlogs);
		}

		private void OnSend(GameObject go)
		{
			// Checks run in this order: empty input, non-positive number, above the VIP cap, then
			// more than the held count of item 1002; each failure shows its own tip and stops.
			if (mInput.value == string.Empty) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("input_red_packet_num_tip"),true);
				return;
			}

			int num = int.Parse (mInput.value);

			if (num <= 0) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("input_red_packet_num_tip"),true);
				return;
			}

			if (num > weekMaxNum_) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("input_red_packet_num_max_tip"),true);
				return;
			}

			if (num > KnapsackManager.GetInstance ().GetItemNum (1002)) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("knapsack_item_1002_not_enough_tip"),true);
				return;
			}

			SendRedPacket(num);
		}
			

		private void SendRedPacket(int num)
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SEND_RED_PACKET,OnSendSuccess,OnSendFail);
			cmd.AddField("money",num);
			moneyNum = num;
			SocketManager.GetInstance().Send(cmd);
		}

		void OnSendSuccess(JsonValue json)
		{
			RewardManager.GetInstance ().ProcessCurrency (json, false, false);
			MarriageManager.GetInstance ().weeklyMoneyGiftCount += moneyNum;
			mInfoDetailLab.text = string.Format (LanguageManager.GetInstance ().GetText ("red_packet_detail_lab"), 
				MarriageManager.GetInstance ().weeklyPayMoney - MarriageManager.GetInstance ().weeklyMoneyGiftCount);
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("red_packet_send_success"),true);
		}

		void OnSendFail(JsonValue json)
		{
			WeakTipController.Create(LanguageManager.GetInstance ().GetText ("red_packet_send_fail"),true);
		}

		private void OnClose(GameObject go)
		{
			mRoot.End ();
		}
	}
}
