/*
 * Main controller of the friend panel. It caches the panel's widgets, binds the four tab toggles
 * to the list, search, request and blacklist tab controllers, and handles the search box and close
 * button. On construction it registers manager callbacks and requests the friend list. It then
 * opens the list tab if the friend count is above zero, otherwise the search tab. The friend count
 * and request tip are redrawn through FriendManager callbacks and the notif_ui event; OnCloseBtn
 * unhooks the label callback and the event before the panel ends.
 */
using System;
using UnityEngine;

namespace Base {
		/// <summary>
		/// 好友界面的主控制器.
		/// 负责好友页签的切换
		/// </summary>
		public class FriendInfoController {
			public GameObject friendListTab;
			public GameObject friendRequestTab;
			public GameObject friendSearchTab;
			public GameObject friendBlackListTab;
			public GameObject closeBtn;
			public GameObject requestTipObj;
			/// <summary>
			/// The index order is list, search, request, blacklist, which differs from the order of
			/// the tab fields above.
			/// </summary>
			public UIToggle[] tabs = new UIToggle[4];
			private UIComponent root_;
			public BJLanguageTextPair friendListTitleLabel;
			public BJLanguageTextPair requestTitleLabel;
			public BJLanguageTextPair friendInfoLabel;
			public UILabel friendListTitleLabel1;
			public UILabel requestTitleLabel1;
			public UILabel friendInfoLabel1;
			public BJLanguageTextPair friendTitle;
			public BJLanguageTextPair friendNumText;
			public UIInput searchInput;
			public GameObject searchBtn;
			private int friendMaxCount;
			private LSharpBehavior behavior_;

			public FriendInfoController (LSharpBehavior behavior)
			{
					behavior_ = behavior;
					root_ = behavior_.gameObject.GetComponent<UIComponent> ();

					searchInput = behavior_.GetUIInput ("friend_search_input");
					searchBtn = behavior_.GetCtrl ("search_btn");
					friendListTab = behavior_.GetCtrl ("friend_list_obj");
					friendRequestTab = behavior_.GetCtrl ("friend_request_obj");
					friendSearchTab = behavior_.GetCtrl ("friend_search_obj");
					friendBlackListTab = behavior_.GetCtrl ("friend_blacklist_obj");
					closeBtn = behavior_.GetCtrl ("friend_info_close_sprite");
					requestTipObj = behavior_.GetCtrl ("request_tip");

					tabs [0] = behavior_.GetCheck ("friend_list_tab_toggle");
					tabs [1] = behavior_.GetCheck ("friend_search_tab_toggle");
					tabs [2] = behavior_.GetCheck ("friend_request_tab_toggle");
					tabs [3] = behavior_.GetCheck ("friend_blacklist_tab_toggle");
					friendTitle = behavior_.GetTextPair ("friend_title_label");

					friendListTitleLabel = behavior_.GetTextPair ("friend_list_title");
					requestTitleLabel = behavior_.GetTextPair ("friend_request_title");
					friendInfoLabel = behavior_.GetTextPair ("friend_find_title");
					friendListTitleLabel1 = behavior_.GetLabel ("friend_list_title1");
					// These three plain labels get their text once here, while the matching text
					// pairs are refreshed in Init.
					friendListTitleLabel1.text = LanguageManager.GetInstance().GetText (LanguageFriendKey.friend_list_title.ToString ());
					requestTitleLabel1 = behavior_.GetLabel ("friend_request_title1");
					requestTitleLabel1.text = LanguageManager.GetInstance().GetText (LanguageFriendKey.friend_request_title.ToString ());
					friendInfoLabel1 = behavior_.GetLabel ("friend_find_title1");
					friendInfoLabel1.text = LanguageManager.GetInstance().GetText (LanguageFriendKey.friend_find_title.ToString ());
					friendNumText = behavior_.GetTextPair ("friend_my_friend_count_label");
					// This is read once here and reused by every friend count refresh.
					friendMaxCount = FriendManager.GetInstance ().GetFriendMaxCount ();

					UIEventListener.Get (tabs [0].gameObject).onClick = OnGetFriendList;
					UIEventListener.Get (tabs [1].gameObject).onClick = OnSearchList;
					UIEventListener.Get (tabs [2].gameObject).onClick = OnRequestList;
					UIEventListener.Get (tabs [3].gameObject).onClick = OnGetBlackList;
					UIEventListener.Get (searchBtn).onClick = OnSearch;
					UIEventListener.Get (closeBtn).onClick = OnCloseBtn;
					// The character limit is reapplied on every change of the search text.
					EventDelegate.Add (searchInput.onChange, SetCharacterLimit);
					EventNotificationCenter.GetInstance ().AddListener<int,bool> ("notif_ui", SetTipObj);
					// Init sets onNotifyGetFriendList. Once the list tab opens, OnGetFriendList
					// clears it, so later list replies no longer call OnGetFriendListFinish.
					Init ();

					if (FriendManager.GetInstance ().GetFriendCount () > 0) {
							//默认跳转到好友列表
							OnGetFriendList (tabs [0].gameObject);
							// This marks the toggle of the tab just opened as the initial choice.
							tabs [0].gameObject.GetComponent<UIToggle> ().startsActive = true;
					} else {
							//当没有好友，加载出搜索界面
							OnSearchList (tabs [1].gameObject);
							tabs [1].gameObject.GetComponent<UIToggle> ().startsActive = true;
					}
			}

