// Stand-in for the Unity engine (the native player): object registry, life cycle, coroutines, Invoke, Destroy, clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> sPendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static readonly List<Action> sNextFrame = new List<Action>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		internal static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sPendingStart.Clear();
			sDestroyQueue.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sNextFrame.Clear();
			sTicked.Clear();
		}

		internal static IEnumerable<GameObject> AllObjects() { return sObjects.ToArray().Where(g => !g.mDestroyed); }
		internal static void Register(GameObject go) { if (!go.mIsAsset) sObjects.Add(go); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in types) if (t.Name == name) return t;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!sMethods.TryGetValue(type, out Dictionary<string, MethodInfo> map))
				sMethods[type] = map = new Dictionary<string, MethodInfo>();
			if (map.TryGetValue(name, out MethodInfo mi)) return mi;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(kFlags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (ms.Length > 0)
				{
					mi = ms.OrderBy(m => m.GetParameters().Length).First();
					break;
				}
			}
			map[name] = mi;
			return mi;
		}

		internal static object CallMethod(object target, string name, object arg, out bool found)
		{
			MethodInfo mi = FindMethod(target.GetType(), name);
			found = mi != null;
			if (mi == null) return null;
			ParameterInfo[] ps = mi.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object a = arg;
				if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
				args = new[] { a };
			}
			try
			{
				return mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static void Call(MonoBehaviour mb, string name)
		{
			object r = CallMethod(mb, name, null, out bool found);
			if (found && r is IEnumerator e && (name == "Start" || name == "Awake" || name == "OnEnable")) StartCoroutine(mb, e, null);
		}

		static readonly List<Behaviour> sTicked = new List<Behaviour>();

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour b && !(c is MonoBehaviour) && b.GetType().GetMethod("EngineTick", kFlags).DeclaringType != typeof(Behaviour)) sTicked.Add(b);
			if (c is MonoBehaviour mb)
			{
				sBehaviours.Add(mb);
				if (c.gameObject.activeInHierarchy) Activate(mb);
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				Call(mb, "Awake");
			}
			if (mb.mDestroyed || !mb.mEnabled || mb.mEnableCalled || !mb.gameObject.activeInHierarchy) return;
			mb.mEnableCalled = true;
			Call(mb, "OnEnable");
			if (!mb.mStarted && !sPendingStart.Contains(mb)) sPendingStart.Add(mb);
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.mEnableCalled) return;
			mb.mEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectActiveSubtree(go, list);
			foreach (MonoBehaviour mb in list)
			{
				if (mb.mDestroyed) continue;
				if (active)
				{
					if (mb.gameObject.activeInHierarchy) Activate(mb);
				}
				else
				{
					Deactivate(mb);
					StopCoroutines(mb, c => true);
				}
			}
		}

		static void CollectActiveSubtree(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.mComponents.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform t in go.transform.Children()) if (t.gameObject.mActiveSelf) CollectActiveSubtree(t.gameObject, list);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.mDestroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
			if (mb.mEnabled) Activate(mb);
			else Deactivate(mb);
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			bool found = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
				CallMethod(mb, method, value, out bool f);
				found |= f;
			}
			return found;
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj, float t)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				CollectAll(go, list);
				foreach (MonoBehaviour mb in list) Deactivate(mb);
				foreach (MonoBehaviour mb in list) if (mb.mAwoken && !mb.mDestroyed) Call(mb, "OnDestroy");
				if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
				go.transform.mParent = null;
				MarkDestroyed(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Deactivate(mb);
					if (mb.mAwoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
				c.gameObject?.mComponents.Remove(c);
				c.mDestroyed = true;
			}
			else
			{
				if (obj is ScriptableObject) CallMethod(obj, "OnDestroy", null, out bool _);
				obj.mDestroyed = true;
			}
		}

		static void CollectAll(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.mComponents) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform t in go.transform.Children()) CollectAll(t.gameObject, list);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform t in go.transform.Children()) MarkDestroyed(t.gameObject);
			foreach (Component c in go.mComponents)
			{
				c.mDestroyed = true;
				if (c is MonoBehaviour mb) Forget(mb);
			}
			go.mDestroyed = true;
			sObjects.Remove(go);
		}

		static void Forget(MonoBehaviour mb)
		{
			sBehaviours.Remove(mb);
			sPendingStart.Remove(mb);
			StopCoroutines(mb, c => true);
			CancelInvoke(mb, null);
		}

		// ---- Scene ----

		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in sObjects.ToArray())
				if (!go.mDestroyed && go.transform.parent == null && !go.mDontDestroy) DestroyNow(go);
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { mOwner = owner, mRoot = routine, mMethodName = methodName };
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mOwner == (object)owner && match(co))
				{
					co.mDone = true;
					sCoroutines.Remove(co);
				}
			}
		}

		static void Step(Coroutine co)
		{
			while (!co.mDone)
			{
				IEnumerator top = co.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.mDone) return;
				if (!more)
				{
					co.mStack.Pop();
					if (co.mStack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
				{
					co.mStack.Push(nested);
					continue;
				}
				co.mWait = cur;
				co.mWaitFrame = Time.frameCount;
				if (cur is WaitForSeconds ws) co.mResumeAt = Time.time + ws.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.mDone = true;
			sCoroutines.Remove(co);
		}

		internal enum Phase { Fixed, Update, EndOfFrame }

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.mWait;
			bool later = Time.frameCount > co.mWaitFrame;
			switch (w)
			{
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
				case WaitForSeconds _: return phase == Phase.Update && later && Time.time >= co.mResumeAt;
				case Coroutine other: return phase == Phase.Update && other.mDone;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				case WWW www: return phase == Phase.Update && www.isDone;
				case CustomYieldInstruction c: return phase == Phase.Update && !c.keepWaiting;
				default: return phase == Phase.Update && later;
			}
		}

		internal static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone || !Ready(co, phase)) continue;
				if (co.mOwner == null || !co.mOwner.gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				co.mWait = null;
				Step(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			sInvokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return sInvokes.Any(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (!sInvokes.Contains(e) || Time.time < e.time) continue;
				if (e.owner == null)
				{
					sInvokes.Remove(e);
					continue;
				}
				if (e.repeat > 0f) e.time += e.repeat;
				else sInvokes.Remove(e);
				CallMethod(e.owner, e.method, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- Frame ----

		internal static void RunFrame()
		{
			if (sNextFrame.Count > 0)
			{
				Action[] acts = sNextFrame.ToArray();
				sNextFrame.Clear();
				foreach (Action a in acts) a();
			}
			foreach (MonoBehaviour mb in sPendingStart.ToArray())
			{
				if (mb.mDestroyed || mb.mStarted || !mb.isActiveAndEnabled) continue;
				sPendingStart.Remove(mb);
				mb.mStarted = true;
				Call(mb, "Start");
			}
			// FixedUpdate runs exactly once per frame here, whatever delta time the frame was
			// given. Unity instead runs it zero or more times per frame, on its fixed timestep.
			// Physics-timed code therefore steps at the frame rate in this stub.
			foreach (MonoBehaviour mb in Running()) CallIfExists(mb, "FixedUpdate");
			RunCoroutines(Phase.Fixed);
			foreach (MonoBehaviour mb in Running()) CallIfExists(mb, "Update");
			foreach (Behaviour b in sTicked.ToArray())
			{
				if (b.mDestroyed) sTicked.Remove(b);
				else if (b.isActiveAndEnabled) b.EngineTick();
			}
			RunCoroutines(Phase.Update);
			RunInvokes();
			foreach (MonoBehaviour mb in Running()) CallIfExists(mb, "LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			foreach (KeyValuePair<Object, float> d in sDestroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				sDestroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				if (!mb.mDestroyed && mb.mStarted && mb.mEnableCalled && mb.mEnabled) yield return mb;
		}

		static void CallIfExists(MonoBehaviour mb, string name)
		{
			if (mb.mDestroyed || !mb.mEnableCalled) return;
			if (FindMethod(mb.GetType(), name) != null) Call(mb, name);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// A non-GameObject object, such as a ScriptableObject, is copied here member by
				// member without going through serialization. Its arrays, lists and other
				// reference fields therefore stay shared with the original. Unity copies the
				// serialized fields, so the clone gets its own lists.
				Object copy = (Object)CloneShallow(original);
				copy.mDestroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (object o in map.Values.ToArray()) if (o is Component c && !(c is Transform)) RemapFields(c, map);
			Transform rt = root.transform;
			if (parent != null) rt.SetParentRaw(parent);
			if (setPose)
			{
				rt.position = pos;
				rt.rotation = rot;
			}
			else if (parent != null && worldSpace)
			{
				rt.position = srcGo.transform.position;
				rt.rotation = srcGo.transform.rotation;
			}
			RegisterTree(root);
			if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.mIsAsset = false;
			go.mActiveSelf = src.mActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component nc = c is MonoBehaviour && c.GetType().Assembly != typeof(Engine).Assembly ? CloneSerialized(c) : CloneStandIn(c);
				nc.mGameObject = go;
				if (nc is MonoBehaviour mb)
				{
					mb.mAwoken = false;
					mb.mStarted = false;
					mb.mEnableCalled = false;
				}
				go.mComponents.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in st.Children())
			{
				GameObject cg = CloneTree(ch.gameObject, map);
				cg.transform.SetParentRaw(t);
			}
			return go;
		}

		static void RegisterTree(GameObject go)
		{
			sObjects.Add(go);
			foreach (Component c in go.mComponents)
			{
				if (c is MonoBehaviour mb) sBehaviours.Add(mb);
				else if (c is Behaviour b && b.GetType().GetMethod("EngineTick", kFlags).DeclaringType != typeof(Behaviour)) sTicked.Add(b);
			}
			foreach (Transform t in go.transform.Children()) RegisterTree(t.gameObject);
		}

		static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CloneShallow(object o)
		{
			object c = sMemberwiseClone.Invoke(o, null);
			((Object)c).NewId();
			return c;
		}

		// The game's behaviours are cloned as Unity does: a new instance, with its serialized fields copied.
		static Component CloneSerialized(Component c)
		{
			Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
			((Behaviour)nc).mEnabled = ((Behaviour)c).mEnabled;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kFlags | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !IsSerializedType(f.FieldType)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					// Only arrays and lists get new containers. Their elements, and any field
					// whose type is a serializable class, still point at the original's instances.
					// Unity's serialized copy instead duplicates such class-typed values, so
					// changing one on the clone here also changes it on the original.
					f.SetValue(nc, CopyCollection(f.GetValue(c)));
				}
			}
			return nc;
		}

		static bool IsSerializedType(Type t)
		{
			if (t.IsArray) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
			return t.IsSerializable || t.Namespace == "UnityEngine";
		}

		// The plug-ins' components keep their state as it is, with their own lists; event handlers are not serialized.
		static Component CloneStandIn(Component c)
		{
			Component nc = (Component)CloneShallow(c);
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kFlags | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(nc, null);
					else f.SetValue(nc, CopyCollection(f.GetValue(nc)));
				}
			}
			return nc;
		}

		static object CopyCollection(object v)
		{
			if (v is Array a) return a.Clone();
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(v.GetType(), l);
			return v;
		}

		static void RemapFields(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kFlags | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					object v = f.GetValue(c);
					if (v == null) continue;
					if (v is Object && map.TryGetValue(v, out object nv)) f.SetValue(c, nv);
					else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					{
						Array na = (Array)arr.Clone();
						for (int i = 0; i < na.Length; i++)
						{
							object e = na.GetValue(i);
							if (e != null && map.TryGetValue(e, out object ne)) na.SetValue(ne, i);
						}
						f.SetValue(c, na);
					}
					else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
					{
						IList nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list) nl.Add(e != null && map.TryGetValue(e, out object ne) ? ne : e);
						f.SetValue(c, nl);
					}
				}
			}
		}
	}

	public static class PlayerLoop
	{
		public const float DefaultDeltaTime = 1f / 60f;

		public static void RunFrame() { RunFrame(DefaultDeltaTime); }
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Engine.RunFrame();
		}
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}
		public static void RunSeconds(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1E-05f) RunFrame();
		}
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Application.ResetLog();
		}
	}
}
