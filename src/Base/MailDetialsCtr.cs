/*
 * A lighter mail detail controller. The constructor looks up widgets, refreshes the localized text
 * and wires the get and delete buttons. InitMailDetailInfo fills the theme and content and lays
 * out buttons only for SystemMail. A successful claim chains directly into a delete request, so a
 * claimed mail is removed from MailManager rather than kept as received, while a failed claim
 * marks it received instead. No path here closes a panel, and the attachment grid is cleared
 * before each system-mail layout.
 */
using UnityEngine;

namespace Base
{
	public class MailDetialsCtr
	{
		public  LSharpBehavior behavior_;

		public BJLanguageTextPair deleteText_;
		public BJLanguageTextPair detailGetBtnText_;
		public BJLanguageTextPair msgRewardTipLab_;
		public UILabel contentLabel_;
		public UILabel themeLabel_;
		public GameObject getAttachBtn_;
		public GameObject deleteBtn_;
		public UIGrid mDetialBtns;
		public UIGrid attachContainer_;
		
		public bool hasAttachment_;
		public bool isRecv;
		/// <summary>
		/// Must be set through InitMailDetailInfo before either button is clicked, since both
		/// handlers read its mailId.
		/// </summary>
		public MailInfo mailInfo_;

		public	MailDetialsCtr (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			
			detailGetBtnText_ = behavior_.GetTextPair ("mail_for_get_btn_text");
			deleteText_ = behavior_.GetTextPair ("mail_for_delete_btn_text");
			msgRewardTipLab_ = behavior_.GetTextPair ("msg_reward_tip_lab"); 
			mDetialBtns = 	behavior_.GetGrid ("DetialBtns");
			attachContainer_ = behavior_.GetGrid ("attach_item_tabel");
			contentLabel_ = behavior_.GetLabel ("content");
			themeLabel_ = behavior_.GetLabel ("mail_info_theme_label");
			
			//本地化的
			detailGetBtnText_.Refresh ();
			deleteText_.Refresh ();
			msgRewardTipLab_.Refresh ();	
			
			getAttachBtn_ = behavior_.GetCtrl ("mail_for_get_btn");
			deleteBtn_ = behavior_.GetCtrl ("mail_for_delete_btn");
			UIEventListener.Get (getAttachBtn_).onClick = GetAttachment;
			UIEventListener.Get (deleteBtn_).onClick = SendDeleteMail;
		}

		
		/// <summary>
		/// Refreshes only the two button texts; the reward tip text is refreshed once, in the
		/// constructor.
		/// </summary>
		public  void RefreshAll ()
		{
			//本地化的
			detailGetBtnText_.Refresh ();
			deleteText_.Refresh ();	
		}
		
		//处理领取附件成功
		private void GetGifSucceed (JsonValue json)
		{
			BJDebug.Log ("get gif is successed!：" + JsonUtility.ToStringForJS (json));
			RewardManager.GetInstance ().ProcessCurrency (json, true, false);
			// After the rewards are applied, the claimed mail is deleted on the server; null
			// stands in for the clicked object.
			SendDeleteMail (null);
		}
		private void GetGifFail (JsonValue json)
		{
			// Two numeric status codes each pick a tip and any other code shows nothing; GetGif
			// runs in every case.
			if (json.Get ("sc").GetInt () == 4501) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("Msg_Not_Exist"), true);
			} else if (json.Get ("sc").GetInt () == 4503) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("Reward_Has_Received"), true);
			}
			GetGif ();		
		}
		
		//处理领取附件后关闭并删除邮件
		private void GetGifDispose ()
		{
			MailManager.GetInstance ().SetClearSelectMailIndex (true);
			MailManager.GetInstance ().DeleteMailById (mailInfo_.mailId);
			// Local cleanup only; the view stays open.
			MailManager.GetInstance ().UpdateMailSort ();
		}
		// 处理领取附件后设置为已领取并更新
		private void GetGif ()
		{
			MailManager.GetInstance ().SetClearSelectMailIndex (true);
			MailManager.GetInstance ().SetRecvMail (mailInfo_);
			MailManager.GetInstance ().UpdateMailSort ();
		}
		public void InitMailDetailInfo (MailInfo inMailInfo)
		{
			mailInfo_ = inMailInfo;			
			deleteText_.Refresh ();
			
			if (mailInfo_ != null) {
				themeLabel_.text = mailInfo_.title;
				contentLabel_.text = mailInfo_.contentDes;
				hasAttachment_ = mailInfo_.hasAttachment;
				isRecv = mailInfo_.isRecv;
				// Mail types other than SystemMail keep the button visibility and attachment items
				// from the previous layout.
				if (mailInfo_.mailType == MailInfo.MailType.SystemMail) {
					InitSystemMailDetailInfo ();
				}
				// Re-lays the button grid so that hidden buttons leave no gaps.
				mDetialBtns.Reposition ();
			}
		}
		private void GetAttachment (GameObject go)
		{
			
			// Already claimed: only a debug log is written and no request is sent.
			if (isRecv) {
				BJDebug.LogCG ("--------------11111");
				return;
			}
			
			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_GET_GIFT, GetGifSucceed, GetGifFail);		
			command.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId ());
			command.AddField ("msgId", mailInfo_.mailId);	
			
			SocketManager.GetInstance ().Send (command);
		}
		
		public void SendDeleteMail (GameObject go)
		{

			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_DELETE_MAIL, OnSuccessDeleteMail, OnFailDeleteMail);
			command.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId ());
			JsonValue bList = JsonValue.Array ();
			bList.Add (mailInfo_.mailId);
			command.AddField ("msgIds", bList);
			SocketManager.GetInstance ().Send (command);
		}
		
		public void OnSuccessDeleteMail (JsonValue json)
		{		
			GetGifDispose ();
		}
		
		public void OnFailDeleteMail (JsonValue json)
		{
			
		}
		private void InitSystemMailDetailInfo ()
		{
			// Existing attachment items are removed first, so showing another mail does not stack
			// its items onto the old ones.
			BJUtility.PurgeChildren (attachContainer_.gameObject, false, false);			
			if (!hasAttachment_) {
				deleteBtn_.SetActive (true);
				getAttachBtn_.SetActive (false);
			} else {
				AddAttachmentUI (mailInfo_.GetAttachMent ());			
				// For example, a mail with unclaimed attachments shows only the get button, and
				// once it is received only the delete button shows.
				getAttachBtn_.SetActive (!isRecv);
				deleteBtn_.SetActive (isRecv);
			}
		}
		private void AddAttachmentUI (System.Collections.Generic.List<KnapsackItem> items)
		{	
			foreach (KnapsackItem item in items) {				
				GameObject itemObj = AssetBundleLoad.Instance.LoadObject<GameObject> ("BaseMailKnapsackItem", ".prefab");
				GameObject itemController = KnapsackItemController.Create (itemObj, attachContainer_.gameObject, item, false, true);
				if (itemController.GetComponent<UIDragScrollView> () == null) {
					itemController.AddComponent<UIDragScrollView> ();
				}
			}
			// The grid lays out its new children on its next update.
			attachContainer_.repositionNow = true;
		}
	}
}
