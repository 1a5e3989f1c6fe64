/*
 * Singleton that keeps the session's list of bag gifts. Awake registers the instance. Init adds it
 * to the monitor and listens for "fetch_player_info"; each such event starts a coroutine that
 * waits briefly and then calls PullGift. SetGifts replaces the list from a JSON array and
 * broadcasts "refresh_gift_Event" with whether any gift is present, and Clear undoes Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 礼包管理器
/// </summary>
public class GiftManager : MonoBehaviour, IBaseManager {

	private static GiftManager instance_;
	
	//本类使用到的内部队列
	private List<GiftInfo> bagGifts_ = new List<GiftInfo>();
	/// <summary>
	/// Delay in seconds before DelayPull calls PullGift.
	/// </summary>
	public const  float delayPull = 0.001f;

	public GiftManager(){}

	public static GiftManager GetInstance(){
		return instance_;
	}

	//大厅GUI启动时 同时启动本类
	public void Awake(){
		instance_ = this;
	}
	
	public IEnumerator Init(){
		MonitorManager.GetInstance().Add(this);
		Reset();
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
		yield return 0;
	}

	//用于重新登录 清除缓存
	private void Reset(){
		bagGifts_.Clear();
	}

	public void Clear(){
		MonitorManager.GetInstance().Remove(this);
		Reset();
		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
	}

	public void SetGifts(JsonValue jsonData){
		// Reset only empties the cached gifts, so player info events are still received after a
		// gift update.
		Reset();
		// A null array leaves the list empty and skips the broadcast.
		if(jsonData.IsNull()) return;
		for(int i = 0; i < jsonData.GetLength(); i++){
			GiftInfo gift = new GiftInfo();
			gift.Init(jsonData.Get(i));
			Add(gift);
		}
		EventNotificationCenter.GetInstance().Broadcast<bool>("refresh_gift_Event",HasBagGift());
	}

	public IEnumerator DelayPull(){
		yield return new WaitForSeconds(delayPull);
		PullGift();
	}

	public void OnLoadNetInfo(JsonValue json){
		StartCoroutine(DelayPull());
	}

	//////////////////////////////////////////////////////////////////////////

	//添加一个礼包
	public void Add(GiftInfo gift){
		bagGifts_.Add(gift);
	}
	//移除一个礼包
	public void Remove(GiftInfo gift){
		Debug.Log("isRemove");
		bagGifts_.Remove(gift);
		// Listeners hear about a removal only when the last gift goes, and then receive false.
		if(!HasBagGift())
			EventNotificationCenter.GetInstance().Broadcast<bool>("refresh_gift_Event",HasBagGift());
	}

	//其它模块调用：获取背包中的飘礼包集合
	public List<GiftInfo> GetBagGifts(){
		return bagGifts_;
	}
	//是否有背包类礼包
	public bool HasBagGift(){
		return bagGifts_.Count > 0;
	}

	//获取顶部礼包
	public GiftInfo GetTopBagGift(){
		// Gifts keep their arrival order, so the top gift is the first one added.
		if(bagGifts_.Count <= 0)
			return null;
		return bagGifts_[0];
	}

	//主动拉取礼包数据
	public void PullGift(){
	}
	//处理获取推送礼包成功
	private void PullGiftSuccess(JsonValue jsonData){
		SetGifts(jsonData.Get("gifts"));
	}
}
