// Stand-in for the Unity engine (AudioSource, AudioListener): values held, nothing heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool mPlaying;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public bool isPlaying { get { return mPlaying; } }

		public void Play() { mPlaying = true; time = 0f; }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void UnPause() { mPlaying = true; }

		internal override void EngineTick()
		{
			if (!mPlaying) return;
			time += Time.deltaTime * pitch;
			// Only a timer runs here and no sound is made, so a source with no clip stops at the
			// next tick.
			if (!loop && (clip == null || time >= clip.length)) mPlaying = false;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
