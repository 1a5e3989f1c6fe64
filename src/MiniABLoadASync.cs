/*
 * Loads an asset bundle from the writable bundle folder as a coroutine and leaves it for
 * GetResultBundle. A missing file or failed load is logged and leaves the result null, so callers
 * check for null after the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Newtonsoft.Json;

public class MiniABLoadASync
{
	protected AssetBundle	mResult	= null;
	public AssetBundle   GetResultBundle()
	{
		return mResult;
	}

	public IEnumerator LoadAssetbundleAsync(string abName)
	{
		// Reset first, so a failed load doesn't hand back a bundle from an earlier call.
		mResult=null;

		string path= MiniAssetBundleLoad.LocalBundleRootPath() + abName;

		if (!File.Exists(path))
		{
			Debug.Log("Failed to load AssetBundle :" + abName+"no exist");
			yield break;
		}
		
		var acr = AssetBundle.LoadFromFileAsync(path);
		
		yield return acr;


		if (acr == null || acr.assetBundle == null)
		{
			Debug.Log("Failed to load AssetBundle!" + abName);
			yield break;
		}

		if(mResult != null)
			yield break;
		
		mResult = acr.assetBundle;
		if (mResult == null)
		{
			Debug.Log("Failed mResult to load AssetBundle!");
			yield break;
		}
		
	}
}
