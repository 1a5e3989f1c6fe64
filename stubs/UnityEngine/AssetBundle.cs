// Stand-in for the Unity engine (AssetBundle): a bundle is a folder of the shipped data folder; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal Object mAsset;
		internal Object[] mAll = new Object[0];
		public Object asset { get { return mAsset; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle mBundle;
		public AssetBundle assetBundle { get { return mBundle; } }
	}

	public class AssetBundle : Object
	{
		internal string mRoot;
		internal byte[] mBytes;

		static AssetBundle FromPath(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string dir = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
			if (!File.Exists(path) && !Directory.Exists(path) && !Directory.Exists(dir)) return null;
			AssetBundle b = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
			b.mRoot = Directory.Exists(path) ? path : (Directory.Exists(dir) ? dir : Path.GetDirectoryName(path));
			if (File.Exists(path)) b.mBytes = File.ReadAllBytes(path);
			return b;
		}
		public static AssetBundle LoadFromFile(string path) { return FromPath(path); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Later(() => FromPath(path)); }
		/// <summary>
		/// The bytes are kept but never read, and assets come from the shipped data folder, unlike
		/// Unity, which loads the bundle from the bytes.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { mBytes = binary, mRoot = Application.DataFolder }; }

		static AssetBundleCreateRequest Later(Func<AssetBundle> f)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			Engine.sNextFrame.Add(() =>
			{
				r.mBundle = f();
				r.Complete();
			});
			return r;
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			if (mDestroyed) return null;
			return AssetStore.LoadFrom(mRoot ?? Application.DataFolder, Path.GetFileNameWithoutExtension(name ?? ""), type);
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			Engine.sNextFrame.Add(() =>
			{
				r.mAsset = LoadAsset(name, type);
				r.mAll = r.mAsset != null ? new[] { r.mAsset } : new Object[0];
				r.Complete();
			});
			return r;
		}
		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public Object[] LoadAllAssets(Type type)
		{
			if (mRoot == null || !Directory.Exists(mRoot)) return new Object[0];
			List<Object> list = new List<Object>();
			foreach (string f in Directory.GetFiles(mRoot).OrderBy(f => f, StringComparer.Ordinal))
			{
				Object o = AssetStore.ReadFile(f, Path.GetFileNameWithoutExtension(f), type);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}
		/// <summary>
		/// This returns lower-cased file names only, where Unity gives full asset paths.
		/// </summary>
		public string[] GetAllAssetNames() { return mRoot != null && Directory.Exists(mRoot) ? Directory.GetFiles(mRoot).Select(f => Path.GetFileName(f).ToLowerInvariant()).ToArray() : new string[0]; }
		/// <summary>
		/// The argument is ignored and assets already loaded stay, whereas Unity with true also
		/// destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { mDestroyed = true; }
	}
}
