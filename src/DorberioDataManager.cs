/*
 * Loads JSON configs into typed objects with Newtonsoft, preferring a downloaded file
 * "<name>.json" under the config root over a Resources text asset of that name; a missing file or
 * empty text gives null.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

public class DorberioDataManager
{
	private const string CONFIG_SUFFIX = ".json";

	private static DorberioDataManager instance_ = new DorberioDataManager();

	public static DorberioDataManager GetInstance()
	{
		return instance_;
	}

	public T LoadConfig<T>(string configName) where T : class
	{
		T data = LoadExteralConfig<T>(configName);
		if (data == null)
		{
			// Fallback whenever the downloaded copy yields null, including when it is absent or
			// empty.
			data = LoadAssetsConfig<T>(configName);
		}
		return data;
	}

	public T LoadExteralConfig<T>(string configName) where T : class
	{
		string path = ConfigFileManager.ConfigRootPath() + configName + CONFIG_SUFFIX;
		if (!File.Exists(path))
		{
			return null;
		}
		return Deserialize<T>(File.ReadAllText(path));
	}

	public T LoadAssetsConfig<T>(string configName) where T : class
	{
		// Resources.Load takes the name without extension.
		TextAsset asset = Resources.Load<TextAsset>(configName);
		if (asset == null)
		{
			return null;
		}
		return Deserialize<T>(asset.text);
	}

	private T Deserialize<T>(string text) where T : class
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		return JsonConvert.DeserializeObject<T>(text);
	}
}
