// Stand-in for Unity's render, audio and effect components: they keep their settings; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width = 1, height = 1;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		/// <summary>
		/// Out-of-range coordinates give Color.clear here, whereas Unity clamps or repeats them by
		/// the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
		public void Apply() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		/// <summary>
		/// Texture offsets are not copied, unlike Unity, which copies every property.
		/// </summary>
		public Material(Material source)
		{
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
			name = source.name;
		}
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		/// <summary>
		/// Only "_Color" is stored and any other property name is ignored.
		/// </summary>
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		// the copies this renderer made, as Unity makes one the first time material(s) is read; a clone makes its own
		readonly List<Material> own = new List<Material>();
		public bool enabled = true;
		Material Own(int i)
		{
			if (mats[i] != null && !own.Contains(mats[i])) { mats[i] = new Material(mats[i]); own.Add(mats[i]); }
			return mats[i];
		}
		public Material material { get { return mats.Length > 0 ? Own(0) : null; } set { sharedMaterial = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material[] materials { get { for (int i = 0; i < mats.Length; i++) Own(i); return mats; } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { materials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5f; }
	public class LineRenderer : Renderer { }

	public class Mesh : Object
	{
		// as in Unity, the arrays go in and come out as copies
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		int[] tris = new int[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		/// <summary>
		/// Normals become zero vectors here instead of being computed from the triangles.
		/// </summary>
		public void RecalculateNormals() { if (norms.Length != verts.Length) norms = new Vector3[verts.Length]; }
		public void RecalculateBounds() { }
		/// <summary>
		/// Colors are kept here, whereas Unity's Clear also drops them.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int start = v.Count;
				// Only positions and triangles are merged; normals, uv and colors are left out,
				// unlike Unity.
				foreach (Vector3 p in c.mesh.vertices) v.Add(c.transform.MultiplyPoint3x4(p));
				foreach (int i in c.mesh.triangles) t.Add(start + i);
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		Mesh own;
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get
			{
				if (own == null)
				{
					own = new Mesh();
					if (sharedMesh != null)
					{
						own.vertices = (Vector3[])sharedMesh.vertices.Clone();
						own.normals = (Vector3[])sharedMesh.normals.Clone();
						own.triangles = (int[])sharedMesh.triangles.Clone();
						own.uv = (Vector2[])sharedMesh.uv.Clone();
						own.colors = (Color[])sharedMesh.colors.Clone();
					}
					sharedMesh = own;
				}
				return own;
			}
			set { own = value; sharedMesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		/// <summary>
		/// The first camera built becomes main here, whereas Unity looks for an enabled camera
		/// tagged MainCamera.
		/// </summary>
		public Camera() { if (main == null) main = this; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class Projector : Behaviour { public float nearClipPlane = 0.1f, farClipPlane = 100f, aspectRatio = 1f, orthographicSize = 1f; }

	public class ParticleSystem : Component
	{
		public float startSize = 1f, startLifetime = 5f, emissionRate = 10f, duration = 5f, startSpeed = 5f, gravityModifier;
		public bool enableEmission = true, loop = true;
		public Color startColor = Color.white;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public class Sprite : Object { }

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class Animation : Behaviour
	{
		bool playing;
		public WrapMode wrapMode;
		public bool isPlaying { get { return playing; } }
		public bool Play() { playing = true; return true; }
		public void Stop() { playing = false; }
	}

	public class AudioClip : Object { public float length = 1f; }

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, dopplerLevel = 1f, time;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get { return playing && enabled; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public static class RenderSettings
	{
		public static Material skybox = new Material();
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class TerrainData : Object { public PhysicMaterial physicMaterial = new PhysicMaterial(); }
	public class Terrain : Component { public TerrainData terrainData = new TerrainData(); }

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}
}
