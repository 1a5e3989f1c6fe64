/*
 * Sets up a battle test scene on Start. It starts loading the common bundle, initialises languages
 * and reads a config JSON that names a battle file. It then starts the battle on the linked
 * player, either straight from that file or after a network fetch builds the full data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleTest : MonoBehaviour {
	public const string BaseFolder = "BattleTest/";
	public const string ConfigPath = "BattleConfig";

	public string battleJsonName_ = string.Empty;
	
	bool isNoRoot_ = false;
	bool complete = false;
	public TBDPlayerModel player;

	public bool enableLog = true;

	void Start(){
		BJDebug.EnableDebug = enableLog;
		StartCoroutine(AssetBundleLoad.Instance.LoadCommonBundle());

		LanguageManager.GetInstance().FetchLanguage();
		LanguageManager.GetInstance().Init();

		JsonValue config = BJUtility.ReadJsonFromFile(BaseFolder + ConfigPath).Get("root");
		battleJsonName_ = BaseFolder + config.Get("battleJsonName").GetString();
		// Flags are stored as ints in the config, and any value above zero counts as true.
		isNoRoot_ = config.Get("noRoot").GetInt() > 0;
		complete = config.Get("complete").GetInt() > 0;
		TestPlayer();
	}

	void TestPlayer(){
		JsonValue battleData = BJUtility.ReadJsonFromFile(battleJsonName_);
		if(!isNoRoot_){
			battleData = battleData.Get("root");                               
		}

		if(!complete){
			// When the config marks the data as incomplete, the battle starts only after
			// FetchFull's network round trip ends.
			StartCoroutine(FetchFull(battleData));
		}else{
			// 测试战斗作为开始
			Debug.Log("--------");
			player.StartBattle(battleData);
		}
	}

    private IEnumerator FetchFull(JsonValue wholeData) {
		BJDebug.LogCR("fetch full net info ");
		BattleNetWrapper netWrapper = new BattleNetWrapper();
		// The result JSON is read only after the fetch coroutine has finished.
		yield return StartCoroutine(netWrapper.FetchDetailInfo(this, wholeData));
		JsonValue resultData = netWrapper.GetResultjson();
		player.StartBattle(resultData);
	}
}
