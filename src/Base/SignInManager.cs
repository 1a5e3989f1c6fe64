/*
 * Loads the monthly sign-in tables and tracks the player's sign-in state to raise a red-dot
 * notice. The constructor makes the newest instance the static one, first unhooking the previous
 * instance's TASK_INIT listener, and then listens for TASK_INIT itself. Init registers with
 * MonitorManager and loads the two config tables over two frames into month-keyed lookups. When
 * TASK_INIT fires, a sign-in info request is sent; its reply fills infoData_ and raises the SignIn
 * notice if the player has not signed in yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class SignInManager : IBaseManager
    {
        private const string SIGNIN_CONFIG_PATH = "GameConfigSignIn";
        private const string SIGNIN_COUNT_REWARD_CONFIG_PATH = "GameConfigSignInCountReward";

        private static SignInManager instance_ = null;
        private LSharpBehavior behavior_ = null;

        /// <summary>
        /// Keyed by month, then by sign-in count.
        /// </summary>
        private Dictionary<int, Dictionary<int, SignInConfig>> signInData_ = new Dictionary<int, Dictionary<int, SignInConfig>>(); //月 次数
        /// <summary>
        /// Keyed by month, then by reward id.
        /// </summary>
        private Dictionary<int, Dictionary<int, SignInCountRewardConfig>> signInCountRewardData_ = new Dictionary<int, Dictionary<int, SignInCountRewardConfig>>(); //月 ID
        SignInInfo infoData_ = new SignInInfo();

        public SignInManager(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;

            if (instance_ != null)
            {
                // Only the old instance's listener is removed; its tables are left as they are.
                instance_.Destroy();
            }
            instance_ = this;

            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", LoadNetNotif);
        }

        public static SignInManager GetInstance()
        {
            return instance_;
        }

        void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", LoadNetNotif);
        }

        /// <summary>
        /// Each yield return 1 waits a frame, so when this runs as a coroutine each table is loaded
        /// in its own frame.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);

            SignInInit();
            yield return 1;

            SignInCountRewardInit();
            yield return 1;
        }

        /// <summary>
        /// Empties both tables but keeps the TASK_INIT listener and infoData_.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);

            signInData_.Clear();
            signInCountRewardData_.Clear();
        }

        public void SignInInit()
        {
            var rootEntity = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<SignInConfig>>>(SIGNIN_CONFIG_PATH);
            var list = rootEntity.root;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var data = list[i];
                    data.Init();
                    
                    if (!signInData_.ContainsKey(data.GetMonth()))
                    {
                        signInData_.Add(data.GetMonth(), new Dictionary<int, SignInConfig>());
                    }

                    // Rows with the same month and count overwrite earlier ones: with two rows for
                    // month 3 and count 5, the later row is kept.
                    signInData_[data.GetMonth()][data.GetCount()] = data;
                }
            }
        }

        public void SignInCountRewardInit()
        {   
            var rootEntity = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<SignInCountRewardConfig>>>(SIGNIN_COUNT_REWARD_CONFIG_PATH);
            var list = rootEntity.root;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var data = list[i];
                    data.Init();

                    if (!signInCountRewardData_.ContainsKey(data.GetMonth()))
                    {
                        signInCountRewardData_.Add(data.GetMonth(), new Dictionary<int, SignInCountRewardConfig>());
                    }

                    signInCountRewardData_[data.GetMonth()][data.GetID()] = data;
                }
            }
        }

        public SignInCountRewardConfig GetSignInCountRewardConfig(int month, int id)
        {
            // Indexing throws KeyNotFoundException when the month or id has no entry, for example
            // before the tables are loaded.
            return signInCountRewardData_[month][id];
        }

        public int GetSignInCountRewardMonthCount(int month)
        {
            // Number of count-reward entries in the month; throws KeyNotFoundException for a month
            // with no entries.
            return signInCountRewardData_[month].Count;
        }

        public SignInConfig GetSignInConfig(int month, int count)
        {
            return signInData_[month][count];
        }

        //推送红点
        public void Notif()
        {
            if (infoData_ == null)
            {
                return;
            }

            if (infoData_.GetSignStatus() == false)
            {
                // This only turns the notice on; when the player has signed in, nothing is
                // broadcast here to turn it off.
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", NavigationId.SignIn, true);
            }
        }

        void LoadNetNotif()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_SIGNIN_INFO, InitNotif);
            // Sent with BlockType.no_mask; the reply goes to InitNotif, and no failure callback is
            // given.
            cmd.SetBlockType(BlockType.no_mask);
            SocketManager.GetInstance().Send(cmd);
        }

        public void InitNotif(JsonValue json)
        {
            infoData_.Init(json);
            Notif();
        }

        public SignInInfo GetSignInInfo()
        {
            return infoData_;
        }

        public bool IsNotif()
        {
            // Same test as Notif without broadcasting: true while the player has not signed in.
            if (infoData_.GetSignStatus() == false)
            {
                return true;
            }
            return false;
        }
    }
}
