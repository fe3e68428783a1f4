// Stand-in for UnityEngine's Resources and ResourceRequest, written from this project's callers.
// Prefabs are placeholder JSON trees in Assets/Resources/<path>.json next to the program:
// { "name", "children": [...], "pos": [x,y,z], "mesh": [cx,cy,cz,sx,sy,sz], "color": [r,g,b(,a)],
// "shader": name (default "Standard"), "components": [...], "active": false }.
// A loaded prefab is built once, kept out of the scene (its scripts do not run) and cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal string path;
		internal Type type;
		internal int startFrame;
		Object assetField;
		bool loaded;

		// 未完成时读取 asset 会立即加载（与 Unity 相同）
		public Object asset {
			get {
				if (!loaded) {
					loaded = true;
					assetField = Resources.Load (path, type);
				}
				return assetField;
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();
		static readonly List<ResourceRequest> pending = new List<ResourceRequest> ();

		static Resources ()
		{
			Player.Reset += () => {
				prefabs.Clear ();
				pending.Clear ();
			};
			// 异步加载分两帧完成：先报告一半进度，下一帧载入并完成
			Player.EarlyUpdate += () => {
				foreach (var r in pending.ToList ()) {
					if (Time.frameCount <= r.startFrame)
						continue;
					if (r.progress < 0.5f)
						r.progress = 0.5f;
					else {
						Player.Guard (() => _ = r.asset);
						r.progress = 1;
						r.isDone = true;
						pending.Remove (r);
					}
				}
			};
		}

		public static T Load<T> (string path) where T : Object => (T)Load (path, typeof (T));
		public static Object Load (string path) => Load (path, typeof (Object));
		public static Object Load (string path, Type type)
		{
			var prefab = prefabFor (path);
			if (prefab == null)
				return null;
			if (type.IsInstanceOfType (prefab))
				return prefab;
			// Only JSON prefabs exist here, so a type that is neither a GameObject nor a Component
			// gives null; Unity can also load textures, text and other asset kinds.
			return typeof (Component).IsAssignableFrom (type) ? prefab.GetComponent (type) : null;
		}

		public static ResourceRequest LoadAsync<T> (string path) where T : Object => LoadAsync (path, typeof (T));
		public static ResourceRequest LoadAsync (string path) => LoadAsync (path, typeof (Object));
		public static ResourceRequest LoadAsync (string path, Type type)
		{
			var r = new ResourceRequest { path = path, type = type, startFrame = Time.frameCount };
			pending.Add (r);
			return r;
		}

		/// <summary>
		/// Nothing is unloaded here, and the returned operation is already done; Unity's call frees
		/// unreferenced assets over the following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets () => new AsyncOperation { isDone = true, progress = 1 };

		static GameObject prefabFor (string path)
		{
			if (prefabs.TryGetValue (path, out var cached) && cached)
				return cached;
			var file = Path.Combine (AppContext.BaseDirectory, "Assets", "Resources", path + ".json");
			if (!File.Exists (file))
				return null;
			bool was = Player.building;
			Player.building = true;        // 加载时不调用脚本（Instantiate 之后才开始）
			try {
				using (var doc = JsonDocument.Parse (File.ReadAllText (file)))
					cached = build (doc.RootElement, null);
			} finally {
				Player.building = was;
			}
			Player.Unregister (cached);
			return prefabs [path] = cached;
		}

		static GameObject build (JsonElement node, Transform parent)
		{
			var g = new GameObject (node.TryGetProperty ("name", out var n) ? n.GetString () : "GameObject");
			if (parent != null)
				g.transform.SetParent (parent, false);
			if (node.TryGetProperty ("pos", out var pos))
				g.transform.localPosition = vector (pos, 0);
			if (node.TryGetProperty ("mesh", out var mesh))
				g.AddComponent<MeshRenderer> ().localBox = new Bounds (vector (mesh, 0), vector (mesh, 3));
			if (node.TryGetProperty ("color", out var color) && g.GetComponent<Renderer> () is Renderer r)
				r.material.color = new Color (color [0].GetSingle (), color [1].GetSingle (), color [2].GetSingle (), color.GetArrayLength () > 3 ? color [3].GetSingle () : 1);
			if (node.TryGetProperty ("shader", out var shader) && g.GetComponent<Renderer> () is Renderer rs)
				rs.material.shader = Shader.Find (shader.GetString ());
			if (node.TryGetProperty ("components", out var comps))
				foreach (var c in comps.EnumerateArray ()) {
					var type = findType (c.GetString ());
					if (type == null)
						Debug.LogWarning ("Resources: no component type " + c.GetString ());
					else if (g.GetComponent (type) == null)
						g.AddComponent (type);
				}
			if (node.TryGetProperty ("active", out var active) && active.ValueKind == JsonValueKind.False)
				g.activeSelfField = false;
			if (node.TryGetProperty ("children", out var children))
				foreach (var child in children.EnumerateArray ())
					build (child, g.transform);
			return g;
		}

		static Vector3 vector (JsonElement a, int at) => new Vector3 (a [at].GetSingle (), a [at + 1].GetSingle (), a [at + 2].GetSingle ());

		// 先在 UnityEngine 里找，再到已加载的各程序集里找（如项目自己的 LineController）
		static Type findType (string name) => typeof (Object).Assembly.GetType ("UnityEngine." + name)
			?? AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (name)).FirstOrDefault (t => t != null && typeof (Component).IsAssignableFrom (t));
	}

	public static partial class Player
	{
		// 预制体不属于场景：把整棵树从物体表中拿掉（Roots/AllObjects 看不到，脚本不运行，换场景不销毁）
		internal static void Unregister (GameObject g)
		{
			all.Remove (g);
			foreach (var child in g.transform.children)
				Unregister (child.gameObject);
		}
	}
}
