using UnityEngine;

namespace Base
{
	/// <summary>
	/// Numeric mail type codes; the same values must be used on the server.
	/// </summary>
	public class MailType
	{
		/// <summary>
		/// 3005	好友申请
		/// </summary>
		public const int Mail_FriendRequest = 3005;
		
		/// <summary>
		/// 3010	公会申请
		/// </summary>
		public const int Guild_GuildRequest = 3010;
		/**honor bottle server alert */
		/// <summary>
		/// 3020	荣耀瓶解锁
		/// </summary>
		public const int HonorItemUnlock = 3020;
		//求婚
		public const int ProposeRequest = 3021;
		//求婚答复
		public const int ProposeFeedback = 3022;
		//离婚
		public const int Divorce = 3023;
		//红包
		public const int RedPacket = 3024;
	}
}
