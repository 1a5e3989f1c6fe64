/*
 * Process-wide holder for message board state. The last instance constructed replaces the previous
 * one returned by GetInstance. It caches the fetched messages, the permission type and a visit
 * flag, and callers can drop a cached message by id.
 */
using System.Collections.Generic;

namespace Base
{
	public class MessageManager
	{

        public const string REFRESH_ITEM_EVENT = "message_need_refresh_event";

        private int permissionType;

		private bool isVisit;

		public MessageManager (LSharpBehavior behavior)
		{
			if (instance_ != null) {
				instance_.Destroy ();
			}

			instance_ = this;
		}

		public static MessageManager GetInstance ()
		{
			return instance_;
		}


		private void Destroy ()
		{
            
		}

		public void Init ()
		{
		}
        
        //清楚缓存消息
        public void Clear()
        {
            messageInfo_.Clear();
        }

		private List<MessageInfo > messageInfo_ = new List<MessageInfo> ();

        //首页拉去的数据
        public List<MessageInfo> GetData()
        {
            // Returns the live list, so changes by callers affect the cache directly.
            return messageInfo_;
        }

        //得到权限类型
		public int GetPermissionType ()
		{
			return permissionType;
		}

        //设置权限类型
		public void SetPermissionType (int permission)
		{
			permissionType = permission;
		}

        //设置访问类型，是否被访问
		public void SetIsVisit (bool var)
		{
			isVisit = var;
		}

		public bool GetIsVisit ()
		{
			return isVisit;
		}

        //根据留言的 id 来删除本地缓存的留言内容
		public void DeleteByMessageId (string messageId)
		{
			foreach (var info in messageInfo_) {
				if (messageId == info.GetMessageId ()) {
					// Removing inside the foreach works only because the loop breaks right after.
					// Only the first entry with a matching id is removed, and an unknown id
					// changes nothing.
					messageInfo_.Remove (info);
					break;
				}
			}
		}

		private static MessageManager instance_ = null;
	}
}
