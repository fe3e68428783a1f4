// Stand-in for UnityEngine's render, physics and device components (Camera, Renderer, MeshRenderer,
// Material, Shader, RenderTexture (Texture is in UI.cs), Collider, MeshCollider, RaycastHit, Physics, ParticleSystem,
// LineRenderer, Animator, AudioSource): plain .NET, written from this project's callers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera> ();
		static Camera () => Player.Reset += cameras.Clear;

		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f, farClipPlane = 1000;
		public Color backgroundColor = new Color (0.192f, 0.302f, 0.475f, 0);

		internal override void OnAdded () => cameras.Add (this);
		internal override Component CloneComponent ()
		{
			var c = base.CloneComponent ();
			cameras.Add ((Camera)c);
			return c;
		}

		// 第一个挂在激活物体上、标签为 MainCamera 的启用相机；没有则取第一个激活的相机
		public static Camera main {
			get {
				cameras.RemoveAll (c => !c);
				var live = cameras.Where (c => c.isActiveAndEnabled).ToList ();
				// When no enabled camera is tagged MainCamera, this stub falls back to the first
				// active camera, whereas Unity's Camera.main gives null in that case.
				return live.FirstOrDefault (c => c.CompareTag ("MainCamera")) ?? live.FirstOrDefault ();
			}
		}

		public float aspect => Screen.height == 0 ? 1 : Screen.width / (float)Screen.height;
		float tanHalf => Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);

		// 透视投影：屏幕左下为原点，z 为沿相机前方的距离
		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			var local = Quaternion.Inverse (transform.rotation) * (p - transform.position);
			float x = local.x / (local.z * tanHalf * aspect), y = local.y / (local.z * tanHalf);
			return new Vector3 ((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
		}
		Vector3 viewDirection (Vector3 s) => new Vector3 ((s.x / Screen.width * 2 - 1) * tanHalf * aspect, (s.y / Screen.height * 2 - 1) * tanHalf, 1);
		public Vector3 ScreenToWorldPoint (Vector3 s) => transform.position + transform.rotation * (viewDirection (s) * s.z);
		// 射线从近裁剪面出发
		public Ray ScreenPointToRay (Vector3 s)
		{
			var d = transform.rotation * viewDirection (s);
			return new Ray (transform.position + d * nearClipPlane, d);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();
		// 同名返回同一个实例（脚本用 == 比较着色器）
		public static Shader Find (string name)
		{
			if (!shaders.TryGetValue (name, out var s))
				shaders [name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Material (Shader shader)
		{
			this.shader = shader;
			name = "Default-Material";
		}
		public Material (Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color> (source.colors);
		}

		public Color color { get => GetColor ("_Color"); set => SetColor ("_Color", value); }
		public Color GetColor (string property) => colors.TryGetValue (property, out var c) ? c : Color.white;
		public void SetColor (string property, Color c) => colors [property] = c;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		// 盒形网格：物体本地空间里的中心与尺寸（Resources 的占位模型设置）
		internal Bounds localBox;

		internal override void OnAdded () => mats = new[] { new Material (Shader.Find ("Standard")) };
		// 副本各有自己的材质（Unity 在取 material 时为每个渲染器实例化材质）
		internal override Component CloneComponent ()
		{
			var r = (Renderer)base.CloneComponent ();
			r.mats = mats.Select (m => new Material (m)).ToArray ();
			return r;
		}

		public Material material {
			// Unity's material getter makes a copy of the shared material for this renderer on
			// first access; this stub returns the stored instance as is, and materials are copied
			// only when the component is cloned.
			get => mats.Length > 0 ? mats [0] : null;
			set {
				if (mats.Length == 0)
					mats = new Material[1];
				mats [0] = value;
			}
		}
		public Material[] materials { get => (Material[])mats.Clone (); set => mats = (Material[])value.Clone (); }

		// 世界空间的轴对齐包围盒：本地盒的 8 个角经变换后取外包
		public Bounds bounds {
			get {
				var b = new Bounds (transform.TransformPoint (localBox.center), Vector3.zero);
				Vector3 c = localBox.center, e = localBox.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate (transform.TransformPoint (c + new Vector3 ((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public float startWidth = 1, endWidth = 1;
		public bool useWorldSpace = true;

		internal override Component CloneComponent ()
		{
			var l = (LineRenderer)base.CloneComponent ();
			l.points = (Vector3[])points.Clone ();
			return l;
		}

		public int positionCount {
			get => points.Length;
			set => System.Array.Resize (ref points, System.Math.Max (0, value));
		}
		public void SetPosition (int index, Vector3 p) => points [index] = p;
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture (int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			name = "RenderTexture " + width + "x" + height;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		// 包围盒取自同一物体的渲染器
		public Bounds bounds => GetComponent<Renderer> ()?.bounds ?? new Bounds (transform.position, Vector3.zero);
	}

	public class MeshCollider : Collider { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// 激活且启用的碰撞体中最近的命中；射线起点在其盒内的碰撞体不算
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit ();
			float best = Mathf.Infinity;
			foreach (var g in Player.AllObjects ()) {
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0)
					continue;
				foreach (var c in g.components.OfType<Collider> ()) {
					var b = c.bounds;
					// Each collider is tested as a world axis-aligned box taken from its object's
					// renderer, or as a zero-size box at its position without one, not as the
					// collider's real shape as in Unity.
					if (!c.enabled || b.Contains (ray.origin) || !b.IntersectRay (ray, out var d) || d > maxDistance || d >= best)
						continue;
					best = d;
					hit = new RaycastHit { collider = c, point = ray.GetPoint (d), distance = d };
				}
			}
			return hit.collider != null;
		}
		public static bool Raycast (Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast (ray, out _, maxDistance, layerMask);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play and Stop only flip isPlaying here; no particles are emitted or simulated, unlike
		/// Unity.
		/// </summary>
		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		// 当前状态名（Play 设置）
		internal string stateName;
		/// <summary>
		/// Only the state name is stored; no animation is evaluated and speed has no effect, unlike
		/// Unity's Animator.
		/// </summary>
		public void Play (string state) => stateName = state;
	}

	/// <summary>
	/// AudioSource has no members here, so it has no clip, volume or playback, unlike Unity's.
	/// </summary>
	public class AudioSource : Behaviour { }
}
