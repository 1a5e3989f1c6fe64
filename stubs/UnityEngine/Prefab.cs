// Stand-in for the Unity engine's prefab and scene assets: reads the shipped views, JSON object trees.
// A node is {"name", "active", "tag", "components": {"ClassName": {field: value}}, "children": [nodes]}; a node with
// "prefab": "Resources/path" is an instance of that shipped prefab, its other keys added on top. A field of a
// GameObject, Component or Object type takes a path from the prefab's root ("" the root itself), or else the
// Resources path of a shipped asset (art is a blank placeholder); lists and arrays likewise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PrefabFile
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Reads a prefab file's text into an asset object: nothing of it runs until it is instantiated.</summary>
		public static GameObject Read(string json, string name)
		{
			return Build(JObject.Parse(json), name);
		}

		/// <summary>Makes a scene's root objects: each node of the array is instantiated, as a scene load does.</summary>
		public static List<GameObject> InstantiateScene(string json)
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (JObject node in JArray.Parse(json))
			{
				GameObject asset = Build(node, (string)node["name"] ?? (string)node["prefab"]);
				GameObject go = (GameObject)Object.Instantiate(asset);
				go.name = asset.name;
				roots.Add(go);
			}
			return roots;
		}

		static GameObject Build(JObject node, string name)
		{
			List<Action> binds = new List<Action>();
			GameObject root = BuildNode(node, null, name, binds, null);
			foreach (Action bind in binds) bind();
			return root;
		}

		// fileRoot holds the root of the file the node belongs to: references resolve from it.
		static GameObject BuildNode(JObject node, Transform parent, string name, List<Action> binds, GameObject[] fileRoot)
		{
			GameObject go;
			string prefab = (string)node["prefab"];
			if (prefab != null)
			{
				string file = AssetStore.FindFile(Path.Combine(Application.DataFolder, prefab), typeof(GameObject));
				if (file == null || !file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
					throw new FileNotFoundException("prefab " + prefab + " is not shipped");
				go = BuildNode(JObject.Parse(File.ReadAllText(file)), parent, Path.GetFileName(prefab), binds, null);
			}
			else
			{
				go = new GameObject(name, true);
				if (parent != null) go.transform.SetParentRaw(parent);
			}
			if (fileRoot == null) fileRoot = new[] { go };
			if (node["name"] != null) go.name = (string)node["name"];
			if (node["active"] != null) go.mActiveSelf = (bool)node["active"];
			if (node["layer"] != null) go.layer = (int)node["layer"];
			if (node["tag"] != null) go.tag = (string)node["tag"];
			if (node["position"] != null) go.transform.localPosition = node["position"].ToObject<Vector3>();
			if (node["components"] is JObject components)
			{
				foreach (JProperty p in components.Properties())
				{
					Type type = Engine.FindType(p.Name);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
						throw new InvalidDataException("prefab " + name + ": no component class " + p.Name);
					Component c = go.GetComponent(type);
					if (c == null || c.GetType() != type) c = AddAssetComponent(go, type);
					JObject fields = p.Value as JObject;
					GameObject[] roots = fileRoot;
					if (fields != null && fields.Count > 0)
						binds.Add(() => SetFields(c, fields, roots[0]));
				}
			}
			if (node["children"] is JArray children)
			{
				foreach (JObject child in children)
					BuildNode(child, go.transform, (string)child["name"] ?? "GameObject", binds, fileRoot);
			}
			return go;
		}

		static Component AddAssetComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)a;
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && go.GetComponent(t) == null && !t.IsAbstract) AddAssetComponent(go, t);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = go;
			go.mComponents.Add(c);
			return c;
		}

		static void SetFields(object target, JObject fields, GameObject root)
		{
			Type type = target.GetType();
			foreach (JProperty p in fields.Properties())
			{
				FieldInfo f = null;
				for (Type t = type; t != null && f == null; t = t.BaseType)
					f = t.GetField(p.Name, kFlags | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, Convert(p.Value, f.FieldType, root));
					continue;
				}
				PropertyInfo pi = type.GetProperty(p.Name, kFlags);
				if (pi == null || !pi.CanWrite)
					throw new InvalidDataException("prefab " + root.name + ": " + type.Name + " has no field " + p.Name);
				pi.SetValue(target, Convert(p.Value, pi.PropertyType, root));
			}
		}

		static object Convert(JToken value, Type type, GameObject root)
		{
			if (value.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(type))
				return Reference((string)value, type, root);
			if (type.IsArray && value is JArray array)
			{
				Type e = type.GetElementType();
				Array a = Array.CreateInstance(e, array.Count);
				for (int i = 0; i < array.Count; i++) a.SetValue(Convert(array[i], e, root), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is JArray items)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in items) list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			if (value is JObject jo && type.IsClass && type != typeof(string))
			{
				object o = Activator.CreateInstance(type, true);
				SetFields(o, jo, root);
				return o;
			}
			return value.ToObject(type);
		}

		static Object Reference(string path, Type type, GameObject root)
		{
			Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
			if (t != null)
			{
				if (type == typeof(Object) || type == typeof(GameObject)) return t.gameObject;
				Component c = t.gameObject.GetComponent(type);
				if (c == null) throw new InvalidDataException("prefab " + root.name + ": " + path + " has no " + type.Name);
				return c;
			}
			Object asset = Resources.Load(path, type == typeof(Object) ? typeof(GameObject) : type);
			if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && AssetStore.FindFile(Path.Combine(Application.DataFolder, path), type) == null)
				Debug.LogWarning("[Prefab] " + root.name + ": no object at " + path + ", a blank placeholder stands in");
			return asset;
		}
	}
}
