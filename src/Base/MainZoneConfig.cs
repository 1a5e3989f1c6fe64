/*
 * Holds the profile of the player whose zone is shown, parsed once in the constructor from a
 * server reply. Identity fields come from the nested targetInfo object. Zone stats, mate,
 * signature, praise state, board permission and the message list come from the top level. A few
 * values have setters so callers can update them locally without reparsing.
 */
using System.Collections.Generic;

namespace Base
{
	public class MainZoneConfig
	{
		private string mGpid;
		private int mIconId;
		private int mVipLevel;
		private int mIntimacy;
		private int mPopularityValue;
		private int mPraiseCount;
		private int mFlowerValue;
		private int mBattlePower;
		private int mLevel;
		private int mHonorId;
		private int mMsgPermission;
		private string mName;
		private string mMateName;
		private string mMateGpid;
		private string mGuildName;
		private string mSignture;
		private bool mIsSelf;
		private bool mHasPraise;
		public int mAddMsgCount = 1;//间隔拉取的条数
		private List<MessageInfo> mChatInfos = new List<MessageInfo>();

		public MainZoneConfig(JsonValue json)
		{
			JsonValue episodes = json.Get ("targetInfo");
			SelroVel.LogCG (JsonUtility.ToString (episodes));
			mGpid = episodes.Get ("gpId").GetString ();
			mIconId = episodes.Get ("icon").GetInt ();
			mLevel = episodes.Get ("level").GetInt ();
			mHonorId = episodes.Get ("honorId").GetInt ();
			mVipLevel = episodes.Get ("vipLevel").GetInt ();
			mGuildName = episodes.Get ("societyName").GetString ();
			mBattlePower = episodes.Get ("battleCombat").GetInt (); 
			mName = episodes.Get ("name").GetString ();

			mIntimacy = json.Get ("intimacy").GetInt ();
			mPopularityValue = json.Get ("popularity").GetInt ();
			mFlowerValue = json.Get ("flower").GetInt ();
			mMateGpid = json.Get ("coupleId").GetString ();
			mMateName = json.Get ("coupleName").GetString ();
			mSignture = json.Get ("personalSign").GetString ();
			mPraiseCount = json.Get ("praiseCount").GetInt ();
			mMsgPermission = json.Get ("messageBoardPermission").GetInt ();

			// Marks the zone as the local player's own when its gpId equals the player's gpId.
			mIsSelf = mGpid == PlayerInfo.GetInstance ().GetGpId ();
			// Praise state arrives as an int and is compared against HasPraise.YES.
			mHasPraise = json.Get ("hasPraise").GetInt () == (int)HasPraise.YES;
			JsonValue msgs = json.Get ("messageList");
			// Each element of messageList becomes a MessageInfo, kept in the order received.
			for (int i = 0; i < msgs.GetLength (); i++) {
				MessageInfo info = new MessageInfo ();
				info.Init (msgs.Get (i));
				mChatInfos.Add (info);
			}
		}

		public bool MHasPraise {
			get {
				return this.mHasPraise;
			}
			set {
				mHasPraise = value;
			}
		}

		public int MPopularityValue {
			get {
				return this.mPopularityValue;
			}
			set {
				mPopularityValue = value;
			}
		}

		public int GetIcon()
		{
			return mIconId;
		}

		public string GetGpid()
		{
			return mGpid;
		}

		public string GetName()
		{
			return mName;
		}

		public string GetMateName()
		{
			// Without a mate gpId no name is returned, even if coupleName had text.
			if (string.IsNullOrEmpty (mMateGpid)) {
				return string.Empty;
			} 
			else {
				return mMateName;
			}
		}

		public string GetMateGpid()
		{
			return mMateGpid;
		}

		public string GetGuildName()
		{
			return mGuildName;
		}

		public string GetSignture()
		{
			return mSignture;
		}

		public void SetSignture(string signture)
		{
			mSignture = signture;
		}

		public int Intimacy {
			get {
				return this.mIntimacy;
			}
			set {
				mIntimacy = value;
			}
		}

		public int FlowerValue {
			get {
				return this.mFlowerValue;
			}
			set {
				mFlowerValue = value;
			}
		}

		public int GetBattlePower()
		{
			return mBattlePower;
		}

		public int GetLevel()
		{
			return mLevel;
		}

		public string GetHonorName()
		{
			// Unknown honor ids give an empty string.
			if (HeroManager.GetInstance ().GetAllHonorConfig ().ContainsKey (mHonorId)) {
				return LanguageManager.GetInstance().GetText(HeroManager.GetInstance().GetAllHonorConfig() [mHonorId].GetNameKey());
			} else {
				return string.Empty;
			}

		}

		public bool GetIsSelf()
		{
			return mIsSelf;
		}

		public List<MessageInfo> GetChatInfo()
		{
			// Returns the stored list itself, so changes a caller makes are seen by every other
			// holder.
			return mChatInfos;
		}
	}
}
