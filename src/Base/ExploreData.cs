/*
 * One explore scene config row: its id, category, title key, art names, linked scene, scene type
 * and the cmdlst ids, read from one JSON object. GetTitle returns the title after lookup through
 * LanguageManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{ 
	public class ExploreData
	{
		public ExploreData(){}
		public ExploreData(JsonValue json)
		{
			sceneId = json.Get("sceneId").GetInt();
			exploreType = json.Get("exploreType").GetInt();
			title = json.Get("title").GetString();
			background = json.Get("background").GetString();
			texture = json.Get("texture").GetString();
			model = json.Get("model").GetString();
			
			
			connectId = json.Get("connectId").GetInt();
			sceneType = json.Get("sceneType").GetInt();
			cmdlst = new List<int>();
			// cmdlst is stored as JSON text inside the row, so it is parsed a second time before
			// its elements are read as ints.
			JsonValue json1 = JsonUtility.ToObject(json.Get("cmdlst").GetString());
			for (int i = 0; i < json1.GetLength();i ++)
			{
				cmdlst.Add(json1.Get(i).GetInt());
			}
		}
	
		public int sceneId {
			get;
			set;
		}
	
		public int exploreType {
			get;
			set;
		}
	
		public int connectId {
			get;
			set;
		}
		public string GetTitle()
		{
			return LanguageManager.GetInstance().GetText(title);
		}
		public string title {
			get;
			set;
		}
	
		public string background {
			get;
			set;
		}
	
		public string texture {
			get;
			set;
		}
	
		public string model {
			get;
			set;
		}
		public int sceneType {
			get;
			set;
		}
		
		public List<int> cmdlst {
			get;
			set;
		}
	}
    
}
