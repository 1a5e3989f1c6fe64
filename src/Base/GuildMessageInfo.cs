/*
 * Read-only holder for one guild history entry, taken from a message JSON object's "content"
 * string and "createdAt" long. The two properties feed the message row, which formats the time for
 * display.
 */
using UnityEngine;

///////////////////工会历史信息
namespace Base
{
    /// <summary>
    /// 公会消息结构体，包含消息内容和创建时间
    /// </summary>
    public class GuildMessageInfo
    {
        //消息内容
        private string mContent;
        //创建时间
        private long mCreateAt;
        /// <summary>
        /// 构造方法，根据JsonValue进行初始化
        /// </summary>
        /// <param name="jsonValue">GuildMessageInfo的json数据</param>
        public GuildMessageInfo(JsonValue jsonValue)
        {
            mContent = jsonValue.Get("content").GetString();
            // createdAt is read as a long and kept as is; it is formatted only where it is
            // displayed.
            mCreateAt = jsonValue.Get("createdAt").GetLong();
        }

        /// <summary>
        /// 消息内容的get方法
        /// </summary>
        public string content
        {
            get
            {
                return mContent;
            }
        }

        /// <summary>
        /// 创建时间的get方法
        /// </summary>
        public long createAt
        {
            get
            {
                return mCreateAt;
            }
        }
    }
}
