/*
 * When its object is destroyed, unloads the main texture of every UITexture beneath it, including
 * inactive children, so those texture assets are freed from memory.
 */
using UnityEngine;

public class LoadingDestroy : MonoBehaviour {
	
	private void OnDestroy ()  {

        Component[] uws = gameObject.GetComponentsInChildren(typeof(UITexture), true);

        for (int i = 0; i < uws.Length; i++) {
            UITexture texture = uws[i] as UITexture;
		
            if(texture != null && texture.mainTexture != null){
                Resources.UnloadAsset(texture.mainTexture);
            }
        }
	}
}
