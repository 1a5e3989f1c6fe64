/*
 * Feeds the social managers with server-shaped JSON and checks what they expose: guild log
 * arguments, friend lists and removals, mail types, guild info and mailbox unread counts. Friend
 * and Member each build one entry with fixed fields. The config tables and the guild and mail
 * replies are written with single quotes, which are swapped for double quotes before writing or
 * parsing. The guild and mail tests first create the startup managers and write the config tables
 * their managers read. Several tests work on the shared FriendManager singleton.
 */
using System.IO;
using Base;
using JsonCSTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the shared FriendManager and
    /// config files are not touched concurrently.
    /// </summary>
    [Collection("Social")]
    public class SocialTests
    {
        static JsonValue Json(string text)
        {
            return JsonValue.Parse(text);
        }

        /// <summary>
        /// hasRece defaults to 0. The Ada check shows a value of 1 surfacing as FriendInfo.getV.
        /// </summary>
        static string Friend(int gpId, string name, int hasRece = 0)
        {
            return "{\"gpId\":\"" + gpId + "\",\"name\":\"" + name + "\",\"icon\":3,\"level\":40,\"battleCombat\":12000,\"fromLastUpdateTime\":30,"
                + "\"vipLevel\":2,\"arenaRank\":15,\"societyName\":\"Blue\",\"heroId\":2,\"hasPp\":1,\"hasRece\":" + hasRece + ",\"hasGive\":0,\"coupleName\":\"Ann\"}";
        }

        // Guild log entries keep their argument order per type.
        [Fact]
        public void GuildLogArgumentsFollowType()
        {
            // For a join entry, Args are the joiner's name then the auditor's: Kay, Boss.
            GuildLogInfo join = new GuildLogInfo(Json("{\"type\":" + (int)GuildLogType.GUILD_LOG_JOIN_GUILD
                + ",\"createdAt\":100,\"gpId\":\"1\",\"name\":\"Kay\",\"auditorGpId\":\"2\",\"auditorName\":\"Boss\"}"));
            Assert.Equal(new[] { "Kay", "Boss" }, join.Args.ToArray());

            // For a president handover, Args start with oldName, and gpId takes oldGpId, "1".
            GuildLogInfo handover = new GuildLogInfo(Json("{\"type\":" + (int)GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT
                + ",\"createdAt\":100,\"oldGpId\":\"1\",\"oldName\":\"Old\",\"newGpId\":\"2\",\"newName\":\"New\"}"));
            Assert.Equal("Old", handover.Args[0]);
            Assert.Equal("1", handover.gpId);

            // A NONE entry carries nothing and is read without touching missing keys.
            GuildLogInfo none = new GuildLogInfo(Json("{\"type\":0}"));
            Assert.Equal(GuildLogType.GUILD_LOG_NONE, none.logType);
            Assert.Empty(none.Args);
        }

        // The friend list reply fills the manager's friends and requests.
        [Fact]
        public void FriendListFromServerJson()
        {
            FriendManager manager = FriendManager.GetInstance();
            int notified = 0;
            // The callback is cleared right after the load, so that no leftover delegate on the
            // singleton fires in later tests.
            manager.onNotifyGetFriendList = () => notified++;
            // Two friends: Ada (11, hasRece 1) and Bo (12). One pending request: Cy (13).
            manager.LoadFriendList(Json("{\"friends\":[" + Friend(11, "Ada", 1) + "," + Friend(12, "Bo") + "],\"requestFriends\":[" + Friend(13, "Cy") + "]}"));
            manager.onNotifyGetFriendList = null;

            Assert.Equal(1, notified);
            Assert.Equal(2, manager.GetFriendCount());
            Assert.True(manager.IsFrienByGpid(11));
            Assert.False(manager.IsFrienByGpid(13));
            Assert.True(FriendManager.hasNewRequest);
            FriendInfo ada = manager.GetFriendByUid(11);
            Assert.Equal("Ada", ada.nickName);
            Assert.Equal(1, ada.getV);
            Assert.Equal("Ann", ada.GetCoulpeName());

            // Adding Cy as a friend moves it out of the request list, which leaves hasNewRequest
            // false.
            manager.AddFriends(Json("[" + Friend(13, "Cy") + "]"));
            Assert.True(manager.IsFrienByGpid(13));
            Assert.Empty(manager.GetRequestFriendList());
            Assert.False(FriendManager.hasNewRequest);
        }

        // Harmless mistake: removing a friend or a blacklist entry that is not there changes nothing.
        [Fact]
        public void FriendRemovingUnknownIdsIsHarmless()
        {
            FriendManager manager = FriendManager.GetInstance();
            manager.LoadFriendList(Json("{\"friends\":[" + Friend(21, "Di") + "],\"requestFriends\":[]}"));
            // 999 is not among the loaded ids, so both removals target missing entries.
            manager.DeleteFriendByUid(999);
            manager.DeleteBlackListByUid(999);
            Assert.Equal(1, manager.GetFriendCount());
            Assert.False(manager.IsInBlackList(999));
            Assert.True(manager.IsCanAddBlackList());
        }

        // Mail types come from the type ranges; marriage pushes land in the push range.
        [Fact]
        public void MailTypeFromServerJson()
        {
            // Type 5 gives PersonalMail, 2500 gives SystemMail, and the marriage-couple push type
            // gives SystemPushNews.
            Assert.Equal(MailInfo.MailType.PersonalMail, new MailInfo(Json("{\"msgId\":\"m1\",\"type\":5,\"fromGpId\":7,\"content\":\"hi\"}")).mailType);
            Assert.Equal(MailInfo.MailType.SystemPushNews, new MailInfo(Json("{\"msgId\":\"m2\",\"type\":" + (int)MailInfo.MailType.SystemPushMarriageCouple + ",\"content\":\"{}\"}")).mailType);
            Assert.Equal(MailInfo.MailType.SystemMail, new MailInfo(Json("{\"msgId\":\"m3\",\"type\":2500,\"content\":\"\"}")).mailType);
            // That push type has the same number as Base.MailType.ProposeRequest.
            Assert.Equal(Base.MailType.ProposeRequest, (int)MailInfo.MailType.SystemPushMarriageCouple);
        }

        static void WriteConfig(string name, string text)
        {
            TestSupport.WriteConfig(name, text.Replace('\'', '"'));
        }

        /// <summary>
        /// The duty goes in "type", online time in "lastTime" and power in "battleCombat". The name
        /// is "m" followed by gpId.
        /// </summary>
        static string Member(string gpId, int duty, int online, int power)
        {
            return "{'gpId':'" + gpId + "','type':" + duty + ",'name':'m" + gpId + "','level':30,'lastTime':" + online + ",'battleCombat':" + power + ",'devote':5}";
        }

        // The guild reply fills the manager: guild, member list with the player first, the player's duty.
        [Fact]
        public void GuildInfoFromServerJsonFillsManager()
        {
            NetTestSupport.StartServer();
            NetTestSupport.CreateManagers();
            // Level 2 needs 100 exp, allows 25 members and opens modules [1,3,4]. Exp 150
            // therefore maps to level 2, and the level-2 guild allows 25 members.
            WriteConfig("GameConfigSocietyLevel", "{'root':[{'level':1,'exp':0,'maxMemberNum':20,'openModule':'[1,3]'},{'level':2,'exp':100,'maxMemberNum':25,'openModule':'[1,3,4]'}]}");
            WriteConfig("GameConfigSocietyDevoteTreasure", "{'root':[{'id':1,'score':50},{'id':2,'score':120}]}");
            // If no PlayerInfo exists yet, one is created on a new GameObject. Its gpId 100 is the
            // member given GUILD_DUTY_MEMBER.
            PlayerInfo player = PlayerInfo.GetInstance() ?? new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
            player.SetGpId("100");
            GuildManager manager = new GuildManager(null);
            // Reads the level table written above before the reply is applied.
            manager.GetGuildLevelConfig();
            string reply = "{'newSocietyMsgCount':0,'societyDetailInfo':{'id':'g7','name':'Blue','level':2,'lordGpId':'101','treasureScore':60,'members':["
                + Member("101", (int)GuildDuty.GUILD_DUTY_PRESIDENT, 0, 900) + "," + Member("100", (int)GuildDuty.GUILD_DUTY_MEMBER, 0, 500) + "," + Member("102", (int)GuildDuty.GUILD_DUTY_MEMBER, 3600, 700) + "]}}";
            manager.OnGetGuildInfoSuccess(Json(reply.Replace('\'', '"')));

            Assert.True(manager.HasLoadGuild());
            Assert.Equal("g7", manager.GetGuildId());
            Assert.Equal(GuildDuty.GUILD_DUTY_MEMBER, manager.GetPlayerGuildDuty());
            Assert.Equal(3, manager.GetGuildMemberCount());
            Assert.Equal(25, manager.GetGuildMaxMemberCount());
            Assert.True(manager.HasOpenSubModule(GuildSubModule.GuildPoint));
            // Applying the reply also stores the guild's name in the session.
            Assert.Equal("Blue", SessionManager.GetInstance().GuildName);
            Assert.Equal(2, manager.GetLevelByExp(150));
        }

        // The mailbox reply is sorted into system and personal mail and counted as unread.
        [Fact]
        public void MailFromServerJsonCountsUnread()
        {
            NetTestSupport.CreateManagers();
            // The mail limits are written and GlobalConfig is re-read before the MailManager is
            // built.
            WriteConfig("GameConfigGameValue", "{'root':[{'key':'systemMsgMaxCount','value':'50'},{'key':'playerMsgMaxCount','value':'30'}]}");
            TestSupport.Run(GlobalConfig.GetInstance().Init());
            MailManager manager = new MailManager(null);
            // End times are relative to the game's clock: now + 3600 is still valid, and now - 1
            // has expired.
            long now = GameManager.GetInstance().GetCurrentTime();
            long end = now + 3600;
            // The msgs are s1 (system), p1 (personal, read), p2 (personal, unread) and old
            // (personal, expired). msgList repeats s1. Expected: one system mail, two personal
            // (old dropped), one unread of each, two unread in all.
            string reply = "{'msgs':[{'msgId':'s1','type':2500,'content':'','vaildEndTime':" + end + "},"
                + "{'msgId':'p1','type':5,'fromGpId':7,'content':'hi','isRead':1,'vaildEndTime':" + end + "},"
                + "{'msgId':'p2','type':5,'fromGpId':8,'content':'yo','vaildEndTime':" + end + "},"
                + "{'msgId':'old','type':5,'fromGpId':9,'content':'late','vaildEndTime':" + (now - 1) + "}],"
                + "'msgList':[{'msgId':'s1','type':2500,'content':'','vaildEndTime':" + end + "}]}";
            manager.LoadMailData(Json(reply.Replace('\'', '"')));
            // The unread counts are recomputed after the load, before they are read.
            manager.UpdateNoReadMailCount();

            Assert.Single(manager.GetSystemMailData());
            Assert.Equal(2, manager.GetPersonalMailData().Count);
            Assert.Equal(1, manager.GetNoReadSystemMailCount());
            Assert.Equal(1, manager.GetNoReadPersonMailCount());
            Assert.Equal(2, manager.GetNoReadMailCount());
        }
    }
}
