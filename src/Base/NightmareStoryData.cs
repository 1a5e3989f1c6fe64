/*
 * Plain holder of a nightmare story's type, floor and level range; both levels default to 1.
 */
namespace Base
{
	public class NightmareStoryData 
	{
		public int mType;
		public int mFloor;
		public int mMinLevel;
		public int mMaxLevel;
		public NightmareStoryData(int type, int floor,int minLevel = 1,int maxLevel = 1)
		{
			mType = type;
			mFloor = floor;
			mMinLevel = minLevel;
			mMaxLevel = maxLevel;
		}
	}
}
