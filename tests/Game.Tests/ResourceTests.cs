using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using JsonCSTool;
using Xunit;

public class ResourceTests
{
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
		while (it.MoveNext()) { }
		Assert.Single(manager.GetDownloadList());
		Assert.Equal("http://127.0.0.1/a_dll.bytes", manager.GetDownloadList()[0].GetConfigUrl());
	}

	[Fact]
	public void ConfigMd5RecordDetectsChangedFile()
	{
		ConfigFileManager manager = ConfigFileManager.GetInstance();
		manager.Init();
		string path = "md5-check.json";
		File.WriteAllText(BJUtility.GetWritablePath(path), "{\"a\":1}");
		manager.AddMd5File(path);
		Assert.True(manager.IsEqualMd5(path));
		File.WriteAllText(BJUtility.GetWritablePath(path), "{\"a\":2}");
		Assert.False(manager.IsEqualMd5(path));
	}
}
