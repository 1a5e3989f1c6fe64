/*
 * One row of the explore category config, stored by ExploreDataManager under exploreType, with its
 * name key, level and starting scene id.
 */
using UnityEngine;

namespace Base
{
    public class ExploreClass
    {
		public ExploreClass(){}
		public ExploreClass(JsonValue json)
		{
			exploreType = json.Get("exploreType").GetInt();
			name = json.Get("name").GetString();
			level = json.Get("level").GetInt();
			initSceneId = json.Get("initSceneId").GetInt();
		}
		
		public int exploreType {
			get;
			set;
		}
	
		public string name {
			get;
			set;
		}
	
		public int initSceneId {
			get;
			set;
		}
	
		public int level {
			get;
			set;
		}
    }
    
}
