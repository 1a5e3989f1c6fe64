/*
 * Runs the mail panel with three tabs: backstage system, system and personal. mailList_ holds the
 * selected tab's mail, taken from MailManager, and tempList is a pool of row controllers reused on
 * every refresh. The detail pane controller is created on first use. The constructor loads the
 * system tab. Only after the open animation finishes does MailInit register for "mail_data_update"
 * and ask the server for new mail. Updates come from that event, from resume and from the replies
 * to the receive-all and delete-all requests. Each of these ends in OnUpdateMailUI or OnResume,
 * which rebuild the rows, counts, red dots and the receive button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

namespace Base
{
	public class MailController
	{
		/// <summary>
		/// The numeric values are sent as the "type" field of the delete request, so for example
		/// the personal tab goes out as 3.
		/// </summary>
		private enum MailTab
		{
			None = 0,
			SystemBackstageMailTab = 1,
			SystemMailTab = 2,
			PersonalMailTab = 3,
		}
		private MailTab currentTab_ = MailTab.SystemMailTab;
		/// <summary>
		/// Holds row positions in mailList_, not mail ids; OnClickAllSelected fills it with 0 to
		/// Count-1. It is cleared on every tab switch and after deletes.
		/// </summary>
		private List<int> selectMailIds_ = new List<int>();
		
		public BJLanguageTextPair reserveMaxLabel_;
		public BJLanguageTextPair mailNumLabel_;
		
		//top
		public BJLanguageTextPair titleText_;
		public BJLanguageTextPair andNumberText_;
		//底部文字
		public BJLanguageTextPair getDeleteSelectText_;
		//底部文字
		public BJLanguageTextPair getDisabledDeleteSelectText_;
		
		public GameObject personalToggle_;
		public GameObject systemToggle_;
		public GameObject systemBackstageToggle_;

		public BJLanguageTextPair noMailTipLab;

		
		public GameObject exitMailPanelBtn_;
		public GameObject writeMailBtn_;
		public GameObject allSelectedBtn_;
		public GameObject deleteSeletedBtn_;
		public GameObject getMailBtn_;
		public GameObject getDisabledMailBtn_;
		public GameObject itemObject_;
		public GameObject gridObj_;
		
		public GameObject mNoMailTipObj;

		/// <summary>
		/// 系统邮箱有可领取邮件红点		
		/// </summary>
		public GameObject systemUnRead_;
		/// <summary>
		/// 管理员邮箱有可领取邮件红点或有未读邮件
		/// </summary>
		public GameObject systemBackstageUnRead_;
		/// <summary>
		/// 有未读邮件红点
		/// </summary>
		public GameObject personalUnRead_;

		/// <summary>
		/// Set by SendDeleteMailRequest and read later by DeleteMailData when the reply arrives, to
		/// decide whether unread mail is also removed locally.
		/// </summary>
		public bool mIsDeleteNoRead = false;
		
		private LSharpBehavior behavior_;
		private UIComponent root_;

		private List<MailInfo> mailList_;
		public MailDetialsCtr mailDetialCtr;

		/// <summary>
		/// Rows are added when a list is longer than the pool and are never removed; rows past the
		/// list's end are hidden instead.
		/// </summary>
		public List<MailItemController> tempList = new List<MailItemController>();
		
		//右侧邮件
		private bool isAllSelect_;

		/// <summary>
		/// Cleared for the length of RefreshMailList, so a nested call made while rows are being
		/// rebuilt returns at once.
		/// </summary>
		private bool isCanRefresh = true;

		public MailController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}
		public void InitStart()
		{
			root_ = behavior_.gameObject.GetComponent<UIComponent>();
			mNoMailTipObj = behavior_.GetCtrl ("no_mail_tip_obj");
			noMailTipLab = behavior_.GetTextPair("no_mail_tip_lab");
			exitMailPanelBtn_ = behavior_.GetCtrl ("exit_mail_button");
			personalToggle_   = behavior_.GetCtrl ("personal_mail_toggle");
			systemToggle_     = behavior_.GetCtrl ("system_mail_toggle");
			systemUnRead_     = behavior_.GetCtrl ("system_unRead_sprite");
			systemBackstageToggle_ = behavior_.GetCtrl ("system_backstage_mail_toggle");
			systemBackstageUnRead_ = behavior_.GetCtrl ("system_backstage_unRead_sprite");
			personalUnRead_	  = behavior_.GetCtrl ("personal_unRead_sprite");
			writeMailBtn_     = behavior_.GetCtrl ("write_mail_btn");
			allSelectedBtn_   = behavior_.GetCtrl ("selecte_all_mail_btn");
			deleteSeletedBtn_ = behavior_.GetCtrl ("delete_seleted_mail_btn");
			itemObject_       = behavior_.GetCtrl ("mail_item_obj");
			gridObj_          = behavior_.GetCtrl ("Grid");
			getMailBtn_       = behavior_.GetCtrl ("get_mail_btn");
			getDisabledMailBtn_= behavior_.GetCtrl ("get_disabled_mail_btn");

			labs = new BJLanguageTextPair[3];
			labs[0] = behavior_.GetTextPair("mail_for_write_btn");
			labs[1] = behavior_.GetTextPair("mail_for_select_all");
			labs[2] = behavior_.GetTextPair("mail_for_delete_select");
			//个人及总容量
			mailNumLabel_     = behavior_.GetTextPair("mail_for_number");
			//保存时间
			reserveMaxLabel_  = behavior_.GetTextPair("mail_reserve_max_time");
			
			//right
			titleText_        = behavior_.GetTextPair("mail_title_label");
			andNumberText_    = behavior_.GetTextPair("mail_and_number");
			getDeleteSelectText_ = behavior_.GetTextPair("get_delete_select");
			getDisabledDeleteSelectText_ = behavior_.GetTextPair("get_disabled_delete_select");
			
			UIEventListener.Get(exitMailPanelBtn_).onClick     = ExitPanel;
			UIEventListener.Get(writeMailBtn_).onClick         = OnClickWriteMailButton;
			UIEventListener.Get(allSelectedBtn_).onClick       = OnClickAllSelected;
			UIEventListener.Get(deleteSeletedBtn_).onClick     = OnClickDeleteSelected;
			UIEventListener.Get(personalToggle_).onClick = OnPersonalToggleChange;
			UIEventListener.Get(systemToggle_).onClick   = OnSystemToggleChange;
			UIEventListener.Get(systemBackstageToggle_).onClick = OnSystemBackstageToggleChange;
			UIEventListener.Get(getMailBtn_).onClick          = OnGetMail;
			
			// This only loads the list if the system toggle starts switched on, because the
			// handler checks the toggle's value.
			OnSystemToggleChange (null);
			behavior_.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(OpenAniFinish));
			// The listener is keyed by the panel object's instance id.
			behavior_.GetComponent<UIComponent>().AddEventListener("OnResume",OnResume,behavior_.gameObject.GetInstanceID().ToString());
		}
		
		public void OpenAniFinish()
		{
			MailInit();
		}
		
		/// <summary>
		/// Also called directly with null after local deletes and receives, so every change ends in
		/// the same rebuild.
		/// </summary>
		protected void OnResume(GameObject go)
		{
			//防止第一次打开没有刷新
			OnSystemToggleChange(go);
			RefreshMailList();//刷新自己的
			SetBtnState();
		}
		
		//邮件界面初始化
		private void MailInit()
		{
			titleText_.Refresh();
			andNumberText_.Refresh();
			getDeleteSelectText_.Refresh();
			getDisabledDeleteSelectText_.Refresh();
			noMailTipLab.Refresh();
			// Removed again in OnDestroy, which runs on exit or when an update finds the panel
			// gone.
			EventNotificationCenter.GetInstance().AddListener("mail_data_update", OnUpdateMailUI);
			
			foreach (var item in labs)
			{
				item.Refresh();
			}
			SetCurrentMailNum();
			reserveMaxLabel_.Refresh(MailManager.GetInstance().GetMaxMailReserve().ToString());
			
			SetBtnState();
			//请求服务器新邮件
			MailManager.GetInstance().SendGetNewMailRequest();

		}
		
		/// <summary>
		/// Looks at all mail in the manager's order and stops at the first mail that has an
		/// attachment. The receive button is enabled only if that mail is still unreceived.
		/// Example: for [no attachment, received attachment, unreceived attachment] the loop stops
		/// at the second mail and shows the disabled button.
		/// </summary>
		private void SetBtnState()
		{
			bool isCanGetAll = false;
			List<MailInfo> list = MailManager.GetInstance().GetAllMailData();
			foreach (var item in list)
			{
				if (item.hasAttachment)
				{
					if (!item.isRecv)
					{
						isCanGetAll = true;
					}
					break;
				}
			}
			
			if (!isCanGetAll)
			{
				getMailBtn_.SetActive(false);
				getDisabledMailBtn_.SetActive(true);
			}
			else
			{
				getMailBtn_.SetActive(true);
				getDisabledMailBtn_.SetActive(false);
			}
		}
		
		/// <summary>
		/// 初始化右面的详细界面
		/// </summary>
		/// <param name="info"></param>
		public void InitDetial(MailInfo info)
		{
			// Created lazily from the "DetialObj" child on the first call and reused afterwards.
			if (mailDetialCtr != null)
			{
				mailDetialCtr.InitMailDetailInfo(info);
			}
			else
			{
				GameObject go = behavior_.GetCtrl("DetialObj");
				mailDetialCtr = BaseBehavior.GetControllerObj<MailDetialsCtr> (go);
				mailDetialCtr.InitMailDetailInfo(info);
			}
		}
		
		
		private void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener("mail_data_update", OnUpdateMailUI);
		}
		
		private BJLanguageTextPair[] labs;
		/// <summary>
		/// 刷新UI
		/// 1. 选择邮箱
		/// 2. 删除邮件
		/// 3. 获取附件
		/// </summary>
		private void OnUpdateMailUI()
		{
			// If the panel's behaviour or object is already gone, the listener is removed so later
			// events no longer reach this controller.
			if ((behavior_ == null) || (behavior_.gameObject == null))
			{
				OnDestroy();
				return;
			}
			BJDebug.Log("OnUpdateMailUI");
			// The manager's clear flag is used only once: the selection is reset and the flag is
			// set back to false.
			if (MailManager.GetInstance().GetClearSelecMailIndex())
			{
				isAllSelect_ = false;
				selectMailIds_.Clear();
				MailManager.GetInstance().SetClearSelectMailIndex(false);
			}
			// For an empty tab, MailManager is told to update its notification UI before the list
			// refresh shows the no-mail tip.
			if (mailList_.Count <= 0)
			{
				MailManager.GetInstance().UpdateNotifUi();
			}
			RefreshMailList();
			SetCurrentMailNum();
			SetBtnState();
		}

		/// <summary>
		/// Uses a y scale of 0 as the mark that the tip is hidden. With an empty list, a hidden tip
		/// is activated a frame later and tweened to y 1 over 0.3 seconds. With mail present, the
		/// tip is collapsed to y 0 so a later empty list shows it again. The grid is repositioned a
		/// frame after either case.
		/// </summary>
		private IEnumerator NoNomailTip()
		{
			if (mailList_.Count <= 0)
			{
				if (mNoMailTipObj.transform.localScale.y == 0)
				{
					yield return 0;
					mNoMailTipObj.SetActive(true);
					
					Vector3 scale = mNoMailTipObj.transform.localScale;
					HOTween.To(mNoMailTipObj.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(scale.x, 1f, scale.z))).Play();
					
				}
			}
			else
			{
				mNoMailTipObj.transform.localScale = new Vector3(1f, 0, 1f);
				yield return 0;
				mNoMailTipObj.SetActive(false);
			}
			yield return 0;
			gridObj_.GetComponent<UIGrid>().Reposition();
		}
		/// <summary>
		/// 获取所有邮件附件
		/// </summary>
		public void OnGetMail(GameObject go)
		{			
			// Only the player's gpId is sent, with no mail ids, so the request covers all mail.
			SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_GET_ALL_MAIL,
			                                                OnSuccessGetMail, 
			                                                OnFaiGetMail);
			request.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			SocketManager.GetInstance().Send(request);
		}
		public void OnSuccessGetMail(JsonValue json)
		{			
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			// Marks mail as received locally after the currency rewards are applied, then rebuilds
			// the list and the open detail pane.
			SetRecvMailData();
			OnUpdateMailUI();
			mailDetialCtr.RefreshAll();
		}
		public void OnFaiGetMail(JsonValue json)
		{
			// The MAIL_HAS_NOT_EXIT code updates local state like a success, but without
			// processing rewards; any other code leaves the panel unchanged.
			if (json.Get("sc").GetInt() == NetStatusCode.MAIL_HAS_NOT_EXIT)
			{
				SetRecvMailData();
				OnUpdateMailUI();
			}
		}
		/// <summary>
		/// 系统邮箱
		/// </summary>
		public void OnSystemToggleChange (GameObject go)
		{
			// Acts only when this toggle ends up switched on. It resets the selection, switches
			// tab and list, and sorts with the system comparer.
			if (systemToggle_.GetComponent<UIToggle>().value == true)
			{
				isAllSelect_ = false;
				selectMailIds_.Clear();
				currentTab_ = MailTab.SystemMailTab;
				mailList_ = MailManager.GetInstance().GetSystemMailData();
				mailList_.Sort(MailManager.GetInstance ().SystemMailSortCompare);
				
				OnUpdateMailUI();
			}
		}

		/// <summary>
		/// 系统后台邮件
		/// </summary>
		public void OnSystemBackstageToggleChange(GameObject go)
		{
			if (systemBackstageToggle_.GetComponent<UIToggle>().value == true)
			{
				isAllSelect_ = false;
				selectMailIds_.Clear();
				currentTab_ = MailTab.SystemBackstageMailTab;
				mailList_ = MailManager.GetInstance().GetSystemBackstageMailData();
				mailList_.Sort(MailManager.GetInstance ().SystemMailSortCompare);
				
				OnUpdateMailUI();
			}
		}

		/// <summary>
		/// 个人邮箱
		/// </summary>
		public void OnPersonalToggleChange (GameObject go)
		{
			BJDebug.LogWarning("personalToggle:" + personalToggle_.GetComponent<UIToggle>().value);
			if (personalToggle_.GetComponent<UIToggle>().value == true)
			{
				isAllSelect_ = false;
				selectMailIds_.Clear();
				currentTab_ = MailTab.PersonalMailTab;
				// Unlike the system tabs, the personal list is not sorted here.
				mailList_ = MailManager.GetInstance().GetPersonalMailData();
				
				OnUpdateMailUI();
			}
		}

		public void OnClickWriteMailButton (GameObject go)
		{
			//设置了防骚扰
			if (!MailManager.GetInstance().IsCanSendMsg())
			{
				return;
			}
			AssetBundleLoad.Instance.CreateGameObject("WriteMailPanel");
		}
		
		/// <summary>
		/// Adds or removes a row position while keeping each position at most once; asking for the
		/// state the row already has changes nothing.
		/// </summary>
		public void SelectAt(int idx, bool isSelected = true)
		{
			if (selectMailIds_.Contains(idx) && !isSelected)
			{
				selectMailIds_.Remove(idx);
			}
			else if (!selectMailIds_.Contains(idx) && isSelected)
			{
				selectMailIds_.Add(idx);
			}
		}

		public void OnClickAllSelected (GameObject go)
		{
			// Each click flips the state: for three mails it fills [0, 1, 2], and the next click
			// leaves the selection empty.
			isAllSelect_ = !isAllSelect_;
			selectMailIds_.Clear();
			if (isAllSelect_)
			{
				for(int i = 0 ; i < mailList_.Count ; ++ i)
				{
					selectMailIds_.Add(i);
				}
			}

			RefreshMailList();
		}
		
		public void DeleteSelectMail(bool isDeleteRead=false)
		{
			BJDebug.Log("delete mail count: " + selectMailIds_.Count);
			// Sends the request whenever the current tab has any mail; the selection count is only
			// logged.
			if (mailList_.Count > 0)
			{
				SendDeleteMailRequest(isDeleteRead);
			}
		}
		
		public void OnClickDeleteSelected (GameObject go)
		{
			List<MailInfo> list = mailList_;
			if (list.Count <= 0) 
			{
				return;
			}
			
			// The dialog's toggle flag reaches DeleteSelectMail as its argument, and nothing is
			// sent if the dialog is only closed.
			DeleteMailTipController.Create(DeleteSelectMail);
		}
		
		/// <summary>
		/// 发送删除邮件请求
		/// </summary>
		public void SendDeleteMailRequest(bool isDeleteNoRead=false)
		{
			mIsDeleteNoRead = isDeleteNoRead;
			// The request names the tab rather than mail ids: gpId, the tab number, delNoRead as 1
			// or 0, and the manager's last send time.
			SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_DELETE_ALL_MAIL,
				                                                OnSuccessDeleteMail, 
				                                                OnFailDeleteMail);
			request.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			request.AddField ("type", (int)currentTab_);
			request.AddField ("delNoRead", mIsDeleteNoRead? 1 : 0);
			request.AddField("lastTime", MailManager.GetInstance().GetLastSendTime());
			SocketManager.GetInstance().Send(request);
			

		}
		
		/// <summary>
		/// 删除邮件成功
		/// </summary>
	   public void OnSuccessDeleteMail(JsonValue json)
		{
			// DeleteMailData runs before the selection is cleared, because it relies on
			// mIsDeleteNoRead and mailList_ from the request.
			DeleteMailData();
			selectMailIds_.Clear();
			isAllSelect_ = false;
			OnUpdateMailUI();
		}
		public void OnFailDeleteMail(JsonValue json)
		{
			// MAIL_HAS_NOT_EXIT is handled like a successful delete, so local data matches the
			// server.
			if (json.Get("sc").GetInt() == NetStatusCode.MAIL_HAS_NOT_EXIT)
			{
				DeleteMailData();
				selectMailIds_.Clear();
				isAllSelect_ = false;
				OnUpdateMailUI();				
			}
		}

		
		/// <summary>
		/// 更新右侧邮件控制器
		/// </summary>
		private void SetCurrentMailNum()
		{
			// The first toggle found on picks the count and maximum; the backstage tab uses the
			// system maximum.
			if (personalToggle_.GetComponent<UIToggle>().value == true)
			{
				mailNumLabel_.Refresh(MailManager.GetInstance().GetPersonalMailData().Count.ToString(), MailManager.GetInstance().GetPersonalMaxMailCount().ToString());
			}
			else if(systemToggle_.GetComponent<UIToggle>().value == true)
			{
				mailNumLabel_.Refresh(MailManager.GetInstance().GetSystemMailData().Count.ToString(), MailManager.GetInstance().GetSystemMaxMailCount().ToString());
			}
			else if(systemBackstageToggle_.GetComponent<UIToggle>().value == true)
			{
				mailNumLabel_.Refresh(MailManager.GetInstance().GetSystemBackstageMailData().Count.ToString(), MailManager.GetInstance().GetSystemMaxMailCount().ToString());
			}
			// The two system dots light for unclaimed or unread mail, while the personal dot
			// lights only for unread mail.
			systemBackstageUnRead_.SetActive(MailManager.GetInstance().GetNoGetSystemBackstageMailCount() > 0 
			                                 || MailManager.GetInstance().GetNoReadSystemBackstageMailCount() > 0);
			systemUnRead_.SetActive(MailManager.GetInstance().GetNoGetSystemMailCount() > 0 
			                               || MailManager.GetInstance().GetNoReadSystemMailCount() > 0);
			personalUnRead_.SetActive((MailManager.GetInstance().GetNoReadPersonMailCount() > 0));
		}
		
		private JsonValue GetDeleteIds()
		{
			JsonValue json = JsonValue.Array();
			foreach (var item in mailList_)
			{
				json.Add(item.mailId);
			}
			return json;
		}
		
		private void DeleteMailData(bool deleteAttachment = false)
		{
			selectMailIds_.Sort();
			
			List<MailInfo> list = mailList_;
			// Walks the current tab from the end, which keeps the remaining positions valid if
			// deleting shrinks this list. Unread mail is kept unless mIsDeleteNoRead is set, and
			// mail with an unreceived attachment is always kept. Example: with delNoRead 0, an
			// unread mail with no attachment stays.
			for (int i = list.Count - 1; i >= 0 ; -- i)
			{
				if (!mIsDeleteNoRead && !list[i].isRead)
				{
					continue;
				}

				if (list[i].hasAttachment && !list[i].isRecv)
				{
					continue;
				}

				MailManager.GetInstance().DeleteMailByIndexAndType(list[i].mailId, list[i].mailType, deleteAttachment);
			}
			MailManager.GetInstance().UpdateNoReadMailCount();

			// Rebuilds through OnResume once the unread counts are recomputed.
			OnResume(null);
		}
		/// <summary>
		/// 领取成功后将邮件设为已领取
		/// </summary>
		private void SetRecvMailData()
		{
			BJDebug.Log("delete successed,count = " + selectMailIds_.Count);
			selectMailIds_.Sort();
		
			List<MailInfo> mailList = MailManager.GetInstance().GetAllMailData();
			for (int i = mailList.Count - 1; i >= 0 ; -- i)
			{
				// Every mail in all tabs is marked, matching the request, which claimed
				// everything.
				MailManager.GetInstance().SetRecvMail(mailList[i]);
			}
			//Mail状态改变
			MailManager.GetInstance().UpdateMailSort();
			MailManager.GetInstance().UpdateNoReadMailCount();

			OnResume(null);
		}

		/// <summary>
		/// 刷新邮件列表
		/// </summary>
		private void RefreshMailList()
		{
			if (!isCanRefresh)
			{
				return;
			}
			isCanRefresh = false;
			// Row i always shows mailList_[i] and gets index i. For example, with 5 pooled rows
			// and 3 mails, rows 0 to 2 are reused and rows 3 and 4 hidden; with 7 mails, all 5 are
			// reused and 2 created.
			if (tempList.Count > 0)
			{
				int i = 0;
				foreach(var info in mailList_)
				{
					if (i < tempList.Count)
					{
						tempList[i].gameObject.SetActive(true);
						tempList[i].SetIsSelectedStatus(false);
						tempList[i].index = i;
						tempList[i].InitMailItem(mailList_[i], this);
						tempList[i].SetName("mail_item" + i);
					}
					else
					{
						MailItemController mailItem  = MailItemController.Create(gridObj_, itemObject_);
						mailItem.SetIsSelectedStatus(false);
						mailItem.index = i;
						mailItem.InitMailItem(mailList_[i], this);
						mailItem.SetName("mail_item" + i);
						tempList.Add(mailItem);
					}
					i++;
				}
				if (i < tempList.Count)
				{
					for (var j = i; j< tempList.Count; j++)
					{
						tempList[j].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for(int i = 0 ; i < mailList_.Count ; ++ i)
				{
					MailItemController mailItem  = MailItemController.Create(gridObj_, itemObject_);
					mailItem.SetIsSelectedStatus(false);
					mailItem.index = i;
					mailItem.InitMailItem(mailList_[i], this);
					// The first build names rows after the template object, while later reuse and
					// additions use "mail_item".
					mailItem.SetName(itemObject_.name + i);
					tempList.Add(mailItem);
				}
			}
			// Marked for repositioning, and the tip coroutine repositions the grid again a frame
			// later.
			gridObj_.GetComponent<UIGrid>().repositionNow = true;
			isCanRefresh = true;
			if(mailList_.Count > 0)
			{
				OnSelectOne();
			}
			behavior_.StartCoroutine(NoNomailTip());
		}

		/// <summary>
		/// 选中某一项
		/// </summary>
		public void OnSelectOne()
		{
			// If no detail pane exists yet, or its mail is no longer in this tab, the first row is
			// selected and shown. Otherwise the row showing the detail's mail is found and
			// selected again, so the open mail stays selected across refreshes.
			if (tempList.Count > 0 && mailDetialCtr == null
			    || tempList.Count > 0 && !mailList_.Exists(g=>g.mailId == mailDetialCtr.mailInfo_.mailId))
			{
				InitDetial(tempList[0].GetMailInfo());
				tempList[0].gameObject.GetComponent<UIToggle>().value = true;
				tempList[0].gameObject.GetComponent<UIToggle>().Start();
			}
			else if (tempList.Count > 0 && mailList_.Exists(g=>g.mailId == mailDetialCtr.mailInfo_.mailId))
			{
				var mailItem = tempList.Find(g=>g.GetMailInfo().mailId == mailDetialCtr.mailInfo_.mailId);
				if (mailItem != null)
				{
					InitDetial(mailItem.GetMailInfo());
					mailItem.gameObject.GetComponent<UIToggle>().value = true;
					mailItem.gameObject.GetComponent<UIToggle>().Start();
				}
			}
		}

		private void ExitPanel(GameObject go)
		{
			// Removes the mail listener before ending the root component.
			OnDestroy();
			root_.End();
		}
	}
}