			public void SetCharacterLimit ()
			{
				GlobalConfig.GetInstance ().SetCharacterLimit (searchInput);
			}

			//搜索功能
			public void OnSearch (GameObject go)
			{ 
				// Empty input, or input containing any space character, stops the search with a
				// tip.
				if (string.IsNullOrEmpty (searchInput.value)) {
						BasicWidgetFactory.GetInstance ().CreateWeakTip (
								LanguageManager.GetInstance ().GetText (LanguageFriendKey.tip_friend_please_input_name.ToString ()), true);
					return;
				}
				string spaceStr = " ";
				
				if (searchInput.value.Contains (spaceStr)) {
					BasicWidgetFactory.GetInstance ().CreateWeakTip (
								LanguageManager.GetInstance ().GetText (LanguageFriendKey.tip_space.ToString ()), true);
					return;
				}
				// Selects the search tab toggle, then hands the text to that tab's controller,
				// which runs the search.
				tabs [1].gameObject.GetComponent<UIToggle> ().value = true;
				FriendSearchTabController searchCon = BaseBehavior.GetControllerObj<FriendSearchTabController> (friendSearchTab);
				searchCon.searchInput = searchInput.value;
				searchCon.OnSearch (go);
			}

			//初始化时必要数据
			private void Init ()
			{
					FriendManager.GetInstance ().onNotifyGetFriendList = OnGetFriendListFinish;
					FriendManager.GetInstance ().onNotifyRefreshLabel = OnRefreshLabel;
					FriendManager.GetInstance ().SendGetFriendRequest ();
					friendListTitleLabel.Refresh ();
					friendNumText.Refresh (
						FriendManager.GetInstance ().GetFriendCount ().ToString (), friendMaxCount.ToString ());
					requestTitleLabel.Refresh ();
					friendTitle.Refresh ();
					friendInfoLabel.Refresh ();
			}

			//接收好友系统数字提示
			private void SetTipObj (int id, bool isTip)
			{
					// notif_ui carries ids for several UI types; only the friend id changes this
					// tip.
					if (id == (int)UIType.Friend) {
							requestTipObj.SetActive (isTip);
					}
			}

			private void OnRequestList (GameObject go)
			{
					FriendRequestTabController conObj = BaseBehavior.GetControllerObj<FriendRequestTabController> (friendRequestTab);
					conObj.Init ();
			}

			private void OnSearchList (GameObject go)
			{
					FriendSearchTabController conObj = BaseBehavior.GetControllerObj<FriendSearchTabController> (friendSearchTab);
					conObj.Init (this);
			}

			private void OnGetFriendList (GameObject go)
			{
					FriendListTabController conObj = BaseBehavior.GetControllerObj<FriendListTabController> (friendListTab);
					conObj.Init ();
					// Clearing the callback stops later list replies from reopening the list tab
					// through OnGetFriendListFinish.
					FriendManager.GetInstance ().onNotifyGetFriendList = null;
			}

			private void OnGetBlackList (GameObject go)
			{
					FriendBlackListTabController conObj = BaseBehavior.GetControllerObj<FriendBlackListTabController> (friendBlackListTab);
					conObj.Init ();
			}

			private void OnCloseBtn (GameObject go)
			{
				// The label callback and the notif_ui listener are removed, and the list tab
				// controller is torn down, before root_.End closes the panel.
				FriendManager.GetInstance ().onNotifyRefreshLabel = null;
				FriendListTabController conObj = BaseBehavior.GetControllerObj<FriendListTabController> (friendListTab);
				conObj.OnDestroy ();
				OnDestroy ();
				root_.End ();
			}

			private void OnGetFriendListFinish ()
			{
					// Shows the tip only while friend requests are pending, redraws the count,
					// then opens the list tab, which also clears this callback.
					requestTipObj.SetActive (FriendManager.GetInstance ().GetRequestFriendList ().Count > 0);
					OnRefreshLabel ();
					OnGetFriendList (null);
			}

			private void OnRefreshLabel ()
			{
					// Shows the current friend count against the limit read at construction, e.g.
					// 12 and 50.
					friendNumText.Refresh (FriendManager.GetInstance ().GetFriendCount ().ToString (), friendMaxCount.ToString ());
					if (requestTipObj != null)
							requestTipObj.SetActive (FriendManager.GetInstance ().GetRequestFriendList ().Count > 0);
			}

			public void OnDestroy ()
			{
					EventNotificationCenter.GetInstance ().RemoveListener<int,bool> ("notif_ui", SetTipObj);
			}
			//好友界面初始化时，可以点击的页签
			public void EnableTab (bool isEnable)
			{
					// Sets enabled on all four toggle components at once.
					foreach (UIToggle toggle in tabs) {
							toggle.enabled = isEnable;
					}  
			}

	}
}
