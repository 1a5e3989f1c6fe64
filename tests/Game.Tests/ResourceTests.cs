/*
 * Checks resource and config syncing against local files. A zip built in memory is unpacked into
 * the local bundle root and the reloaded resource config is inspected. An asset-bundle config
 * reply is turned into a download list. A game value table served from a file URL is downloaded,
 * finished and read by GlobalConfig.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using JsonCSTool;
using Xunit;

public class ResourceTests
{
	/// <summary>
	/// Builds a one-entry zip in memory. With IsStreamOwner false, disposing the ZipOutputStream
	/// completes the archive but does not close ms.
	/// </summary>
	static byte[] Zip(string entryName, byte[] content)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipOutputStream zip = new ZipOutputStream(ms))
		{
			zip.IsStreamOwner = false;
			zip.PutNextEntry(new ZipEntry(entryName));
			zip.Write(content, 0, content.Length);
			zip.CloseEntry();
		}
		// Read only after the using block, so the bytes hold the completed archive.
		return ms.ToArray();
	}

	[Fact]
	public void UnzippedBundleResConfigNeedsNoUpdate()
	{
		string root = ResourceManager.LocalBundleRootPath();
		byte[] zip = Zip(ResourceManager.RES_CONFIG_NAME, new byte[] { 1, 2, 3 });
		Assert.True(new FileZipUnZip().UnpackFiles(zip, root, null));
		Assert.True(File.Exists(ResourceManager.LocalResConfigPath()));

		ioo.resourceManager.ClearLocalResConfig();
		ioo.resourceManager.LoadLocalResConfig();
		ResConfig config = ioo.resourceManager.LocalResConfig;
		Assert.Equal(PlatformMetaData.Instance.version, config.versionConfig.version);
		// The remote config is the local one until a download replaces it, so nothing is to upgrade.
		Assert.Empty(ioo.resourceManager.GetUpgradeListAndDeleteUnUsed());
	}

	[Fact]
	public void AbConfigDownloadsOnlyChangedFiles()
	{
		ABConfigFileManager manager = new ABConfigFileManager();
		manager.Init();
		JsonValue reply = JsonUtility.ToObject("{\"downloadUrl_new\":\"http://127.0.0.1/\",\"abConfigs\":[{\"configId\":\"a_dll.bytes\",\"configMD5\":\"x1\"}]}");
		System.Collections.IEnumerator it = manager.StartCompareMd5(reply);
		// Drained without a frame loop. Yielded values are ignored, unlike TestSupport.Run, which
		// descends into nested enumerators.
		while (it.MoveNext()) { }
		Assert.Single(manager.GetDownloadList());
		Assert.Equal("http://127.0.0.1/a_dll.bytes", manager.GetDownloadList()[0].GetConfigUrl());
	}

	// A config synced at login is the table a module's Init reads, and its MD5 is kept for the next sync.
	[Fact]
	public void DownloadedConfigIsWhatModuleInitReads()
	{
		string source = BJUtility.GetWritablePath("ConfigServer/");
		string configId = GlobalConfig.GAME_VALUE_CONFIG + ".json";
		Directory.CreateDirectory(source);
		File.WriteAllText(source + configId, "{\"root\":[{\"key\":\"friendMaxCount\",\"value\":\"77\"}]}");
		string md5 = ConfigFileManager.GetMd5(File.ReadAllBytes(source + configId));
		JsonValue reply = JsonUtility.ToObject("{\"downloadUrl\":\"file://" + source + "\",\"configs\":[{\"configId\":\"" + configId + "\",\"configMD5\":\"" + md5 + "\"}]}");
		ConfigFileManager manager = ConfigFileManager.GetInstance();
		try
		{
			manager.Init();
			manager.UpdateConfigMD5();
			Assert.Equal(new[] { configId }, manager.GetDownloadList(reply));
			System.Collections.IEnumerator it = manager.DownLoadConfigFile(configId);
			while (it.MoveNext())
			{
				// A yielded WWW is polled in real time until isDone, since no player loop drives
				// it here.
				while (it.Current is UnityEngine.WWW www && !www.isDone)
				{
					System.Threading.Thread.Sleep(1);
				}
			}
			Assert.False(manager.IsError());
			TestSupport.Run(manager.FinishSyncConfigs());

			TestSupport.Run(GlobalConfig.GetInstance().Init());
			Assert.Equal(77, GlobalConfig.friendMaxCount);
			Assert.True(File.Exists(ConfigFileManager.ConfigRootPath() + ConfigFileManager.MD5_FILE_NAME));
			// After FinishSyncConfigs has written the MD5 file, a fresh Init makes the same reply
			// yield nothing to download.
			manager.Init();
			Assert.Empty(manager.GetDownloadList(reply));
		}
		finally
		{
			// Removes the table and re-reads GlobalConfig so later tests no longer see
			// friendMaxCount 77.
			BJUtility.RemoveConfig(GlobalConfig.GAME_VALUE_CONFIG);
			TestSupport.Run(GlobalConfig.GetInstance().Init());
		}
	}
}
