// Stand-in for Unity's engine: the rendering types (Renderer and its kinds, Material, Shader,
// Texture, Mesh, TextMesh, GUIText, Light, Camera, the legacy particles, Resources). Nothing is
// drawn: they hold what the scripts set so that it can be read back. Camera keeps Unity's
// projection so that ScreenPointToRay and WorldToScreenPoint agree with each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] materials = new Material[1];

		public Material material
		{
			// Reading material here gives the same shared object as sharedMaterial, unlike Unity,
			// which copies a shared material into a new instance for this renderer on first read.
			get { return materials.Length > 0 ? materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material sharedMaterial
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])materials.Clone(); }
			set { materials = (Material[])value.Clone(); }
		}

		void SetFirst(Material m)
		{
			if (materials.Length == 0)
				materials = new Material[1];
			materials[0] = m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// An unknown name still yields a new Shader in this stub, unlike Unity, which returns
			// null when no shader has that name.
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
			colors["_Color"] = Color.white;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		internal Material CopyMaterial()
		{
			Material m = (Material)MemberwiseClone();
			m.colors = new Dictionary<string, Color>(colors);
			m.floats = new Dictionary<string, float>(floats);
			m.textures = new Dictionary<string, Texture>(textures);
			m.offsets = new Dictionary<string, Vector2>(offsets);
			return m;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		/// <summary>
		/// Bounds and normals are never computed in this stub, unlike Unity, which derives them
		/// from the vertices and triangles.
		/// </summary>
		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float orthographicSize = 5;
		/// <summary>Set by the host, as the scene's camera would be.</summary>
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);

		public float aspect
		{
			get { return Screen.width * rect.width / (Screen.height * rect.height); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = ((position.x / Screen.width) - rect.x) / rect.width * 2 - 1;
			float ny = ((position.y / Screen.height) - rect.y) / rect.height * 2 - 1;
			Quaternion rot = transform.rotation;
			if (orthographic)
			{
				Vector3 offset = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0);
				return new Ray(transform.position + rot * offset, rot * Vector3.forward);
			}
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, rot * new Vector3(nx * tan * aspect, ny * tan, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect);
				ny = local.y / orthographicSize;
			}
			else
			{
				float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				nx = local.x / (local.z * tan * aspect);
				ny = local.y / (local.z * tan);
			}
			return new Vector3(((nx + 1) * 0.5f * rect.width + rect.x) * Screen.width,
				((ny + 1) * 0.5f * rect.height + rect.y) * Screen.height, local.z);
		}
	}

	/// <summary>Unity's legacy particle emitter: it counts the particles it has emitted.</summary>
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float maxEnergy = 1;
		public float minEmission;
		public float maxEmission;
		public Vector3 localVelocity;
		public Vector3 worldVelocity;
		public int particleCount;

		public void Emit()
		{
			// Unity emits a random count between minEmission and maxEmission; this stub adds
			// maxEmission, truncated and at least 1.
			particleCount += Math.Max(1, (int)maxEmission);
		}

		public void ClearParticles()
		{
			particleCount = 0;
		}
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public static class Resources
	{
		/// <summary>Art is not shipped: a blank Texture2D named after the path.</summary>
		public static Object Load(string path)
		{
			Texture2D t = new Texture2D();
			t.name = path;
			t.isAsset = true;
			return t;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}
}
