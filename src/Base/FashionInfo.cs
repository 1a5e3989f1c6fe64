/*
 * Holds one fashion's id and level as the server reports them, read either from a JSON entry's
 * fashionId and level fields or passed in directly.
 */
namespace Base
{
	/// <summary>
	/// 时装的服务端信息
	/// </summary>
	public class FashionInfo
	{
		private int mId;
		private int mLv;

		public FashionInfo(JsonValue json)
		{
			mId = json.Get("fashionId").GetInt();
			mLv = json.Get("level").GetInt();
		}

		public FashionInfo(int id, int lv)
		{
			mId = id;
			mLv = lv;
		}

		public int GetId()
		{
			return mId;
		}

		public int GetLv()
		{
			return mLv;
		}
	}
}
