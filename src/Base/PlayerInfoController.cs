/*
 * Short-lived loader that requests a target player's attack-team info and, on success, opens a
 * friend info panel for that player marked with the current friendship. Its own game object is
 * destroyed on either reply, so it lives only until the server answers. Init starts the request
 * and must be called after construction.
 */
using UnityEngine;

namespace Base
{
    public class PlayerInfoController
    {
        private LSharpBehavior mBehavior;
        private string gpId_;
        private InfoType infoType_;

        public PlayerInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public void Init(string gpId, InfoType infoType)
        {
            gpId_ = gpId;
            infoType_ = infoType;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess, OnGetInfoFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", gpId_);
            command.AddField("teamKey", "attackTeam");
            SocketManager.GetInstance().Send(command);
        }

        private void OnGetInfoSuccess(JsonValue jsonData)
        {
            FriendInfo info = new FriendInfo(jsonData.Get("targetInfo"));
            // Friendship is looked up locally by the target uid from the reply.
            info.isFriend = FriendManager.GetInstance().IsFrienByGpid(info.uid);
            FriendInfoPanelController.Create(info);
            mBehavior.DestroyGameObject(mBehavior.gameObject);
        }

        private void OnGetInfoFail(JsonValue jsonData)
        {
            mBehavior.DestroyGameObject(mBehavior.gameObject);
        }
    }
}
