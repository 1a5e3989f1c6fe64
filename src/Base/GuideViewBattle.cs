/*
 * Loads the replay JSON named by the step's path, sets battleType to 100 and builds a guide battle
 * scene that returns to the current scene. The guide step is advanced before LoadScene runs, and
 * the unit camera is reset if a unit view exists.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewBattle : GuideViewModel
    {
        public GuideViewBattle()
        {
            
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            string path = data.path;
            TextAsset replayText = AssetBundleLoad.Instance.LoadObject<TextAsset>(path, ".json");
            JsonValue json = JsonUtility.ToObjectFromJS(replayText.text);
            json.Add("battleType", 100);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.guideBattle, json);
            BattlePlayerScene playerScene = new BattlePlayerScene(json, sceneName);
            playerScene.Init();
            playerScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            GuideView.Instance.OnClickStep(null);
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().GetCamerMove().BackToNormalState();
            }
            HTSceneManager.GetInstance().LoadScene(playerScene);
        }
    }
}
