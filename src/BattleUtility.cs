/*
 * Stops the battle view and returns to the screen it came from. When the scene's back state is
 * storeContent, the saved UI context is restored. Otherwise a navigation path is opened: the story
 * panel for stories, or the nightmare panel for nightmare battles.
 */
using System;

using UnityEngine;

public class BattleUtility
{
	public static void HandleStoryBack(int storyId)
	{
		TBViewBattleData.GetInstance().StopBattle();
		HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
		SceneBackUIState backUIState = currentScene.GetSceneBackUIState();

		if (backUIState == SceneBackUIState.storeContent)
		{
			HTSceneManager.GetInstance().RecoveryUIContext();
		}
		else
		{

			JsonValue jv = JsonValue.Array();
			/**
			 * 记录当前地图剧情
			 */
			string pagePath = "StoryMapSelectPanel";
			pagePath = pagePath + "/" + "StoryUIPanel";
			jv.Add(pagePath);

			NavigationManager.Instance.OpenPage(jv);
		}
	}

	public static void HandleNightmareBack(int type, int floor) {
		TBViewBattleData.GetInstance().StopBattle();
		var currentScene = HTSceneManager.GetInstance().GetCurrentScene();
		var bachUIState = currentScene.GetSceneBackUIState();
		if (bachUIState == SceneBackUIState.storeContent) {
			HTSceneManager.GetInstance().RecoveryUIContext();
		} else {
            JsonValue jv = JsonValue.Array();
            // For example, type 2 and floor 5 give
            // NightmarePanel/open_nightmare_from_battle_btn(2,5).
            jv.Add("NightmarePanel/open_nightmare_from_battle_btn(" + type + "," + floor + ")");
            NavigationManager.Instance.OpenPage(jv);
		}
	}
}
