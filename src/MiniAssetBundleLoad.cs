/*
 * Static helpers for bundle locations and synchronous loads. Writable paths sit under
 * ABData/AssetBundles/ plus the platform folder, and read-only streaming paths use the same layout
 * under the streaming root. LoadFromFile returns null when the file is absent; otherwise it
 * returns Unity's result and logs the path if that result is null.
 */
using System;
using System.IO;
using UnityEngine;

public class MiniAssetBundleLoad
{

	public static AssetBundle LoadFromFile(string assetName)
	{
		// Names are lowercased, so "UI_Main" finds only a file stored as "ui_main".
		assetName = assetName.ToLower();
		
		string path=LocalBundleRootPath()+assetName;
		
		
		if (!File.Exists(path))
		{
			Debug.Log("Failed to load AssetBundle no exist" + path);
			return null;
		}
		
		AssetBundle ab=AssetBundle.LoadFromFile(path);

		if(ab==null)
		{
			Debug.Log(path);			
		}
		return ab;

	}
	public static byte[] LoadByteName(string finalFileName)
	{
		return BJUtility.ReadByte (finalFileName);
	}
	
	public static string LoadFileName(string finalFileName)
	{
		return BJUtility.ReadFile (finalFileName);
	}
	
	//ab包的本地存储的目录
	public static  string LocalDataRootPath()
	{
		return  BJUtility.GetWritablePath ("ABData/");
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

	public static  string StreamingRootPath()
	{	
		return BJUtility.GetStreamingAssetPath ("ABData/");

					
	}	
	
	
	public static  string StreamingBundleRootPath()
	{
		return  StreamingRootPath()+ "AssetBundles/"+BJUtility.GetPlatformFolder();
	}
	public static  string StreamingBundleRootPath(string assetBundleName)
	{
		return   StreamingBundleRootPath() +assetBundleName;
	}
}
