/*
 * Shows a confirmation dialog for deleting mail. Create instantiates the prefab, gets its
 * controller and stores the callback through Init, while the constructor fills the localized
 * labels and wires the buttons. A toggle flips a single flag, and confirming passes that flag to
 * the callback and then closes the dialog. The close and cancel buttons only close it and never
 * call back.
 */
using UnityEngine;
using Holoville.HOTween;


namespace Base
{
	public class DeleteMailTipController
	{
		private const string GUI_PATH = "DeleteMailConfirmPanel";
		
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		
		private UILabel mTitleLabel;
		private UILabel mIntroduceLabel;
		private UILabel mReadLabel;
		private UILabel mConfirmBtnLabel;
		
		private GameObject mConfirmClose;
		private GameObject mCancleBtn;
		private GameObject mConfirmBtn;
		private GameObject mConfirmToggle;
		
		//是否删除已读邮件
		private bool isDeleteReadConfirm = false;
		
		/// <summary>
		/// Set by Init after construction and may stay null, in which case confirming only closes
		/// the dialog.
		/// </summary>
		private SystemDelegate.BoolDelegate funOk;
		
		public DeleteMailTipController(LSharpBehavior behavior)
		{
			mBehavior	 = behavior;
			mRoot 		 = mBehavior.GetComponent<UIComponent>();
			mTitleLabel  = mBehavior.GetLabel ("confirm_title_label");
			mIntroduceLabel = mBehavior.GetLabel ("mail_delete_has_attachment_tip");
			mReadLabel   = mBehavior.GetLabel ("delete_read_label");
			mConfirmBtnLabel = mBehavior.GetLabel ("confirm_btn_label");
			
			mConfirmClose   = mBehavior.GetCtrl ("guild_skill_confirm_close");
			mCancleBtn      = mBehavior.GetCtrl ("cancle_btn");
			mConfirmToggle  = mBehavior.GetCtrl ("confirm_delete_btn");
			mConfirmBtn     = mBehavior.GetCtrl ("confirm_btn");
		
			// The toggle's click only flips isDeleteReadConfirm. That flag starts false in every
			// new dialog, so confirming without touching the toggle passes false.
			UIEventListener.Get(mConfirmToggle).onClick = OnToggle;
			UIEventListener.Get(mConfirmClose).onClick  = OnClose; 
			UIEventListener.Get(mCancleBtn).onClick     = OnClose; 
			UIEventListener.Get(mConfirmBtn).onClick    = OnConfirmBtn;
			
			RefreshLabel();
		}
		
		public static  DeleteMailTipController Create(SystemDelegate.BoolDelegate fun = null)
		{
			// The controller is taken from the freshly created object and Init is called on it
			// right away, so the callback is stored before any click can arrive.
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			DeleteMailTipController ctrl = BaseBehavior.GetControllerObj<DeleteMailTipController> (go);
			ctrl.Init(fun);
			
			return ctrl;
		}
		
		private void RefreshLabel()
		{
			mTitleLabel.text  = LanguageManager.GetInstance().GetText ("guild_skill_confirm_title_label");
			mIntroduceLabel.text = LanguageManager.GetInstance().GetText ("mail_delete_has_attachment_tip");
			mReadLabel.text   = LanguageManager.GetInstance().GetText ("mail_delete_no_read_tip");
			mConfirmBtnLabel.text = LanguageManager.GetInstance().GetText ("guild_skill_confirm_btn_label");
		}
		
		public void Init(SystemDelegate.BoolDelegate fun = null)
		{
			funOk = fun;
		}
		
		private void OnToggle(GameObject go)
		{
			if (!isDeleteReadConfirm)
			{
				isDeleteReadConfirm = true;
			}
			else	if (isDeleteReadConfirm == true)
			{
				isDeleteReadConfirm = false;
			}
		}
		
		private void OnConfirmBtn(GameObject go)
		{
			if(funOk != null)
			{
				// In MailController this callback is DeleteSelectMail, where the flag becomes the
				// delNoRead field of the delete request.
				funOk(isDeleteReadConfirm);
			}
			OnClose(null);
		}
		
		private void OnClose(GameObject go)
		{
			mRoot.End();
		}
	}
}
