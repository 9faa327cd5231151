// Stand-in for the Unity engine: meshes, materials and shaders keep their data; drawing draws nothing.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		int[] triangles_ = new int[0];

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles_ = new int[0];
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			triangles_ = triangles;
		}

		public void SetTriangles(List<int> triangles, int submesh)
		{
			triangles_ = triangles.ToArray();
		}

		public void MarkDynamic()
		{
		}

		public void Optimize()
		{
		}

		public void RecalculateBounds()
		{
		}
	}

	public sealed class Shader : Object
	{
		static readonly List<Shader> shaders_ = new List<Shader>();
		static readonly Dictionary<string, int> Queues = new Dictionary<string, int> { { "Background", 1000 }, { "Geometry", 2000 }, { "AlphaTest", 2450 }, { "Transparent", 3000 }, { "Overlay", 4000 } };

		public int renderQueue { get; private set; }

		// Made from a shader's source text: its name and queue are read from it.
		internal Shader(string code)
		{
			name = Regex.Match(code, @"Shader\s*['""]([^'""]*)['""]").Groups[1].Value;
			Match queue = Regex.Match(code, @"['""]Queue['""]\s*=\s*['""](\w+)([+-]\d+)?['""]");
			renderQueue = queue.Success ? Queues[queue.Groups[1].Value] + (queue.Groups[2].Success ? int.Parse(queue.Groups[2].Value) : 0) : 2000;
			shaders_.Add(this);
		}

		// No built-in shaders here: only those made at run time are found.
		public static Shader Find(string name) => shaders_.Find(s => s.name == name);
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties_;

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
			properties_ = new Dictionary<string, object>();
		}

		public Material(Material source)
		{
			shader = source.shader;
			properties_ = new Dictionary<string, object>(source.properties_);
		}

		public Material(string contents) : this(new Shader(contents))
		{
		}

		public Texture mainTexture
		{
			get => properties_.TryGetValue("_MainTex", out object texture) ? (Texture)texture : null;
			set => properties_["_MainTex"] = value;
		}

		public void SetFloat(string name, float value) => properties_[name] = value;
		public void SetInt(string name, int value) => properties_[name] = value;
		public void SetColor(string name, Color value) => properties_[name] = value;
		public void SetVector(string name, Vector4 value) => properties_[name] = value;
		public void SetMatrix(string name, Matrix4x4 value) => properties_[name] = value;
		public void SetTexture(string name, Texture value) => properties_[name] = value;
		public void SetBuffer(string name, ComputeBuffer value) => properties_[name] = value;

		public bool SetPass(int pass) => true;
	}

	// No font data here: the framework measures text itself.
	public sealed class Font : Object
	{
		public int ascent { get; }
		public int lineHeight { get; }
		public int fontSize { get; }
	}

	public sealed class ComputeBuffer
	{
	}

	public sealed class Camera : Component
	{
		// No camera is in the scene.
		public static Camera main => null;

		public void Render()
		{
		}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
		}
	}

	public static class GL
	{
		public const int TRIANGLES = 4;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadPixelMatrix()
		{
		}

		public static void Viewport(Rect pixelRect)
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}
}
