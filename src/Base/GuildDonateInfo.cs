/*
 * Pairs a donation config with a count of donations still allowed, and gives access to the config
 * and its donate id.
 */
namespace Base
{
    // 公会捐献信息，包含配表信息，多余的内容也可以放这
    public class GuildDonateInfo
    {
        protected GuildDonateConfig mConfig;
        protected int mCanDonateCount;
        /// <summary>
        /// The count defaults to 0 when no value is given.
        /// </summary>
        public GuildDonateInfo(GuildDonateConfig config, int canDonateCount = 0)
        {
            mConfig = config;
            mCanDonateCount = canDonateCount;
        }

        public int GetCanDonateCount()
        {
            return mCanDonateCount;
        }

        public int GetDonateId()
        {
            return mConfig.GetGuildDonateId();
        }
        public void UpdateCanDonateCount(int count)
        {
            mCanDonateCount = count;
        }

        /// <summary>
        /// Decrements but clamps at zero, so a count of 0 stays 0 instead of becoming -1.
        /// </summary>
        public void SubCanDonateCount()
        {
            mCanDonateCount--;
            mCanDonateCount = mCanDonateCount >= 0 ? mCanDonateCount : 0;
        }

        public GuildDonateConfig GetDonateConfig()
        {
            return mConfig;
        }
    }
}
