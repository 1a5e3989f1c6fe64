/*
 * Extends the bundle loader to pull out one asset. After the bundle loads, the asset named by the
 * bundle's file name without extension is loaded and kept in mObject. The bundle is then unloaded
 * with false, which keeps the loaded asset alive.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Newtonsoft.Json;

public class MiniABLoadObjectASync : MiniABLoadASync
{

	private Object mObject;

	public T GetObject<T>() where T : Object
	{
		return  (T)System.Convert.ChangeType(mObject, typeof (T));
	}

	public IEnumerator LoadABObjectAsync(string abName, MonoBehaviour mono)
	{
		mResult=null;
		mObject=null;
		yield return mono.StartCoroutine(LoadAssetbundleAsync(abName));

		AssetBundle ab= GetResultBundle();
		if(ab!=null)
		{
			// Example: "ui/panel.ab" looks up the asset "panel".
			string assetName=Path.GetFileNameWithoutExtension(abName);
			AssetBundleRequest abr = ab.LoadAssetAsync(assetName);
			while(!abr.isDone)
			{
				yield return 0;
			}
			mObject=abr.asset;
			ab.Unload(false);
			ab=null;
		
		}
	}
}
