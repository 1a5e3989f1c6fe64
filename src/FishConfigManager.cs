/*
 * A singleton created on first use that looks up a scene's settings in the GameConfigFishScene
 * JSON config.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FishConfigManager {

    private static FishConfigManager instance_;
    private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
    private FishSceneConfig fishSceneConfig_ = new FishSceneConfig();
    public static FishConfigManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new FishConfigManager();
        }
        return instance_;
    }

    /// <summary>
    /// Reloads the config on every call and scans the root array for the first entry whose sceneId
    /// matches, returning a new FishSceneConfig built from it; when nothing matches, or the array
    /// is empty, it returns null.
    /// </summary>
    public FishSceneConfig GetSceneConfig(int sceneId)
    {
        JsonValue json = BJUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH);
        JsonValue fishScenes = json.Get("root");
        for (int i = 0 ; i< fishScenes.GetLength(); i++)
        {
            JsonValue fishScene = fishScenes.Get(i);
            int sceneIdTemp = fishScene.Get("sceneId").GetInt();
            if(sceneIdTemp != sceneId)
            {
                continue;
            }
            FishSceneConfig config = new FishSceneConfig();
            config.Init(fishScene);            
            return config;                      
        }
        return null;
    }
}
