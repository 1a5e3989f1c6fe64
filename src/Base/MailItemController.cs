/*
 * Controls one row of the mail list. Create instantiates the row prefab under a parent and returns
 * its controller. The constructor caches the row's widgets and hides the row until InitMailItem
 * binds a MailInfo and the owning MailController. Clicking the row opens its details through that
 * controller, sends a read request, marks the mail read locally and refreshes the row's badges.
 * The toggle holds the selection state, and OnClickSelected reports it by index.
 */
using UnityEngine;
using Base;
namespace Base
{
	public class MailItemController
	{
		
		private LSharpBehavior behavior_;

		private MailInfo mailInfo_; 

		public UILabel itemStateLab;
		public UILabel senderNameLabel;
		public UILabel dateLabelText;
		public UILabel mailForTitleLabel;

		public UIToggle toggle;

		public GameObject itemStateSprite;
		public GameObject mailForNewObj;
		public GameObject attachmentBgObj;
		public MailController mailCtr;

		/// <summary>
		/// Passed unchanged to MailController.SelectAt; nothing in this class assigns it.
		/// </summary>
		public int index;

		public MailItemController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitItemInfo ();
		}

		public static MailItemController Create (GameObject parent, GameObject perfab)
		{
			GameObject obj = NGUITools.AddChild (parent, perfab);
			obj.SetActive (true);
			MailItemController controller = BaseBehavior.GetControllerObj<MailItemController> (obj);
			return controller;
		}

		public GameObject gameObject {
			get {
				return behavior_.gameObject;
			}
		}
		private void InitItemInfo ()
		{
			itemStateLab = behavior_.GetLabel ("item_state_lab");
			
			itemStateSprite = behavior_.GetCtrl ("item_state_sprite");
			attachmentBgObj = behavior_.GetCtrl ("attachment_bg_obj");
			mailForTitleLabel = behavior_.GetLabel ("mail_for_title");
			senderNameLabel = behavior_.GetLabel ("mail_sender_name_label");
			dateLabelText = behavior_.GetLabel ("mail_date_label");
			mailForNewObj = behavior_.GetCtrl ("mail_for_new");
			toggle = behavior_.GetCtrl ("detail_mail_toggle").GetComponent <UIToggle> ();
			
			// The row stays hidden until InitMailItem activates it.
			behavior_.gameObject.SetActive (false);
		}

		public MailInfo GetMailInfo ()
		{
			return mailInfo_;
		}	

		/**
		 * 邮件点击事件
		 * 邮件Item点击事件在工程中增加以便自定义，
		 */
		public void OnClickToDetailButton (GameObject go)
		{
			 
			mailCtr.InitDetial (mailInfo_);
			MailManager.GetInstance ().SendReadMailRequest(mailInfo_);
			// The read flag is set locally right after the request is sent, without waiting for a
			// reply.
			mailInfo_.isRead = true;		
			RefreshState ();
		}

		/**
		 * 刷新邮件状态
		 * 刷新新邮件和已读状态
		 */
		public void RefreshState ()
		{
			// Attachment mail shows the received label only once claimed, and other mail shows the
			// read label once read. For example, an unclaimed attachment mail that has been read
			// shows no state sprite.
			mailForNewObj.SetActive (!mailInfo_.isRead);
			if (mailInfo_.hasAttachment) {
				if (mailInfo_.isRecv) {
					itemStateSprite.SetActive (true);
					itemStateLab.text = LanguageManager.GetInstance().GetText("activity_receive_btn_1");
				} else {
					itemStateSprite.SetActive (false);
				}
			} else {
				if (mailInfo_.isRead) {
					itemStateSprite.SetActive (true);
					itemStateLab.text = LanguageManager.GetInstance().GetText("mail_is_read");
				} else {
					itemStateSprite.SetActive (false);
				}
			}
		}
		
		/**
		 * 设置Item名字
		 */
		public void SetName (string nameStr)
		{
			behavior_.gameObject.name = nameStr;
		}
		
		public void UnSelectedStatus ()
		{
			SetIsSelectedStatus (false);
		}
		
		public void SelectedStatus ()
		{
			SetIsSelectedStatus (true);
		}

		public void DestroyItem ()
		{
			Object.Destroy (behavior_.gameObject);
		}
		
		/**
		 * 设置Item是否被选中
		 */
		public void SetIsSelectedStatus (bool flag)
		{
			toggle.value = flag;
		}

		/**
		 * 初始化MailItem项
		 * 1, 添加邮件状态和标题 
		 */
		public void InitMailItem (MailInfo inMailInfo, MailController mailC)
		{	
			behavior_.gameObject.SetActive (true);
			// The click handler is attached at bind time, so a row has no handler until
			// InitMailItem runs.
			UIEventListener.Get (behavior_.gameObject).onClick = OnClickToDetailButton;
			mailCtr = mailC;
			mailInfo_ = inMailInfo;
			RefreshState ();
			if (mailInfo_.hasAttachment) {
				attachmentBgObj.SetActive (true);
			} else {
				attachmentBgObj.SetActive (false);
			}
			if (mailInfo_ != null) {
				mailForTitleLabel.text = mailInfo_.title;
				
				senderNameLabel.text = mailInfo_.fromName;
				// The mail time is formatted as year-month-day.
				dateLabelText.text = mailInfo_.mailTime.ToString ("yyyy-MM-dd");	
			}
		}
		/**
		 * 选中邮件处理
		 */
		public void OnClickSelected (GameObject go)
		{
			// Sends the toggle's current value together with this row's index to the owning
			// controller.
			mailCtr.SelectAt (index, toggle.value);
		}
	}
}
