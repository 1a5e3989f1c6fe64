using UnityEngine;
using System.Collections;

public class MiniLoadDLLASync
{
	
	private byte[] mByte;
	public byte[] GetByte()
	{
		return mByte;
	}
	
	
	public IEnumerator LoadWWWDLLAsync(string abName, MonoBehaviour mono, bool isStreamingAsset = true)
	{
		mByte=null;
		WWW www=null;

		string path;
		
		if (isStreamingAsset) {
			
			path = StreamingBundleRootPath () +  abName;
			
		} else
		{
			path = LocalBundleRootPath() + abName;
			
		}	

		path = AddPath (path, isStreamingAsset);
		
		www = new WWW (path);
		yield return www;
		
		if(www==null)
		{
			Debug.Log("www is null : "+path);
			yield break;
		}
		
		if (www.error == null)
		{
			Debug.Log(path+"成功"+isStreamingAsset);
			Debug.Log("bytes长度:"+www.bytes.Length);

			mByte = AESHelper.AESDecrypt (www.bytes);
			Debug.Log("完成bytes长度:"+mByte.Length);
		}
		else
		{
			Debug.Log("失败:"+isStreamingAsset + "path:"+path);
		}


	}
	
	public  static string AddPath(string path,bool isStreamingAsset)
	{
		
		string new_path=string.Empty;
		if(isStreamingAsset)
		{
			new_path = path;
			
		}
		else {
			new_path= "file://"+path;
		}
		return new_path;
	}

	public static   string GetWritablePath(string fileName)
	{
		string path = string.Empty;
		string p= Application.persistentDataPath;
		// A null or whitespace-only persistentDataPath falls back to the Android utility's path.
		if (string.IsNullOrEmpty(p) || string.IsNullOrEmpty(p.Trim()))
		{
			p = BJAndroidFileUtility.persistentDataPath;
		}

		path = p + "/"   + fileName;
		return path;
	}

	//ab包的本地存储的目录
	public static  string LocalDataRootPath()
	{
		return  GetWritablePath ("ABData/");
	}
	//ab包的资源的本地存储目录 
	public static  string LocalBundleRootPath()
	{
		return  LocalDataRootPath() + "AssetBundles/"+BJUtility.GetPlatformFolder();
	}
	
	public static  string LocalBundlePath(string assetBundleName)
	{
		return   LocalBundleRootPath() +assetBundleName;
	}
	
	//获取 ab包的只读目录 本地和安卓存储不同

	public  static  string StreamingRootPath()
	{	

		return GetStreamingAssetPath ("ABData/");

	
	}
	
	
	public static  string StreamingBundleRootPath()
	{
		// Example: "<streamingAssetsPath>/ABData/" becomes "<streamingAssetsPath>/ABData/lsharp/".
		return   StreamingRootPath() + "lsharp/" ;
	}
	public static  string StreamingBundleRootPath(string assetBundleName)
	{
		return   StreamingBundleRootPath() +assetBundleName;
	}


	public static   string GetStreamingAssetPath(string sourcefilename)
	{
		return   Application.streamingAssetsPath + "/" +sourcefilename;
	}
}
