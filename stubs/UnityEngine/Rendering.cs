// Stand-in for the Unity engine's rendering side: renderers, meshes, materials, textures, cameras, screen and device facts (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public class Mesh : Object
	{
		internal Mesh() { }

		public Bounds bounds { get; set; }
		/// <summary>
		/// The vertices, uv and triangles getters hand back the stored array itself, so changing
		/// its elements changes the mesh, and Copy shares these arrays with the new mesh; Unity
		/// instead returns a fresh copy of the array on each read.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", bounds = bounds, vertices = vertices, uv = uv, triangles = triangles };
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sByName = new Dictionary<string, Shader>();

		internal Shader() { }

		public int maximumLOD { get; set; } = -1;

		public static Shader Find(string name)
		{
			if (name == null) return null;
			// Any non-null name yields a shader here: an unknown or destroyed one is made and
			// cached under that name, while Unity's Shader.Find gives null for a shader it cannot
			// find.
			if (!sByName.TryGetValue(name, out Shader shader) || shader.destroyed)
				sByName[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		[NonSerialized] internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		[NonSerialized] internal Dictionary<string, float> floats = new Dictionary<string, float>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		internal Material Copy()
		{
			var m = new Material(shader) { name = name + " (Instance)", mainTexture = mainTexture };
			foreach (var pair in colors) m.colors[pair.Key] = pair.Value;
			foreach (var pair in floats) m.floats[pair.Key] = pair.Value;
			return m;
		}
	}

	public class Texture : Object
	{
		internal Texture() { }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		internal int width, height;
		internal TextureFormat format;
		internal Color[] pixels = new Color[0];
		internal int applyCount;

		internal Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[Math.Max(0, width * height)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			// Coordinates outside the texture are silently dropped in this stub; Unity clamps or
			// repeats them according to the texture's wrap mode.
			if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
		}
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels: size of data to be set was not correct.");
			Array.Copy(colors, pixels, colors.Length);
		}
		/// <summary>
		/// Only counts the calls, and nothing is uploaded, unlike Unity, where Apply sends the
		/// pixels set so far to the GPU.
		/// </summary>
		public void Apply() { applyCount++; }
	}

	public class Renderer : Component
	{
		Material[] mMaterials = new Material[0];
		[NonSerialized] bool mOwnsFirst;

		internal Renderer() { }

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapTilingOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = value != null ? (Material[])value.Clone() : new Material[0]; mOwnsFirst = false; }
		}

		// The renderer's own copy of its first material, made on first use.
		public Material material
		{
			get
			{
				if (!mOwnsFirst || mMaterials.Length == 0 || mMaterials[0] == null)
				{
					Material shared = mMaterials.Length > 0 ? mMaterials[0] : null;
					Material own = shared != null ? shared.Copy() : new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse (Instance)" };
					if (mMaterials.Length == 0) mMaterials = new Material[1];
					mMaterials[0] = own;
					mOwnsFirst = true;
				}
				return mMaterials[0];
			}
			set
			{
				if (mMaterials.Length == 0) mMaterials = new Material[1];
				mMaterials[0] = value;
				mOwnsFirst = true;
			}
		}

		internal virtual Mesh BoundsMesh() { return null; }
		internal Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh();
				return mesh != null ? Physics.ToWorld(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal MeshRenderer() { }

		internal override Mesh BoundsMesh() { return GetComponent<MeshFilter>()?.sharedMesh; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal SkinnedMeshRenderer() { }

		public Mesh sharedMesh { get; set; }

		internal override Mesh BoundsMesh() { return sharedMesh; }
	}

	public class MeshFilter : Component
	{
		[NonSerialized] bool mOwnsMesh;

		internal MeshFilter() { }

		public Mesh sharedMesh { get; set; }

		// The filter's own copy of its mesh, made on first use.
		public Mesh mesh
		{
			get
			{
				if (!mOwnsMesh || sharedMesh == null)
				{
					sharedMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
					mOwnsMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; mOwnsMesh = true; }
		}
	}

	public class Camera : Behaviour
	{
		internal float nearClipPlane = 0.3f;
		internal float orthographicSize = 5f;

		internal Camera() { }

		public float fieldOfView { get; set; } = 60f;
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool orthographic { get; set; }
		/// <summary>
		/// Both sizes come straight from Screen as floats and ignore any viewport; Unity's
		/// pixelWidth and pixelHeight are ints that follow the camera's viewport rect.
		/// </summary>
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components)
					{
						if (!(c is Camera cam) || cam.destroyed || !cam.enabled) continue;
						if (go.tag == "MainCamera") return cam;
						if (first == null) first = cam;
					}
				}
				// When no enabled camera is tagged MainCamera this stub still returns the first
				// enabled camera found, whereas Unity's Camera.main gives null then.
				return first;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float Aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }
		float TanHalfFov { get { return MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			float x = pixelWidth > 0f ? position.x / pixelWidth * 2f - 1f : 0f;
			float y = pixelHeight > 0f ? position.y / pixelHeight * 2f - 1f : 0f;
			if (orthographic)
			{
				Vector3 local = new Vector3(x * orthographicSize * Aspect, y * orthographicSize, nearClipPlane);
				return new Ray(t.position + t.rotation * local, t.rotation * Vector3.forward);
			}
			Vector3 dir = new Vector3(x * TanHalfFov * Aspect, y * TanHalfFov, 1f);
			return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
		}
		public Ray ScreenPointToRay(Vector2 position) { return ScreenPointToRay(new Vector3(position.x, position.y, 0f)); }

		// x, y in pixels from the bottom left; z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float x, y;
			if (orthographic)
			{
				x = local.x / (orthographicSize * Aspect);
				y = local.y / orthographicSize;
			}
			else
			{
				float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
				x = local.x / (z * TanHalfFov * Aspect);
				y = local.y / (z * TanHalfFov);
			}
			return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
		}
	}

	public class Light : Behaviour
	{
		internal Light() { }
	}

	public class GUIElement : Behaviour
	{
		internal GUIElement() { }
	}

	public class GUIText : GUIElement
	{
		internal GUIText() { }

		public Vector2 pixelOffset { get; set; }
		public string text { get; set; } = "";
	}

	public class GUITexture : GUIElement
	{
		internal GUITexture() { }
	}

	public class ParticleSystem : Component
	{
		internal ParticleSystem() { }

		public bool enableEmission { get; set; } = true;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 960 by 640 unless SetSize changes it; Unity reports the real window or display
		/// size.
		/// </summary>
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		public static int sleepTimeout { get; set; } = -2;

		internal static void SetSize(int w, int h) { width = w; height = h; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	// The device's figures: by default a "PC" model with an Adreno (TM) 305 GPU of 512 MB, a fill rate of 4000,
	// shader level 30, 4 cores and 1024 MB of memory; EngineHost.SetDevice sets others.
	public static class SystemInfo
	{
		public static string deviceModel { get; internal set; }
		public static string graphicsDeviceName { get; internal set; }
		public static int graphicsMemorySize { get; internal set; }
		public static int graphicsPixelFillrate { get; internal set; }
		public static int graphicsShaderLevel { get; internal set; }
		public static int processorCount { get; internal set; }
		public static int systemMemorySize { get; internal set; }

		static SystemInfo() { Reset(); }

		internal static void Reset() { Set("PC", "Adreno (TM) 305", 512, 4000, 30, 4, 1024); }

		internal static void Set(string model, string gpu, int gpuMemory, int fillrate, int shaderLevel, int cores, int memory)
		{
			deviceModel = model;
			graphicsDeviceName = gpu;
			graphicsMemorySize = gpuMemory;
			graphicsPixelFillrate = fillrate;
			graphicsShaderLevel = shaderLevel;
			processorCount = cores;
			systemMemorySize = memory;
		}
	}

	public static class QualitySettings
	{
		static readonly string[] sNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int currentLevel = (int)QualityLevel.Good;

		public static string[] names { get { return (string[])sNames.Clone(); } }

		public static void SetQualityLevel(int index) { currentLevel = Mathf.Clamp(index, 0, sNames.Length - 1); }
	}
}
