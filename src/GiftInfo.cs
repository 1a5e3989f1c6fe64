/*
 * Holds one gift entry read from a JSON object: title, description, begin and end Unix times, id
 * and reward. Init must run before the getters, because the parameterless constructor leaves every
 * field unset.
 */
using UnityEngine;

public class GiftInfo{
	
	private string title_;//标题
	private string desc_;//描述
	private long endtime_;//结束时间
	private long begintime_;
	private string id_;//礼包ID
	private RewardInfo reward_;
	public GiftInfo(){}
	
	public void Init(JsonValue jsonData){
		title_ = jsonData.Get("title").GetString();
		desc_ = jsonData.Get("desc").GetString();
		begintime_ = jsonData.Get("begin").GetLong();
		endtime_ = jsonData.Get("end").GetLong();
		id_ = jsonData.Get("giftId").GetString();
		// The whole gift object, not a nested field, is passed to RewardInfo.
		reward_ = new RewardInfo(jsonData);
	}

	public long GetBeginTime(){
		return begintime_;
	}

	public long GetEndTime(){
		return endtime_;
	}

	public string GetTitle(){
		return title_; 
	}

	public string GetDesc(){
		return desc_;
	}

	public string GetID(){
		return id_;
	}

	public RewardInfo GetReward(){
		return reward_;
	}

	public int GetRemainDay(){
		// Converts begin and end to dates and takes the whole days between them.
		return (GlobalConfig.GetInstance().ConvertUnixTimeToDateTime(endtime_) - GlobalConfig.GetInstance().ConvertUnixTimeToDateTime(begintime_)).Days;
	}
}
