/*
 * Groups the exploration enums: effect codes for buttons and the kinds of event met while
 * exploring.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;





public class ExploreEnum{

	public enum BtnEffect{		
		OpenBox=1,
		StealBox=2,
		TakeBox=3,
		TakeBox2=4,
		BextStep=1,
		Attack=8,
		Attack2=9,
		Rescue=10,
	}

	public enum EventType{		
		Box=0,//宝箱		
		Monster,//宝箱后面跟怪物
		Boss,//怪物
		Dragon,//怪物		
		precious//宝箱
	}
}
