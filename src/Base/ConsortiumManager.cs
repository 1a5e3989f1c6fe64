/*
 * Holds consortium state for other controllers: the merchant configuration grouped by level, the
 * last parsed ConsortiumInfo and the last log reply. The newest constructed instance becomes the
 * static instance that GetInstance returns. Init must run before GetMerchantConfig, and a level-0
 * call also needs Info to be set. Log requests go out through SendLoadLogInfo, and each reply is
 * stored and then forwarded to whatever handler is in onNotifyGetLogInfo.
 */
using System.Collections.Generic;

namespace Base
{
	public class ConsortiumManager
    {
        /// <summary>
        /// Single handler slot; assigning it replaces any previous listener.
        /// </summary>
        public SystemDelegate.NetDelegate onNotifyGetLogInfo;

        private const string BUSINESSMAN_CONFIG_PATH = "GameConfigBusinessman";

        private ConsortiumInfo mConsortiumInfo;
        private Dictionary<int, List<MerchantConfig>> mMerchantData = new Dictionary<int, List<MerchantConfig>>();
        private JsonValue mLogJson;

		private static ConsortiumManager mInstance;
        private LSharpBehavior mBehavior;

		public ConsortiumManager (LSharpBehavior behavior)
		{
            this.mBehavior = behavior;
			// A newer instance takes over as the singleton.
			if(mInstance != null){
				mInstance.Destroy();
			}
			mInstance = this;
		}

		private void Destroy() {}

		public static ConsortiumManager GetInstance(){
			return mInstance;
		}

		public void Init ()
		{
			InitMerchantInfo ();
		}

		public void Clear () 
		{
			mMerchantData.Clear ();
		}

		private void InitMerchantInfo () 
		{
			JsonValue json = BJUtility.LoadJsonConfig(BUSINESSMAN_CONFIG_PATH).Get("root");
			// Groups configs by Level and keeps file order within each level, so several entries
			// per level can cover different hero-level ranges.
			for (int i = 0; i < json.GetLength (); i ++) {
				MerchantConfig m = new MerchantConfig (json.Get (i));
				if (!mMerchantData.ContainsKey (m.Level)) {
					mMerchantData [m.Level] = new List<MerchantConfig> ();
				}
				mMerchantData [m.Level].Add (m);
			}
		}

        public MerchantConfig GetMerchantConfig(int level = 0)
		{
            int tHeroLevel = HeroManager.GetInstance().GetLevel();
            // Level 0 means the current merchant level from Info, which is the convoying level
            // while an escort runs.
            level = level == 0 ? mConsortiumInfo.GetBusinessmanLevel() : level;

            // Indexing throws if no config has this level. Ranges are inclusive: with min 10 and
            // max 20, hero levels 10 through 20 match. The first matching entry is returned, and
            // null when none matches.
            foreach (var item in mMerchantData[level])
            {
                if (item.MinHeroLevel <= tHeroLevel && item.MaxHeroLevel >= tHeroLevel)
                {
                    return item;
                }
            }

            return null;
		}

        private void OnLoadInfo(JsonValue json)
        {
            JsonValue info = json.Get("consortiumDetailInfo");

            // Each load replaces the cached info with a fresh parse of "consortiumDetailInfo".
            mConsortiumInfo = new ConsortiumInfo();
            mConsortiumInfo.Init(info);
        }

        public void SendLoadLogInfo(bool isCurrConvoy = false)
        {
            SocketNetCommand socket = new SocketNetCommand(NetProtocol.LOOK_LOG_RECORD, GetLogInfoSucceed);
            // The flag is only sent when true; otherwise the field is left out of the request.
            if (isCurrConvoy)
            {
                socket.AddField("isCurrConvoy", 1);
            }
            SocketManager.GetInstance().Send(socket);
        }

        public void GetLogInfoSucceed(JsonValue json)
        {
            mLogJson = json;

            if (onNotifyGetLogInfo != null)
            {
                onNotifyGetLogInfo(json);
            }
        }

        public ConsortiumInfo Info
        {
            get { return mConsortiumInfo; }
        }
	}
}
