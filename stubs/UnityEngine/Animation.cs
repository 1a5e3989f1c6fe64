// Stand-in for the Unity engine (Animation, Animator, AnimationCurve): values held, Play sets the state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0
	}

	public enum QueueMode
	{
	}

	[Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys { get; set; }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() { keys = new Keyframe[0]; }

		public float Evaluate(float time)
		{
			Keyframe[] k = keys;
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			for (int i = 0; i < k.Length - 1; i++)
			{
				Keyframe a = k[i], b = k[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
				if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
			}
			return k[k.Length - 1].value;
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class Motion : Object { }

	public class AnimationClip : Motion
	{
		readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
		/// <summary>
		/// Every clip lasts one second here, whereas Unity reports the clip's real duration.
		/// </summary>
		public float length { get; } = 1f;
		/// <summary>
		/// Events are only stored and never fire, unlike Unity, which calls the named function when
		/// playback passes the event time.
		/// </summary>
		public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
	}

	public class TrackedReference
	{
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> mStates = new List<AnimationState>();
		AnimationState mPlaying;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return mPlaying != null && mPlaying.enabled; } }

		public AnimationState this[string name] { get { return mStates.FirstOrDefault(s => s.name == name); } }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			mStates.Add(new AnimationState(newName, clip));
		}
		public void RemoveClip(string clipName) { mStates.RemoveAll(s => s.name == clipName); }

		public bool Play() { return clip != null ? Play(clip.name) : mStates.Count > 0 && Play(mStates[0].name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				if (clip == null || clip.name != animation) return false;
				AddClip(clip, animation);
				s = this[animation];
			}
			foreach (AnimationState o in mStates) if (o != s) o.enabled = false;
			s.enabled = true;
			s.time = 0f;
			s.weight = 1f;
			mPlaying = s;
			return true;
		}
		public bool IsPlaying(string name) { return mPlaying != null && mPlaying.enabled && mPlaying.name == name; }
		public void Stop()
		{
			foreach (AnimationState s in mStates) s.enabled = false;
			mPlaying = null;
		}
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// This is empty here, whereas Unity applies the current animation states to the object at
		/// once.
		/// </summary>
		public void Sample() { }

		internal override void EngineTick()
		{
			if (mPlaying == null || !mPlaying.enabled) return;
			mPlaying.time += Time.deltaTime * mPlaying.speed;
			WrapMode w = mPlaying.wrapMode != WrapMode.Default ? mPlaying.wrapMode : wrapMode;
			if (mPlaying.time >= mPlaying.length && w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever)
			{
				mPlaying.enabled = false;
				mPlaying.time = 0f;
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int mName;
		internal float mTime;
		internal float mLength;
		internal bool mLoop;

		public float length { get { return mLength; } }
		public bool loop { get { return mLoop; } }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; set; }
	}

	public enum AnimatorControllerParameterType
	{
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		UnscaledTime = 2
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> mParams = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> mLayers = new Dictionary<int, AnimatorStateInfo>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }
		/// <summary>
		/// This always returns an empty array here, as GetCurrentAnimatorClipInfo does; Unity lists
		/// the controller's parameters and the clips now playing.
		/// </summary>
		public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }

		/// <summary>
		/// This uses string.GetHashCode, which .NET can randomise per process, so an id may change
		/// between runs; Unity's hash for a given name is fixed.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void SetInteger(string name, int value) { mParams[StringToHash(name)] = value; }
		public void SetBool(string name, bool value) { mParams[StringToHash(name)] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return mParams.TryGetValue(id, out object v) && v is bool b && b; }
		/// <summary>
		/// A trigger stays set until ResetTrigger is called, because there are no transitions here
		/// to consume it as Unity does.
		/// </summary>
		public void SetTrigger(string name) { mParams[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { mParams.Remove(StringToHash(name)); }

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			// Each state gets a length of one whatever its clips, so its normalized time grows by
			// deltaTime times speed each tick.
			mLayers[l] = new AnimatorStateInfo { mName = stateNameHash, mTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, mLength = 1f };
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { mLayers.TryGetValue(layerIndex, out AnimatorStateInfo s); return s; }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public void Update(float deltaTime) { Advance(deltaTime); }

		internal override void EngineTick() { Advance(Time.deltaTime); }

		void Advance(float dt)
		{
			foreach (int k in mLayers.Keys.ToArray())
			{
				AnimatorStateInfo s = mLayers[k];
				s.mTime += dt * speed / (s.mLength > 0f ? s.mLength : 1f);
				mLayers[k] = s;
			}
		}
	}

	public class Avatar : Object
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
