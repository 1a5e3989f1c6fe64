/*
 * Parses one guild log entry from JSON, keyed by its numeric type, into the acting player, an
 * optional second party or value, and an ordered Args list. The constructor chooses which JSON
 * keys to read for each type. ToJson writes join, kick, devote and president-change entries back
 * under those same keys. GetLanguageKeyFromType picks the text key from GuildLanguageString.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Base
{ 
    public class GuildLogInfo
    {
        GuildLogType logType_; 
        string gpId_;
        string name_;
        /// <summary>
        /// Second party of the entry: the approver for joins, the operator for kicks and the new
        /// president for president changes; left unset for other types.
        /// </summary>
        string auditorGpId_;
        string auditorName_;
        string applyLimitType_;
        int applyLimitPower_;
        int mDevoteNum;
        int logCreateTime_;

        /// <summary>
        /// Display flag changed only through SetIsShowDate; neither the constructor nor ToJson
        /// touches it.
        /// </summary>
        bool mIsShowDate;

        /// <summary>
        /// For any type other than GUILD_LOG_NONE, index 0 holds the player name; what follows
        /// depends on the type, as filled in by the constructor.
        /// </summary>
        List<string> mArgs;

        public GuildLogInfo(JsonValue json)
        {
            mArgs = new List<string>();
            logType_ = (GuildLogType)json.Get("type").GetInt();
            // A NONE entry stops here with empty Args and every other field at its default.
            if (logType_ == GuildLogType.GUILD_LOG_NONE)
                return;
            logCreateTime_ = json.Get("createdAt").GetInt();

            // For president changes, gpId_ and name_ hold the outgoing president, read from
            // oldGpId and oldName.
            if (logType_ != GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT)
            {
                gpId_ = json.Get("gpId").GetString();
                name_ = json.Get("name").GetString();
            }
            else
            {
                gpId_ = json.Get("oldGpId").GetString();
                name_ = json.Get("oldName").GetString();
            }

            mArgs.Insert(0, name_);        //代表【玩家姓名】

            if (logType_ == GuildLogType.GUILD_LOG_JOIN_GUILD)       //入会审批者
            {
                auditorGpId_ = json.Get("auditorGpId").GetString();
                auditorName_ = json.Get("auditorName").GetString();

                mArgs.Insert(1, auditorName_.ToString());
            }
            else if (logType_ == GuildLogType.GUILD_LOG_KICKEDOUT_MEMBER)  //操作者
            {
                auditorGpId_ = json.Get("oGpId").GetString();
                auditorName_ = json.Get("oName").GetString();

                mArgs.Insert(1, auditorName_.ToString());
            }
            if (logType_ == GuildLogType.GUILD_LOG_DEVOTE)
            {
                mDevoteNum = json.Get("devote").GetInt();
                // Devote entries put the amount as text at index 1; for example, devote 30 gives
                // Args [name, "30"].
                mArgs.Insert(1, mDevoteNum.ToString());
            }
            if (logType_ == GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT)
            {
                auditorGpId_ = json.Get("newGpId").GetString();
                auditorName_ = json.Get("newName").GetString();
                mArgs.Insert(1, auditorName_);
            }

            // Apply-limit entries read gpId and name again and build the limit text from a
            // language key. For example, applyLimitType 2 looks up "guild_apply_limit_type_2",
            // giving Args [name, that text, combat as text].
            if (logType_ == GuildLogType.GUILD_LOG_APPLY_LIMIT)   //入会限制有变化
            {
                gpId_ = json.Get("gpId").GetString();
                name_ = json.Get("name").GetString();
                int i = json.Get("applyLimitType").GetInt();
                string languageKey = "guild_apply_limit_type_" + i;

                applyLimitType_ = LanguageManager.GetInstance().GetText(languageKey);
                applyLimitPower_ = json.Get("combat").GetInt();

                mArgs.Insert(1, applyLimitType_);
                mArgs.Insert(2, applyLimitPower_.ToString());

            }

        }

        public JsonValue ToJson()
        {
            JsonValue json = new JsonValue();
            json.Add("type", (int)logType_);
            json.Add("gpId", gpId_);
            json.Add("name", name_);
            json.Add("createdAt", logCreateTime_);

            // President changes write the outgoing president under both gpId/name and
            // oldGpId/oldName and the incoming one under newGpId/newName, matching the keys the
            // constructor reads.
            if (logType_ == GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT)
            {
                json.Add("newGpId", auditorGpId_);
                json.Add("newName", auditorName_);
                json.Add("oldGpId", gpId_);
                json.Add("oldName", name_);
            }
            else if (logType_ == GuildLogType.GUILD_LOG_JOIN_GUILD)       //入会审批者
            {
                // Join and kick entries store the same second party under different keys,
                // auditorGpId/auditorName here and oGpId/oName for kicks, as the constructor reads
                // them.
                json.Add("auditorGpId", auditorGpid);
                json.Add("auditorName", auditorName);
            }
            else if (logType_ == GuildLogType.GUILD_LOG_KICKEDOUT_MEMBER)  //操作者
            {
                json.Add("oGpId", auditorGpid);
                json.Add("oName", auditorName);
            }
            else if (logType_ == GuildLogType.GUILD_LOG_DEVOTE)
            {
                json.Add("devote", mDevoteNum);
            }

            return json;
        }

        public string GetLanguageKeyFromType()
        {
            // Each listed type maps to one GuildLanguageString key; NONE and any type not listed
            // fall through to null_key.
            if (logType_ == GuildLogType.GUILD_LOG_ASSIGNMENT_PRESIDENT)
            {
                return GuildLanguageString.GetInstance().log_president_change;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_DEMOTE_VICEPRESIDENT)
            {
                return GuildLanguageString.GetInstance().log_member_change;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_JOIN_GUILD)
            {
                return GuildLanguageString.GetInstance().log_new_member;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_KICKEDOUT_MEMBER)
            {
                return GuildLanguageString.GetInstance().log_kickedout;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_PROMOTION_VICEPRESIDENT)
            {
                return GuildLanguageString.GetInstance().log_vicepresident_change;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_QUIT_GUILD)
            {
                return GuildLanguageString.GetInstance().log_quit;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_DEVOTE)
            {
                return GuildLanguageString.GetInstance().log_devote;
            }
            else if (logType_ == GuildLogType.GUILD_LOG_APPLY_LIMIT)
            {
                return GuildLanguageString.GetInstance().log_apply_limit_change;
            }

            return GuildLanguageString.GetInstance().null_key;
        }

        public List<string> Args
        {
            get
            {
                return mArgs;
            }
        }

        public GuildLogType  logType
        {
            get
            {
                return logType_;
            }
        }


        public string gpId
        {
            get
            {
                return gpId_;
            }
        }

        public string name
        {
            get
            {
                return name_;
            }
        }

        public bool isShowDate
        {
            get
            {
                return mIsShowDate;
            }
        }

        public void SetIsShowDate(bool isShow)
        {
            mIsShowDate = isShow;
        }

        public int createAt
        {
            get
            {
                return logCreateTime_;
            }
        }

        public string auditorGpid
        {
            get
            {
                return auditorGpId_;
            }
        }



        public string auditorName
        {
            get
            {
                return auditorName_;
            }
        }

        public int devoteNum
        {
            get
            {
                return mDevoteNum;
            }
        }
    }

}
