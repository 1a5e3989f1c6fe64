/*
 * Drives the mail detail panel. The constructor looks up the named widgets and wires the button
 * clicks. InitMailDetailInfo must then be given a MailInfo to fill the labels and lay out the
 * buttons by mail type and attachment state. That layout sets buttonReplyType_, which decides what
 * the shared get button does: reply, claim attachments or close. Claim and delete requests go out
 * through SocketManager, and their callbacks update MailManager (mark received, or delete) and
 * then end the panel. Until a mail is laid out, buttonReplyType_ is -1, so clicks on the get
 * button do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class MailDetailsInfoController
	{
		private UIComponent root_;
		private MailInfo mailInfo_;
		/// <summary>
		/// Local position the no_Attachment transform moves to when a system mail has no
		/// attachment.
		/// </summary>
		private Vector3 mNoAttachmentCenterPos = new Vector3(180, 0, 0);
		/// <summary>
		/// Local position given to the get button when a system mail has attachments; its y of -372
		/// is shared by the delete button and the received stamp.
		/// </summary>
		private Vector3 mGetBtnCenterPos = new Vector3(33, -372, 0);
		private bool hasAttachment_;
		/// <summary>
		/// Stays -1 until a layout method assigns it, and -1 falls to the switch's default case in
		/// OnClickReplayOrGet.
		/// </summary>
		private int buttonReplyType_ = -1;
		
		/// <summary>
		/// Copied from the mail. True hides the get button for system mail with attachments and
		/// makes GetAttachment return before sending anything.
		/// </summary>
		private bool isRecv;
		
		/*title*/
		public BJLanguageTextPair detailGetBtnText_;
		/// <summary>
		/// Looked up by the same control name as titleText_ in InitDetailText.
		/// </summary>
		public BJLanguageTextPair detailThemeTittleText_;
		//　title 标题
		public BJLanguageTextPair titleText_;
		//　主题
		public BJLanguageTextPair themeTitleText_;
		// 邮件发件人
		public BJLanguageTextPair addresserTitleText_;
		// 领奖
		public BJLanguageTextPair rawardText_;
		// 確定
		public BJLanguageTextPair confirmText_;
		// 删除
		public BJLanguageTextPair deleteText_;
		// 主题文本
		public UILabel themeLabel_;
		// 发件人名
		public UILabel addresserLabel_;
		// 邮件内容
		public UILabel contentLabel_;

		//　 道具 
		public Transform mBtnPos;
		public GameObject attachPanel_;
		///** 消息背包 */
		public UIGrid attachContainer_;
		/** 领取 */
		public GameObject getAttachBtn_;
		public GameObject mailRecSprite;
		/** 退出邮件详细 */
		public GameObject exitDetailBtn_;
		/** 确定 */
		public GameObject confirmBtn_;
		/** 删除 */
		public GameObject deleteBtn_;

		private LSharpBehavior behavior_;

		/// <summary>
		/// Widgets are resolved right away, so the behavior must already hold every named child
		/// that InitDetailText asks for.
		/// </summary>
		public MailDetailsInfoController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitDetailText ();
		}

		public void Start()
		{

		}
		
		/**
		 * 初始化邮件详细
		 */
		private void InitDetailText ()
		{		
			root_ = behavior_.GetComponent<UIComponent>();
			mailRecSprite = behavior_.GetCtrl("mail_for_rec_sprite");
			attachPanel_ = behavior_.GetCtrl ("ItemPanel");
			attachContainer_ = behavior_.GetGrid ("attach_item_tabel");
			getAttachBtn_ = behavior_.GetCtrl ("mail_for_get_btn");
			exitDetailBtn_ = behavior_.GetCtrl ("exit_detail_btn");
			confirmBtn_ = behavior_.GetCtrl ("mail_for_confirm_btn");
			deleteBtn_ = behavior_.GetCtrl ("mail_for_delete_btn");
			mBtnPos = behavior_.GetCtrl ("no_Attachment").transform;
			
			/* init */
			detailThemeTittleText_ = behavior_.GetTextPair ("detailsMail_title_label");
			detailGetBtnText_ = behavior_.GetTextPair ("mail_for_get_btn_text");
			rawardText_ = behavior_.GetTextPair ("mail_reward_label");
			titleText_ = behavior_.GetTextPair ("detailsMail_title_label");
			themeTitleText_ = behavior_.GetTextPair ("mail_info_theme_title_label");
			addresserTitleText_ = behavior_.GetTextPair ("mail_info_addresser_title_label");
			confirmText_ = behavior_.GetTextPair ("mail_for_confirm_btn_text");
			deleteText_ = behavior_.GetTextPair ("mail_for_delete_btn_text");
			themeLabel_ = behavior_.GetLabel ("mail_info_theme_label");
			addresserLabel_ = behavior_.GetLabel ("mail_info_addresser_label");
			contentLabel_ = behavior_.GetLabel ("content");
		
			// The received stamp starts hidden and is shown only for a system mail whose
			// attachments were already claimed.
			mailRecSprite.SetActive(false);
			// Assigning onClick replaces any delegate already on the listener rather than adding
			// another.
			UIEventListener.Get (getAttachBtn_).onClick = OnClickReplayOrGet;
			UIEventListener.Get (confirmBtn_).onClick = OnClickConfirm;
			UIEventListener.Get (deleteBtn_).onClick = OnClickDelete;
			UIEventListener.Get (exitDetailBtn_).onClick = OnClosePanel;
		}

		/**
		 * 关闭邮件详情
		 */
		public void OnClosePanel (GameObject go)
		{
			// Every finished action (confirm, reply, claim, delete, close) ends the panel through
			// this call.
			root_.End ();
		}
		
		/**
		 * 确认按钮事件
		 */
		private void OnClickConfirm (GameObject go)
		{		
			OnClosePanel (null);
		}

		/**
		 * 删除按钮事件
		 */
		private void OnClickDelete (GameObject go)
		{			
			SendDeleteMail ();
		}
		
		/**
		 * 删除邮件
		 */
		public void SendDeleteMail ()
		{
			// The request carries the player's gp id and a one-element array holding this mail's
			// id. Success removes the mail locally and closes the panel, while failure does
			// nothing, so the panel stays open.
			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_DELETE_MAIL, OnSuccessDeleteMail, OnFailDeleteMail);
			command.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId ());
			JsonValue bList = JsonValue.Array ();
			bList.Add (mailInfo_.mailId);
			command.AddField ("msgIds", bList);
			SocketManager.GetInstance ().Send (command);
		}

		public void OnSuccessDeleteMail (JsonValue json)
		{
			// The mail is removed from MailManager only after the server confirms the delete.
			GetGifDispose ();
		}
		
		public void OnFailDeleteMail (JsonValue json)
		{
			
		}

		/**
		 * 回复或领取附件
		 * buttonReplyType_ 1 为回复，2 为领取附件，3 为关闭
		 */
		public void OnClickReplayOrGet (GameObject go)
		{
			// For example, a personal mail without attachments sets type 1, so a click opens the
			// reply panel. A received system mail with attachments keeps type 2, but GetAttachment
			// then returns early.
			switch (buttonReplyType_) {
			case 1://回复
				Reply ();
				break;
			case 2:
				GetAttachment ();
				//添加背包
				break;				
			case 3:
				OnClosePanel (null);
				break;
			default:
				break;
			}
		}
		/**
		 * 多语言刷新
		 */
		public void InitMailDetailInfo (MailInfo inMailInfo)
		{
			// The static text pairs are refreshed before the null check. On a null mail, the
			// labels and buttons keep whatever the previous mail left.
			mailInfo_ = inMailInfo;		
			detailThemeTittleText_.Refresh ();
			themeTitleText_.Refresh ();
			addresserTitleText_.Refresh ();
			rawardText_.Refresh ();
			confirmText_.Refresh ();
			deleteText_.Refresh ();
			
			if (mailInfo_ != null) {
				themeLabel_.text = mailInfo_.title;
				addresserLabel_.text = mailInfo_.fromName;
				contentLabel_.text = mailInfo_.contentDes;
				hasAttachment_ = mailInfo_.hasAttachment;
				isRecv = mailInfo_.isRecv;
				// Backstage system mail keeps the localized title from Refresh, plain system mail
				// gets the system title key, and every other type is laid out as personal mail.
				if (mailInfo_.mailType == MailInfo.MailType.SystemBackstageMail) {
					InitSystemMailDetailInfo ();
					titleText_.Refresh ();
				} else if (mailInfo_.mailType == MailInfo.MailType.SystemMail) {	
					titleText_.label.text =	LanguageManager.GetInstance().GetText("mail_for_system_title");
					InitSystemMailDetailInfo ();
				} else {
					InitPersonMailDetailInfo ();
					titleText_.label.text = LanguageManager.GetInstance().GetText("mail_for_personal_title");
				}
			}
		}
		
		/**
		 * 系统邮件详情
		 */
		private void InitSystemMailDetailInfo ()
		{
			// Without attachments, confirm and delete are shown, the get button is hidden, and the
			// get action is set to close.
			if (!hasAttachment_) {
				attachPanel_.SetActive (false);
				buttonReplyType_ = 3;
				confirmBtn_.SetActive (true);
				deleteBtn_.SetActive (true);
				getAttachBtn_.SetActive (false);
				mBtnPos.localPosition = mNoAttachmentCenterPos;
				
			} else {
				detailGetBtnText_.Refresh ();
				//添加背包
				AddAttachmentUI (mailInfo_.GetAttachMent ());
				//改变领取、删除否次按钮位置
				buttonReplyType_ = 2;
				confirmBtn_.SetActive (false);
				deleteBtn_.SetActive (false);
				getAttachBtn_.SetActive (true);
				getAttachBtn_.transform.localPosition = mGetBtnCenterPos;
				// Already claimed: the delete button takes the get button's place at (91, -372),
				// and the received stamp appears at (-107, -372) on the same row.
				if (isRecv) {
					getAttachBtn_.SetActive (false);
					deleteBtn_.SetActive (true);
					deleteBtn_.transform.localPosition = new Vector3 (91, -372, 0);
					mailRecSprite.transform.localPosition = new Vector3 (-107, -372, 0);
					mailRecSprite.SetActive (true);
				}
			}
		}
		
		/**
		 * 个人邮件详情
		 */
		private void InitPersonMailDetailInfo ()
		{			
			// Personal mail without attachments turns the get button into a reply button; with
			// attachments it claims the attachments.
			if (!hasAttachment_) {
				//置换回复按钮
				detailGetBtnText_.Replace (LanguageMailKeys.mail_for_reply_btn.ToString ());
				attachPanel_.SetActive (false);
				buttonReplyType_ = 1;
			} else {
				detailGetBtnText_.Refresh ();
				//添加背包
				AddAttachmentUI (mailInfo_.GetAttachMent ());
				buttonReplyType_ = 2;
			}
		}
		
		/**
		 * 背包添加
		 */
		private void AddAttachmentUI (List<KnapsackItem> items)
		{		
			// Each item gets a fresh prefab instance parented under the grid. A UIDragScrollView
			// is added when it is missing so that the items can drag the scroll area.
			foreach (KnapsackItem item in items) {			
				GameObject itemObj = AssetBundleLoad.Instance.LoadObject<GameObject> ("BaseMailKnapsackItem", ".prefab");
				GameObject itemController = KnapsackItemController.Create (itemObj, attachContainer_.gameObject, item, false, true);
				if (itemController.GetComponent<UIDragScrollView> () == null) {
					itemController.AddComponent<UIDragScrollView> ();
				}
			}
			// The grid lays out its new children on its next update rather than at once.
			attachContainer_.repositionNow = true;
		}

		/*领取附件*/
		private void GetAttachment ()
		{
			// Already claimed: only a debug log is written and no request is sent.
			if (isRecv) {
				BJDebug.LogCG ("--------------11111");
				return;
			}

			// Both callbacks end in GetGif, so the mail is marked received and the panel closes
			// whether the claim succeeds or fails.
			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_GET_GIFT, GetGifSucceed, GetGifFail);		
			command.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId ());
			command.AddField ("msgId", mailInfo_.mailId);			
			SocketManager.GetInstance ().Send (command);
		}
		
		//处理领取附件成功
		private void GetGifSucceed (JsonValue json)
		{
			BJDebug.Log ("get gif is successed!：" + JsonUtility.ToStringForJS (json));
			// Rewards contained in the response are applied before the local mail state is
			// updated.
			RewardManager.GetInstance ().ProcessCurrency (json, true, false);
			GetGif ();	
		}
		private void GetGifFail (JsonValue json)
		{
			// Only the two listed status codes show a tip; any other code fails silently before
			// GetGif runs.
			if (json.Get ("sc").GetInt () == NetStatusCode.MAIL_HAS_NOT_EXIT) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("Msg_Not_Exist"), true);
			} else if (json.Get ("sc").GetInt () == NetStatusCode.MAIL_REWARD_HAS_RECEIVED) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("Reward_Has_Received"), true);
			}
			GetGif ();		
		}
		
		///处理领取附件后关闭并删除邮件
		private void GetGifDispose ()
		{
			// Unlike GetGif, this removes the mail from MailManager instead of marking it
			// received.
			MailManager.GetInstance ().SetClearSelectMailIndex (true);
			MailManager.GetInstance ().DeleteMailById (mailInfo_.mailId);
			MailManager.GetInstance ().UpdateMailSort ();
			OnClosePanel (null);
		}
		// 处理领取附件后设置为已领取并更新
		private void GetGif ()
		{
			MailManager.GetInstance ().SetClearSelectMailIndex (true);
			MailManager.GetInstance ().SetRecvMail (mailInfo_);
			MailManager.GetInstance ().UpdateMailSort ();
			OnClosePanel (null);
		}
		
		/*回复邮件*/
		private void Reply ()
		{
			// Opens the write-mail panel with the friend list refreshed using the sender's uid as
			// a string, then closes this panel.
			GameObject writeMailBase = AssetBundleLoad.Instance.CreateGameObject ("writeMailPanel");
			WriteMailController writeMailCtr = BaseBehavior.GetControllerObj<WriteMailController> (writeMailBase);
			writeMailCtr.RefreshFriendList (mailInfo_.fromUid.ToString ());
			OnClosePanel (null);
		}
	}
}
