using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene hooks for MainScene; panels queued with SetOpenPanelAfterLoadScene are opened once the
/// scene has loaded.
/// </summary>
public class MainScene: HTScene {

    private bool mIsStartGame;
    private List<string> openListWhenLoad = new List<string>();
		// Constructor
        public MainScene()
        {
            mIsStartGame = false;
        }

        public MainScene(bool isStartGame)
        {
            mIsStartGame = isStartGame;
        }
		// Init the next scene 
		public override void Init(){
				base.Init("MainScene");	
		}

		// Before uninstall the current scene, it means the next scene will be loaded
		public override void OnPreLoad(){
				base.OnPreLoad();
				HTScene loadingScene = HTSceneManager.GetInstance().GetLoadingScene();
		}
		
		// After the scene is loaded
		public override void OnPostLoad(HTScene lastScene)
		{
			base.OnPostLoad(lastScene);
			
          
            Shader.SetGlobalInt("_IsPositiveRimLight", -1);

            // Pairs with LoadScene, which sets this to false.
            GameManager.GetInstance().SetIsModelFinished(true);
			// The panels open on later frames, after this method has returned.
			GameManager.GetInstance().StartCoroutine(OpenListWhenLoad());
            
        }

        // Open the queued panels, one per frame
        IEnumerator OpenListWhenLoad()
        {
            // The wait comes before each create, so even the first panel opens a frame after load;
            // an empty list opens nothing.
            foreach (var panelName in openListWhenLoad)
            {
                yield return 1;
                AssetBundleLoad.Instance.CreateGameObject(panelName);
            }
        }

        // Before unload the current scene
		public override void OnPreUnLoad(HTScene nextScene)
		{
			base.OnPreUnLoad(nextScene);
		}
		
		// After unload the current scene
		public override void OnPostUnLoad()
		{
			base.OnPostUnLoad();
		}

        public void SetOpenPanelAfterLoadScene(List<string> panelList)
        {
            // The caller's list is kept by reference, not copied; it must be set before OnPostLoad
            // for its panels to open.
            openListWhenLoad = panelList;
        }
}
