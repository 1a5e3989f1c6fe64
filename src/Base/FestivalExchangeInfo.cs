/*
 * Holds a festival exchange entry: its id, its limit and a reward built from the whole JSON
 * object.
 */
namespace Base
{
	public class FestivalExchangeInfo
	{
		public int id;
		public int limite;
		public RewardInfo reward;

		public void Init(JsonValue json)
		{
			id = json.Get("id").GetInt();
			limite = json.Get("limite").GetInt();
			reward = new RewardInfo(json);
		}
	}
}
