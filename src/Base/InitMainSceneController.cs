/*
 * Constructing it instantiates the Main_Base_Panel prefab; Start does nothing.
 */
namespace Base
{
	using UnityEngine;

    public class InitMainSceneController
    {
        public InitMainSceneController(LSharpBehavior behavior)
        {
            AssetBundleLoad.Instance.CreateGameObject("Main_Base_Panel");
        }

        public void Start()
        {
        }
    }
}
