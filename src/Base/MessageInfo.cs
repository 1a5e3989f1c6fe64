/*
 * Holds one message board entry. Init fills it from a server JSON object, and the getters read it
 * back. Init copies the recipient and sender fields plus the message id, owner and content, then
 * turns the created_at_ seconds into a DateTime.
 */
using System;

namespace Base
{
	public class MessageInfo
    {
        private string ownerId_;
        private string fromId_;
        private string messageFromName_;
        /// <summary>
        /// Level and icon of the player who left the message, read from from_level_ and from_icon_.
        /// </summary>
        private int leaverLevel_;
        private int leaverIcon_;
        /// <summary>
        /// Creation time in seconds as received. Only the converted leaveTime_ is exposed.
        /// </summary>
        private long createTime_;
        private DateTime leaveTime_;
        private string messageContent_;
        private string messageId_;
        private string toGpId_;
        private string toName_;
        private int toIcon_;
        private int toLevel_;

        public MessageInfo()
        {
        }

        public string GetToGpId()
        {
            return toGpId_;
        }

        public string GetToName()
        {
            return toName_;
        }

        public int GetToIcon()
        {
            return toIcon_;
        }

        public int GetToLevel()
        {
            return toLevel_;
        }

        public string GetOwnerId()
        {
            return ownerId_;
        }

        public string GetMessageId()
        {
            return messageId_;
        }

        public string GetFromId()
        {
            return fromId_;
        }

        public string GetFromName()
        {
            return messageFromName_;
        }

        public string GetContent()
        {
            return messageContent_;
        }

        public int GetLeaverLevel()
        {
            return leaverLevel_;
        }

        public int GetLeaverIcon()
        {
            return leaverIcon_;
        }

        public DateTime GetLeaveTime()
        {
            return leaveTime_;
        }

        public void Init(JsonValue json)
        {
            toGpId_ = json.Get("to_gp_id_").GetString();
            toName_ = json.Get("to_name_").GetString();
            toIcon_ = json.Get("to_icon_").GetInt();
            toLevel_ = json.Get("to_level_").GetInt();

            messageFromName_ = json.Get("from_name_").GetString();
            leaverLevel_ = json.Get("from_level_").GetInt();
            leaverIcon_ = json.Get("from_icon_").GetInt();
            messageId_ = json.Get("id_").GetString();
            ownerId_ = json.Get("owner_gp_id_").GetString();
            fromId_ = json.Get("from_gp_id_").GetString();
            messageContent_ = json.Get("content_").GetString();

            // Logs the message text every time an entry is parsed.
            BJDebug.LogCG("messageContent_:" + messageContent_);

            createTime_ = json.Get("created_at_").GetLong();
            // created_at_ is in seconds and is multiplied by 1000, so ToDataTime gets
            // milliseconds. For example, 1500000000 becomes 1500000000000. The long literal keeps
            // the product in 64-bit arithmetic.
            leaveTime_ = BJUtility.ToDataTime(createTime_ * 1000L);
        }
    }
}
