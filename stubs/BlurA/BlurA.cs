// Stand-in for the blur image effect (UnityStandardAssets.ImageEffects.BlurA): holds its shader; plain, nothing is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurA : MonoBehaviour
	{
		public Shader blurShader;
	}
}
