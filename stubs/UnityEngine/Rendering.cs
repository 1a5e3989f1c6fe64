// Stand-in for the Unity engine (Renderer, Material, Camera, Light): values held, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null) return;
			shader = source.shader;
			foreach (KeyValuePair<string, object> kv in source.mValues) mValues[kv.Key] = kv.Value;
			renderQueue = source.renderQueue;
		}
		Material() { }

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T def) { return mValues.TryGetValue(key, out object v) && v is T t ? t : def; }
		/// <summary>
		/// Always true here; Unity returns whether the material's shader has a property of that
		/// name.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public void SetColor(string propertyName, Color color) { mValues[propertyName] = color; }
		/// <summary>
		/// An unset property reads as white here; Unity returns the value the material holds from
		/// its shader.
		/// </summary>
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { mValues[propertyName] = value; }
		/// <summary>
		/// IDs are stored under keys apart from names, so a value set by ID is not seen by name; in
		/// Unity a name and its Shader.PropertyToID number are one property.
		/// </summary>
		public void SetFloat(int nameID, float value) { mValues["#" + nameID] = value; }
		public void SetVector(int nameID, Vector4 vector) { mValues["#" + nameID] = vector; }
		public void SetTexture(string propertyName, Texture texture) { mValues[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (KeyValuePair<string, object> kv in mat.mValues) mValues[kv.Key] = kv.Value; }
	}

	public class Renderer : Component
	{
		Material[] mMaterials = new Material[0];

		public Material material
		{
			get
			{
				if (mMaterials.Length == 0) return null;
				if (mMaterials[0] != null && !mInstanced) { mMaterials[0] = new Material(mMaterials[0]); mInstanced = true; }
				return mMaterials[0];
			}
			set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; mInstanced = true; }
		}
		bool mInstanced;
		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; mInstanced = false; }
		}
		/// <summary>
		/// The getter copies the array but shares its Material objects; Unity's materials getter
		/// hands back an instanced copy of each.
		/// </summary>
		public Material[] materials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = value ?? new Material[0]; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class LineRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public class Camera : Behaviour
	{
		public Camera() { }

		public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera))) l.Add((Camera)o);
				return l.ToArray();
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		/// <summary>
		/// Setting aspect does nothing here; in Unity the set value holds until ResetAspect.
		/// </summary>
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { } }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { } }
		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			if (orthographic)
				return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (local.z == 0f ? 1f : Math.Abs(local.z));
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(pixelWidth > 0 ? (position.x - pixelRect.x) / pixelWidth : 0f, pixelHeight > 0 ? (position.y - pixelRect.y) / pixelHeight : 0f, position.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float z = position.z;
			Vector3 local;
			if (orthographic)
				local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, z);
			else
			{
				float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
				local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, z);
			}
			return transform.TransformPoint(local);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
	}

	public class Light : Behaviour
	{
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 unless code sets them; Unity's width and height are read-only and
		/// report the real window.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 96f;
		public static int sleepTimeout { get; set; }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
