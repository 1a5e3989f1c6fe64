/*
 * One row of the explore action config: its id, name key, action code and reward and cost info,
 * all read from the same JSON object.
 */
using UnityEngine;

namespace Base
{ 
	public class ExploreAction
	{
		public ExploreAction(){}
		public ExploreAction(JsonValue json)
		{
			id = json.Get("id").GetInt();
			name = json.Get("name").GetString();
			action = json.Get("action").GetInt();
			Info = new RewardInfo(json);
		}
		public int id
		{
			get;
			set;
		}
		public string name
		{
			get;
			set;
		}
		public int action
		{
			get;
			set;
		}
		
		public RewardInfo Info
		{
			get;
			set;
		}
	}
    
}
