// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): reads the shipped data folder; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset() { mBytes = new byte[0]; }
		internal TextAsset(byte[] bytes, string name) { mBytes = bytes; this.name = name; }

		public string text
		{
			get
			{
				int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object mAsset;
		public Object asset { get { return mAsset; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = systemTypeInstance.FullName + ":" + path;
			if (sCache.TryGetValue(key, out Object cached) && cached) return cached;
			Object o = AssetStore.LoadFrom(Application.DataFolder, path, systemTypeInstance);
			if (o != null) sCache[key] = o;
			return o;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			Engine.sNextFrame.Add(() =>
			{
				r.mAsset = Load(path, type);
				r.Complete();
			});
			return r;
		}
		/// <summary>
		/// Completes at once and frees nothing here, whereas Unity unloads unused assets in the
		/// background and completes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
		/// <summary>
		/// Does nothing in this stub, while Unity unloads the given asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	internal static class AssetStore
	{
		static readonly string[] kTextExt = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".lua", ".ini" };

		internal static Object LoadFrom(string root, string path, Type type)
		{
			string basePath = Path.Combine(root, path.Replace('\\', '/'));
			string file = FindFile(basePath, type);
			if (file != null) return ReadFile(file, path, type);
			if (typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			// A non-text asset that has no file comes back as a blank placeholder object here,
			// where Unity's Resources.Load returns null.
			return Placeholder(path, type);
		}

		internal static string FindFile(string basePath, Type type)
		{
			string dir = Path.GetDirectoryName(basePath);
			string name = Path.GetFileName(basePath);
			dir = FindDir(dir);
			if (dir == null) return null;
			List<string> exts = new List<string>();
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object)) exts.Add(".asset");
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) exts.Add(".prefab");
			if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type)) exts.AddRange(kTextExt);
			string[] files = Directory.GetFiles(dir);
			foreach (string ext in exts)
			{
				string exact = Path.Combine(dir, name + ext);
				if (File.Exists(exact)) return exact;
				// The code names its assets in other cases than the files have (asset bundle names are lower case).
				string other = files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), name + ext, StringComparison.OrdinalIgnoreCase));
				if (other != null) return other;
			}
			return null;
		}

		static string FindDir(string dir)
		{
			if (Directory.Exists(dir)) return dir;
			string parent = Path.GetDirectoryName(dir);
			if (string.IsNullOrEmpty(parent) || parent == dir) return null;
			parent = FindDir(parent);
			if (parent == null) return null;
			return Directory.GetDirectories(parent).FirstOrDefault(d => string.Equals(Path.GetFileName(d), Path.GetFileName(dir), StringComparison.OrdinalIgnoreCase));
		}

		internal static Object ReadFile(string file, string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase))
			{
				if (!(typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))) return null;
				return ReadSettings(File.ReadAllText(file), name, type);
			}
			if (file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
			{
				GameObject go = PrefabFile.Read(File.ReadAllText(file), name);
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			if (!(type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))) return null;
			return new TextAsset(File.ReadAllBytes(file), name);
		}

		internal static ScriptableObject ReadSettings(string json, string name, Type requested)
		{
			JObject jo = JObject.Parse(json);
			string script = (string)jo["m_Script"];
			Type t = script != null ? Engine.FindType(script) : null;
			if (t == null) t = requested;
			if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) return null;
			jo.Remove("m_Script");
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
			JsonSerializer ser = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldResolver() });
			using (JsonReader r = jo.CreateReader()) ser.Populate(r, so);
			so.name = name;
			Engine.CallMethod(so, "OnEnable", null, out bool _);
			return so;
		}

		class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<System.Reflection.MemberInfo> list = new List<System.Reflection.MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(ScriptableObject); t = t.BaseType)
					list.AddRange(t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly));
				return list;
			}
			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
			{
				Newtonsoft.Json.Serialization.JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		internal static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path ?? "");
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject go = new GameObject(name, true);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				Component c = (Component)Activator.CreateInstance(type, true);
				if (c is Transform) return go.transform;
				c.mGameObject = go;
				go.mComponents.Add(c);
				return c;
			}
			if (type.IsAbstract || typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}
}
