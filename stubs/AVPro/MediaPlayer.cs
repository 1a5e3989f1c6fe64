// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo.MediaPlayer): plain, nothing is shown; a played video ends at once.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaControl
	{
		bool IsFinished();
	}

	public class MediaPlayer : MonoBehaviour
	{
		class NullControl : IMediaControl
		{
			internal bool played;

			public bool IsFinished() { return played; }
		}

		readonly NullControl mControl = new NullControl();

		public IMediaControl Control { get { return mControl; } }

		public void Play() { mControl.played = true; }
	}
}
