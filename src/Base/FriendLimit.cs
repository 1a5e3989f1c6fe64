/*
 * Friend-add limit built from JSON or from arguments; ApplyIsEnough passes for type 1, and
 * otherwise only when the hero level reaches mAddLevel.
 */
namespace Base
{
    public class FriendLimit
    {
        public int mLimitType;
        public int mAddLevel;

        public FriendLimit(JsonValue json)
        {
            mLimitType = json.Get("limitType").GetInt();
            mAddLevel = json.Get("limitLevel").GetInt();
        }

        public FriendLimit(int limitType, int addLevel)
        {
            mLimitType = limitType;
            mAddLevel = addLevel;
        }

        public bool ApplyIsEnough()
        {
            // For example, type 0 with level 20 fails for a level 19 hero.
            return mLimitType == 1 || HeroManager.GetInstance().GetLevel() >= mAddLevel;
        }
    }
}
