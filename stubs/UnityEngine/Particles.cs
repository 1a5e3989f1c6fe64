// Stand-in for the Unity engine (ParticleSystem): values held, nothing emitted or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool mPlaying;
		bool mPaused;

		public bool loop { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			mPlaying = true;
			mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop(bool withChildren)
		{
			mPlaying = false;
			mPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Pause(bool withChildren)
		{
			mPaused = mPlaying;
			mPlaying = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
		}
		/// <summary>
		/// withChildren is ignored, and a paused system reads as dead here; Unity also counts live
		/// particles.
		/// </summary>
		public bool IsAlive(bool withChildren) { return mPlaying; }

		System.Collections.Generic.IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; }
	}
}
