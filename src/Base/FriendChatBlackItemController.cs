/*
 * Shows one blacklisted friend as a list row whose button asks the server to take that player off
 * the blacklist. Create clones the row prefab under a parent, fills the labels through Init and
 * stores the caller's callback. The button handler sends the request, and the success reply hides
 * the row and then runs the callback.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Base
{
	public class FriendChatBlackItemController {

		LSharpBehavior mBehavior;

		UILabel vipLabel;
		UILabel nameLabel;
		GameObject removeBtn;
		
		SystemDelegate.VoidDelegate removeCallback;

		FriendInfo mInfo;
		
		public FriendChatBlackItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			vipLabel = mBehavior.GetLabel("vipLabel");
			nameLabel = mBehavior.GetLabel("nameLabel");
			removeBtn = mBehavior.GetCtrl("removeBtn");

			UIEventListener.Get(removeBtn).onClick = RemovePlayerFromBlackList;
		}

		public static FriendChatBlackItemController Create(GameObject preItem, GameObject parent, FriendInfo info, SystemDelegate.VoidDelegate removeFunc)
		{
			GameObject gbj = NGUITools.AddChild(parent, preItem);
			gbj.SetActive(true);
			FriendChatBlackItemController ctrl = BaseBehavior.GetControllerObj<FriendChatBlackItemController>(gbj);
			ctrl.Init(info);
			ctrl.SetRemoveDelegate(removeFunc);
			return ctrl;
		}

		public void Init(FriendInfo info)
		{
			mInfo = info;
			// The localized text is used as a string.Format pattern with the VIP level as its
			// first argument.
			vipLabel.text = string.Format(LanguageManager.GetInstance().GetText(
					"vip_level_intro"), mInfo.mVipLevel);
			nameLabel.text = mInfo.nickName;
		}

		public void SetRemoveDelegate(SystemDelegate.VoidDelegate removeFunc)
		{
			removeCallback = removeFunc;
		}

		private void RemovePlayerFromBlackList(GameObject noUse)
		{
			SocketNetCommand command = new SocketNetCommand (
				NetProtocol.ON_REMOVE_BLACKLIST, OnSuccessRemoveBlack);
			command.AddField ("gpId", PlayerInfo.GetInstance().GetGpId());
			// Both ids go to the server as strings: the own id from PlayerInfo and the target's
			// uid through ToString.
			command.AddField ("targetGpId", mInfo.uid.ToString());
			SocketManager.GetInstance ().Send (command);
		}

		private void OnSuccessRemoveBlack(JsonValue jsonData)
		{
			// The row is hidden rather than destroyed, and the callback, if one was set, runs
			// after that.
			SetActive(false);
			if (removeCallback != null)
			{
				removeCallback();
			}
		}

		public void SetActive(bool newState)
		{
			mBehavior.gameObject.SetActive(newState);
		}
	}
}
