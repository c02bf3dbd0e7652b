// Stand-in for the Unity engine (not the real engine): rendering placeholders that keep state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		float customAspect; // 0: the screen's

		public float aspect
		{
			get { return customAspect > 0f ? customAspect : Screen.width / (float)Screen.height; }
			set { customAspect = value; }
		}

		// The first enabled camera on an active scene object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.ActiveSceneObjects())
				{
					if (go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Material[] m_Materials = { new Material("Default-Material") };
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// As Unity: reading materials gives this renderer its own copies, "(Instance)", once.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
					instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); instanced = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		// No mesh: a unit cube around the object, carried into world space.
		public Bounds bounds { get { return Shapes.WorldBox(transform, Vector3.zero, Vector3.one); } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		internal Material() { }
		internal Material(string name) { m_Name = name; }
		public Material(Material source)
		{
			m_Name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object
	{
		internal Texture() { }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static FogMode fogMode;

		internal static void Reset()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogMode = FogMode.ExponentialSquared;
		}

		static RenderSettings() { Reset(); }
	}

	public sealed class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void StopPlayback() { }
	}
}
