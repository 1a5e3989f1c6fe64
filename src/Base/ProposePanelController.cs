/*
 * Drives the proposal panel. The constructor sets the text and listeners and then runs Init, which
 * closes the panel at once if the player is married. Otherwise Init shows the ring icon that
 * matches the count of item mRingId and, when that count is zero, offers to go and buy one. The
 * player picks a friend through ProposeDropPanelCtr. OnPropose checks marriage, the ring and the
 * selection before asking for confirmation, and Send posts the request. Success clears the
 * selection, and each failure status maps to its own tip.
 */
using UnityEngine;

namespace Base
{
	public class ProposePanelController
	{
		UILabel mProposePanelTitle;
		UILabel mDesLabel;
		UILabel mDesLabel1;
		UILabel mDesLabel2;
		UILabel mNameLabel;
		UILabel mProposeBtnLab;
		
		GameObject mCloseBtn;
		GameObject mNameBox;
		GameObject mSelectBtn;
		GameObject mProposeBtn;
		GameObject mHaveRingIcon;
		GameObject mNoneRingIcon;
		
		LSharpBehavior mBehavior;
		UIComponent mRoot;
		
		/// <summary>
		/// Default name text, kept so that SelectOne(null) can restore it.
		/// </summary>
		string nameLabString;
		
		/// <summary>
		/// The chosen friend. It is null until one is picked and is reset to null after a
		/// successful send.
		/// </summary>
		FriendInfo mProposeInfo;
		
		/// <summary>
		/// Married flag copied once in Init; later checks use this copy.
		/// </summary>
		bool mIsMarried;
		
		/// <summary>
		/// Item id whose knapsack count decides whether the player has a ring.
		/// </summary>
		int mRingId = 3103;
		
		public ProposePanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.GetComponent<UIComponent>();
			mProposePanelTitle = mBehavior.GetLabel("ProposePanelTitle");
			mDesLabel = mBehavior.GetLabel("DesLabel");
			mDesLabel1 = mBehavior.GetLabel("DesLabel1");
			mDesLabel2 = mBehavior.GetLabel("DesLabel2");
			mNameLabel = mBehavior.GetLabel("NameLabel");
			mProposeBtnLab = mBehavior.GetLabel("ProposeBtnLab");
			mCloseBtn = mBehavior.GetCtrl("CloseBtn");
			mNameBox = mBehavior.GetCtrl("name_box");
			mSelectBtn = mBehavior.GetCtrl("select_btn");
			mProposeBtn = mBehavior.GetCtrl("ProposeBtn");
			mHaveRingIcon = mBehavior.GetCtrl("ring");
			mNoneRingIcon = mBehavior.GetCtrl("ring1");
			// RefreshLabel runs first so nameLabString is set before any selection resets the
			// label, and Init runs last because it may end the panel.
			RefreshLabel();
			AddListener();
			Init();
		}
		
		private void Init()
		{
			mIsMarried = MarriageManager.GetInstance ().isMarried;
			if (mIsMarried){
				// When already married, it broadcasts close_button with 10117, shows a tip and
				// ends the panel without checking the ring.
				EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10117);
				WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_fail_for_married"),true);
				mRoot.End();
				return;
			}
			
