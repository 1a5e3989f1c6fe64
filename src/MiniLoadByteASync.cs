using UnityEngine;
using System.Collections;
using System.IO;
using Newtonsoft.Json;

public class MiniLoadByteASync
{

	private byte[] mByte;
	private AssetBundleLoad assetBundleLoad;
	public byte[] GetByte()
	{
		return mByte;
	}


	/// <summary>
	/// Prefers the downloaded copy in the writable folder and falls back to the copy shipped in
	/// StreamingAssets; mByte stays null on error.
	/// </summary>
	public IEnumerator LoadWWWObjectAsync(string abName, MonoBehaviour mono)
	{
		mByte=null;
		WWW www=null;
		string path = MiniAssetBundleLoad.LocalBundleRootPath()  + abName;
		if(File.Exists(path))
		{
			www=new WWW("file://" + path);
		}
		else{
			path = MiniAssetBundleLoad.StreamingBundleRootPath()  + abName;
		    www=new WWW("file://"+path);

		}
		yield return www;			
		if (www.error == null)
		{
			BJDebug.Log(path);
			mByte=www.bytes;
		}
		else
		{
			BJDebug.LogError("error:"+path);
		}
		if(mByte!=null)
		yield break;
		
	}
}
