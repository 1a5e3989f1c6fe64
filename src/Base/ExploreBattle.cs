/*
 * Starts an explore battle. It first records a two-step navigation path back to the selected entry
 * item, then wraps the server's battle parameters and loads a battle scene that returns to a scene
 * chosen from those parameters. The constructor and Initialize do nothing.
 */
using UnityEngine;

namespace Base
{
    public class ExploreBattle : ExploreModel
    {
        public ExploreBattle(LSharpBehavior behavior)
        {
        }
        public override void Initialize(ExploreData d)
        {

        }
        public void StartBattle(JsonValue battleJson)
        {
            JsonValue path = JsonValue.Array();    //JSONArray
            path.Add("ExploreEntryPanel");
            // Example: exploreType 3 gives "ExploreEntryPanel/ExplorePanel_Item_3". This matches
            // the object name ExploreEntryController.UpdateItem gives each entry item.
            string key = string.Format("{0}/{1}_{2}", "ExploreEntryPanel", "ExplorePanel_Item", ExploreDataManager.instance.GetSelectExploreClass().exploreType);
            path.Add(key);
            ReductionManager.GetInstance().SetReductNaviPath(path);
            //战斗
            JsonValue battleParam = battleJson.Get("battleParam");
            ExploreBattleSceneHandler.Wrap(battleParam, ExploreDataManager.instance.ExploreData.exploreType);
            string backScene = BattleSceneFactory.GetSceneName(TBBattleType.exploreBattle, battleParam);
            //战斗结束回到默认scene界面
            BattlePlayerScene scene = new BattlePlayerScene(battleParam, backScene);
            scene.Init();
            // The current scene is read before LoadScene replaces it, so the battle knows where it
            // came from.
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(scene);
        }
    }
}
