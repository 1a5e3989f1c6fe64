/*
 * Controls one row of the message board list. Construction looks up the row's labels, level text,
 * icon holder and hidden detail panel by name and hooks the background click. Init then fills the
 * row from a MessageInfo and renames it with its index. Clicking the row clones the detail panel
 * under it and hands the clone the message id, the sender id and this controller, whose
 * DestroyItem removes the row's object.
 */
using UnityEngine;

namespace Base
{
	public class MessageItemController
	{
		private LSharpBehavior behavior_;
		//item 背景
		public GameObject itemBackGroundBtn_;
		//item 留言名字
		public UILabel fromNameLabel_;
		//item 留言内容
		public UILabel contentLabel_;
		//item  时间
		public UILabel dateTime_;
		//item删除或者拜访脚本
		public GameObject deleteAndVisit_;
		//头像
		public GameObject iconParent_;
		public BJLanguageTextPair levelText_;

		private string id_;
		private string fromGpId_;

		public MessageItemController ()
		{
			
		}

		public MessageItemController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitItemInfo ();
		}
        //刷新文本信息
		public void Init (MessageInfo info, int num)
		{
			InitTextInfo (info);
			// The index suffix gives each row a distinct object name. For example, num 3 gives
			// message_board_item3.
			behavior_.gameObject.name = "message_board_item" + num;

		}
			
		public void Start ()
		{
			
		}

		private void InitTextInfo (MessageInfo info_)
		{
            // Messages the local player left show a localized label instead of the sender name.
            // The level text is not refreshed for them, so it keeps its previous content.
            if(PlayerInfo.GetInstance().GetGpId() != info_.GetFromId()){
                levelText_.Refresh (info_.GetLeaverLevel ().ToString ());
                fromNameLabel_.text = info_.GetFromName ();
            } else {
                fromNameLabel_.text = LanguageManager.GetInstance ().GetText ("message_from_myself");
            }
			var iconCtrl = iconParent_.GetComponent<KnapsackIconView> ();
			iconCtrl.Refresh (info_.GetLeaverIcon (), false);

			// Only the year, month and day are shown. The time of day is dropped.
			dateTime_.text = info_.GetLeaveTime ().ToString ("yyyy-MM-dd");
			contentLabel_.text = info_.GetContent ();

			id_ = info_.GetMessageId ();
			fromGpId_ = info_.GetFromId ();
		}

		private void InitItemInfo ()
		{
			this.deleteAndVisit_ = behavior_.GetCtrl ("message_detail_panel");
			this.itemBackGroundBtn_ = behavior_.GetCtrl ("messageItem_backGround_btn");
			this.fromNameLabel_ = behavior_.GetLabel ("messageItem_fromName_label");
			this.contentLabel_ = behavior_.GetLabel ("messageItem_content_label");
			this.dateTime_ = behavior_.GetLabel ("messageItem_dateTime_label");

			this.levelText_ = behavior_.GetTextPair ("message_player_level");

			this.iconParent_ = behavior_.GetCtrl ("message_item_icon_parent");

			UIEventListener.Get (itemBackGroundBtn_).onClick = OnClickItem;
		}

        //打开删除与拜访页面
		private void OnClickItem (GameObject go)
		{
			// Each click makes a new copy, and the template panel is left untouched.
			GameObject tempGameObj = GameObject.Instantiate (deleteAndVisit_);
			tempGameObj.transform.parent = behavior_.gameObject.transform;
			// Scale is reset after reparenting so the copy shows at its native size under the row.
			tempGameObj.transform.localScale = Vector3.one;
			tempGameObj.SetActive (true);

			var tempObj = BaseBehavior.GetControllerObj<DeleteAndVisitController> (tempGameObj);

			tempObj.Init (id_, fromGpId_, this);
		}
			
        //销毁留言表中的留言内容
		public void DestroyItem ()
		{
			GameObject.Destroy (behavior_.gameObject);
		}
	}
}
