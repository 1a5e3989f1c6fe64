// Stand-in for the Unity engine (ParticleSystem): values held, nothing emitted or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool mPlaying;
		bool mPaused;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public bool isPlaying { get { return mPlaying; } }
		public bool isPaused { get { return mPaused; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			mPlaying = true;
			mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			mPlaying = false;
			mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			mPaused = mPlaying;
			mPlaying = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
		}
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { time = t; }
		public void Simulate(float t, bool withChildren) { time = t; }
		public void Simulate(float t, bool withChildren, bool restart) { time = t; }
		public bool IsAlive() { return mPlaying; }
		public bool IsAlive(bool withChildren) { return mPlaying; }

		System.Collections.Generic.IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; }
		public Mesh mesh { get; set; }
	}
}