			// With no ring, the empty icon is shown, and tapping it opens the get-path panel. A
			// confirm dialog also offers navigation to the buy page.
			if (KnapsackManager.GetInstance().GetItemNum(mRingId) == 0){
				mHaveRingIcon.SetActive(false);
				mNoneRingIcon.SetActive(true);
                TalraTo.ConfirmDlg.CreateConfirm(GoBuyRing,
                                               null,
					LanguageManager.GetInstance().GetText("propose_buy_ring_tip"),
					LanguageManager.GetInstance().GetText("p_r_title_bar_label"),
					LanguageManager.GetInstance().GetText("dialog_button_enter"),
					LanguageManager.GetInstance().GetText("dialog_btn_close"));
			}else{
				mHaveRingIcon.SetActive(true);
				mNoneRingIcon.SetActive(false);
			}
		}

		private void GoBuyRing(GameObject go)
		{
			NavigationManager.Instance.OpenPage (NavigationDataManager.instance.GetNavPathConfig (10087).path);
		}

		
		private void RefreshLabel()
		{
			mProposePanelTitle.text = LanguageManager.GetInstance().GetText("ProposePanelTitle");
			mDesLabel.text = LanguageManager.GetInstance().GetText("propose_des");
			mDesLabel1.text = LanguageManager.GetInstance().GetText("propose_des1");
			mDesLabel2.text = LanguageManager.GetInstance().GetText("propose_des2");
			nameLabString = LanguageManager.GetInstance().GetText("ProposeNameLabel");
			mNameLabel.text = nameLabString;
			mProposeBtnLab.text = LanguageManager.GetInstance().GetText("ProposeBtnLab");
		}

		private void AddListener()
		{
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
			UIEventListener.Get (mNameBox).onClick = OnSelect;
			UIEventListener.Get (mSelectBtn).onClick = OnSelect;
			UIEventListener.Get (mProposeBtn).onClick = OnPropose;
			UIEventListener.Get (mNoneRingIcon).onClick = OnCreateGetPath;
			// Resume re-checks the ring count, so the icons update after returning from another
			// page.
			mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
		}

		void OnResume(GameObject go)
		{
			if (KnapsackManager.GetInstance().GetItemNum(mRingId) == 0){
				mHaveRingIcon.SetActive(false);
				mNoneRingIcon.SetActive(true);
			}else{
				mHaveRingIcon.SetActive(true);
				mNoneRingIcon.SetActive(false);
			}
		}
		
		private void OnCreateGetPath(GameObject go)
		{
			GetPathPanelController.Create(mRingId);
		}
		
		/// <summary>
		/// Checks run in order: married, ring count, then whether a friend has been chosen. Only
		/// after all three does the confirm dialog name the target.
		/// </summary>
		private void OnPropose(GameObject go)
		{
			if (mIsMarried){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_fail_for_married"), true);
				return;
			}
			
			if (KnapsackManager.GetInstance().GetItemNum(mRingId) == 0){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_fail_for_none_ring"), true);
				return;
			}
			
			if (mProposeInfo == null){
				// The name placeholder text is reused as the tip when no friend has been chosen.
				WeakTipController.Create(LanguageManager.GetInstance().GetText("ProposeNameLabel"),true);
				return;
			}
			
            TalraTo.ConfirmDlg.CreateConfirm(
                Send,
                null,
                string.Format(LanguageManager.GetInstance().GetText("send_propose_tip"),mProposeInfo.nickName),
				LanguageManager.GetInstance().GetText("p_r_title_bar_label"),
				LanguageManager.GetInstance().GetText("dialog_button_enter"),
				LanguageManager.GetInstance().GetText("dialog_btn_close"));
		}

		private void Send(GameObject go)
		{
			// Checked again because the dialog's callback runs later, after the choice could have
			// been cleared.
			if (mProposeInfo == null){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("ChooeseOnePropose"),true);
				return;
			}
			
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_PROPOSE_REQUEST, OnSuccess, OnFaill);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			cmd.AddField("targetGpId", mProposeInfo.uid);
			SocketManager.GetInstance ().Send (cmd);
		}
		
		void OnSuccess(JsonValue json)
		{
			// After a successful send, currencies are processed, the ring icons refreshed and the
			// selection cleared.
			RewardManager.GetInstance().ProcessCurrency(json, false, false);
			OnResume(null);
			SelectOne(null);
			WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_send_success"), true);
		}
		
		private void OnFaill(JsonValue json)
		{
			// Status codes 9602, 9601 and 9608 each show their own tip, and anything else shows a
			// generic failure tip. Code 9608 also adds a marriage message for the chosen friend.
			if (json.Get("sc").GetInt() == 9602){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_send_fail_for_target_married"), true);
			}else if (json.Get("sc").GetInt() == 9601){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("propose_send_fail_for_a_send"), true);
            }
            else if (json.Get("sc").GetInt() == 9608)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("TargetHasPreposeToYou"), true);
                MailManager.GetInstance().AddMarriageMsg(mProposeInfo);
            }
            else{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("ProposeFail"), true);
			}
		}
		
		private void OnSelect(GameObject go)
		{
			// The drop list calls SelectOne with the picked friend.
			ProposeDropPanelCtr.Create(SelectOne);
		}
		
		private void OnClose(GameObject go)
		{
			mRoot.End();
		}
		
		private void SelectOne(FriendInfo info)
		{
			mProposeInfo = info;
			if (mProposeInfo != null){
				mNameLabel.text = mProposeInfo.nickName;
			}else{
				mNameLabel.text = nameLabString;
			}
		}
	}
}
