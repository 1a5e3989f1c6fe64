using UnityEngine;
using System.Collections;

/// <summary>
/// Scene hooks for TestLoadScene; the asset bundle cache redirect runs on unload and the module
/// unload runs after the next scene's load.
/// </summary>
public class LoadScene: HTScene {
        public LoadScene(){
		}
		
		// Init the next scene 
		public override void Init(){
				base.Init("TestLoadScene");	
		}

		// Before unload the current scene, it means the next scene will be loaded
		public override void OnPreLoad(){
				base.OnPreLoad();

				GameModuleManager.GetInstance().PreUnLoad();
		}
		
		// After the scene is loaded
		public override void OnPostLoad(HTScene lastScene)
		{
            base.OnPostLoad(lastScene);
			GameModuleManager.GetInstance().UnLoad();
			// MainScene sets this back to true in its OnPostLoad.
			GameManager.GetInstance().SetIsModelFinished(false);
        }
	
		// Play a video
		IEnumerator PlayVideoImpl()
		{
			// disalbe the 2d camera to avoid the bug in the android
			UIManager.GetInstance().camera2D.enabled = false;

            // The flag makes the clip play at most once while it stays set.
            if (!GameManager.GetInstance().IsPlayVideo())
            {
                UIVideoPlayer.Play("dragon_cg.mp4", true);
                GameManager.GetInstance().SetIsPlayVideo(true);
            }

			// Waits two frames before the 2D camera is turned back on.
			yield return 1;
			yield return 1;
			// Enalbe the 2d camera
			UIManager.GetInstance().camera2D.enabled = true;
		}
	
		// Before unload the current scene
		public override void OnPreUnLoad(HTScene nextScene)
		{
			base.OnPreUnLoad(nextScene);
			AssetBundleLoad.Instance.GetABCache().RedirectRes();
		}
		
		// After unload the current scene
		public override void OnPostUnLoad()
		{
			base.OnPostUnLoad();
		}
}
