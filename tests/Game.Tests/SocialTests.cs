using Base;
using Xunit;

namespace Game.Tests
{
    [Collection("Social")]
    public class SocialTests
    {
        static JsonValue Json(string text)
        {
            return JsonValue.Parse(text);
        }

        static string Friend(int gpId, string name, int hasRece = 0)
        {
            return "{\"gpId\":\"" + gpId + "\",\"name\":\"" + name + "\",\"icon\":3,\"level\":40,\"battleCombat\":12000,\"fromLastUpdateTime\":30,"
                + "\"vipLevel\":2,\"arenaRank\":15,\"societyName\":\"Blue\",\"heroId\":2,\"hasPp\":1,\"hasRece\":" + hasRece + ",\"hasGive\":0,\"coupleName\":\"Ann\"}";
        }

        // Job 11: a guild applicant list reply becomes applicant infos, and an accepted applicant becomes a member.
        [Fact]
        public void GuildApplicantFromServerJsonBecomesMember()
        {
            JsonValue reply = Json("{\"members\":[{\"gpId\":\"701\",\"name\":\"Rin\",\"icon\":5,\"level\":33,\"vipLevel\":4,\"battleCombat\":9100,\"fromLastUpdateTime\":7200}]}");
            GuildApplicantInfo applicant = new GuildApplicantInfo(reply.Get("members").Get(0));
            Assert.Equal("701", applicant.GetId());
            Assert.Equal(4, applicant.GetVIPLeve());
            Assert.False(applicant.GetMemberOnlineStat());

            GuildMemberInfo member = new GuildMemberInfo(applicant);
            Assert.Equal(GuildDuty.GUILD_DUTY_MEMBER, member.GetDuty());
            Assert.Equal(9100, member.GetFightPower());
            Assert.Equal("Rin", member.GetName());
        }

        // Job 11: guild log entries keep their argument order per type.
        [Fact]
        public void GuildLogArgumentsFollowType()
        {
            GuildLogInfo join = new GuildLogInfo(Json("{\"type\":" + (int)GuildLogType.GUILD_LOG_JOIN_GUILD
                + ",\"createdAt\":100,\"gpId\":\"1\",\"name\":\"Kay\",\"auditorGpId\":\"2\",\"auditorName\":\"Boss\"}"));
            Assert.Equal(new[] { "Kay", "Boss" }, join.Args.ToArray());

            GuildLogInfo handover = new GuildLogInfo(Json("{\"type\":" + (int)GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT
                + ",\"createdAt\":100,\"oldGpId\":\"1\",\"oldName\":\"Old\",\"newGpId\":\"2\",\"newName\":\"New\"}"));
            Assert.Equal("Old", handover.Args[0]);
            Assert.Equal("1", handover.gpId);
        }

        // Harmless mistake: a NONE log entry carries nothing and is read without touching missing keys.
        [Fact]
        public void GuildLogNoneEntryStaysEmpty()
        {
            GuildLogInfo none = new GuildLogInfo(Json("{\"type\":0}"));
            Assert.Equal(GuildLogType.GUILD_LOG_NONE, none.logType);
            Assert.Empty(none.Args);
        }

        // Harmless mistake: a plain member gets no right keys, so no right menu is offered.
        [Fact]
        public void GuildMemberHasNoRights()
        {
            Assert.Empty(new GuildMemberRightConfig(GuildDuty.GUILD_DUTY_MEMBER).rightKeyList);
            Assert.Empty(new GuildMemberRightConfig(GuildDuty.GUILD_DUTY_NONE).rightKeyList);
        }

        // Job 12: the friend list reply fills the manager's friends and requests.
        [Fact]
        public void FriendListFromServerJson()
        {
            FriendManager manager = FriendManager.GetInstance();
            int notified = 0;
            manager.onNotifyGetFriendList = () => notified++;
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
            manager.DeleteFriendByUid(999);
            manager.DeleteBlackListByUid(999);
            Assert.Equal(1, manager.GetFriendCount());
            Assert.False(manager.IsInBlackList(999));
            Assert.True(manager.IsCanAddBlackList());
        }

        // Job 12: a friend round-trips through the chat panel's FriendData form.
        [Fact]
        public void FriendInfoToFriendDataKeepsFields()
        {
            FriendInfo info = new FriendInfo(Json(Friend(31, "Eve")));
            FriendData data = FriendChatDataManager.FriendInfoToFriendData(info);
            Assert.Equal("31", data.gpId);
            Assert.Equal("Eve", data.name);
            Assert.Equal(2, data.sex);
            Assert.Equal("Blue", data.mGuildName);
            Assert.Equal(31, data.ToFriendInfo().uid);
        }

        // Job 12: mail types come from the type ranges; marriage pushes land in the push range.
        [Fact]
        public void MailTypeFromServerJson()
        {
            Assert.Equal(MailInfo.MailType.PersonalMail, new MailInfo(Json("{\"msgId\":\"m1\",\"type\":5,\"fromGpId\":7,\"content\":\"hi\"}")).mailType);
            Assert.Equal(MailInfo.MailType.SystemPushNews, new MailInfo(Json("{\"msgId\":\"m2\",\"type\":" + (int)MailInfo.MailType.SystemPushMarriageCouple + ",\"content\":\"{}\"}")).mailType);
            Assert.Equal(MailInfo.MailType.SystemMail, new MailInfo(Json("{\"msgId\":\"m3\",\"type\":2500,\"content\":\"\"}")).mailType);
            Assert.Equal(Base.MailType.ProposeRequest, (int)MailInfo.MailType.SystemPushMarriageCouple);
        }
    }
}
