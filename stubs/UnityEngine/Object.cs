// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// plain .NET, written from this project's callers. The player (Player.cs) drives the lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool (Object o) => !ReferenceEquals (o, null) && !o.destroyed;
		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed, bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => o is Object other ? this == other : base.Equals (o);
		public override int GetHashCode () => base.GetHashCode ();
		public override string ToString () => name;

		/// <summary>
		/// The delay t is ignored: the object goes at the end of the current frame even when t is
		/// positive, whereas Unity waits t seconds first.
		/// </summary>
		public static void Destroy (Object o, float t = 0) => Player.DestroyLater (o);
		public static void DestroyImmediate (Object o, bool allowDestroyingAssets = false) => Player.Destroy (o);
		public static void DontDestroyOnLoad (Object o) => Player.DontDestroyOnLoad (o);

		public static T Instantiate<T> (T original) where T : Object => Instantiate (original, null);
		public static T Instantiate<T> (T original, Transform parent) where T : Object
		{
			if (original is GameObject go)
				return (T)(Object)go.Clone (parent);
			if (original is Component c)
				return (T)(Object)c.gameObject.Clone (parent).GetComponent (c.GetType ());
			// An Object that is neither a GameObject nor a Component comes back as the same
			// instance rather than a copy, whereas Unity's Instantiate clones it.
			return original;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfField = true;
		public Transform transform { get; private set; }
		public int layer;
		public string tag = "Untagged";

		public GameObject (string name = "GameObject", params Type[] types)
		{
			this.name = name;
			transform = types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			transform.gameObjectField = this;
			components.Add (transform);
			Player.Register (this);
			foreach (var t in types)
				if (t != typeof (RectTransform) && t != typeof (Transform))
					AddComponent (t);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if (activeSelfField == value)
				return;
			var before = Behaviours (true).Where (b => b.isActiveAndEnabled).ToList ();
			activeSelfField = value;
			Player.ActiveChanged (this, before);
		}

		internal IEnumerable<MonoBehaviour> Behaviours (bool deep)
		{
			foreach (var c in components.OfType<MonoBehaviour> ().ToList ())
				yield return c;
			if (deep)
				foreach (var child in transform.children.ToList ())
					foreach (var b in child.gameObject.Behaviours (true))
						yield return b;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public Component AddComponent (Type type)
		{
			if (type == typeof (RectTransform) || type == typeof (Transform))
				return transform;
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObjectField = this;
			components.Add (c);
			c.OnAdded ();
			Player.Added (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public Component GetComponent (Type t) => components.FirstOrDefault (c => t.IsInstanceOfType (c));
		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => GetComponentsInChildren<T> (includeInactive).FirstOrDefault ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			list.AddRange (components.OfType<T> ());
			foreach (var child in transform.children)
				collect (child.gameObject, includeInactive, list);
			return list.ToArray ();
		}
		// 从自身开始找（脚本常在隐藏的按钮上取它的文字），跳过自己被关掉（activeSelf 为 false）的子物体，除非 includeInactive
		static void collect<T> (GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeSelf)
				return;
			list.AddRange (g.components.OfType<T> ());
			foreach (var child in g.transform.children)
				collect (child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T> ()
		{
			for (var t = transform; t != null; t = t.parent) {
				var c = t.gameObject.GetComponent<T> ();
				if (c != null)
					return c;
			}
			return default (T);
		}

		public bool CompareTag (string t) => tag == t;

		/// <summary>
		/// Receivers are called even when this object is inactive, whereas Unity sends no messages
		/// to inactive objects.
		/// </summary>
		public void SendMessage (string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ()) {
				var m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null)
					continue;
				found = true;
				m.Invoke (b, m.GetParameters ().Length == 0 ? null : new[] { value });
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage (string method, SendMessageOptions options) => SendMessage (method, null, options);

		public static GameObject Find (string path)
		{
			var parts = path.TrimStart ('/').Split ('/');
			foreach (var root in Player.Roots ()) {
				if (!root.activeSelf)
					continue;
				if (parts.Length == 1) {
					var hit = findDeep (root, parts [0]);
					if (hit != null)
						return hit;
				} else if (root.name == parts [0]) {
					var t = root.transform.Find (string.Join ("/", parts.Skip (1)));
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
			}
			return null;
		}
		static GameObject findDeep (GameObject g, string name)
		{
			if (!g.activeSelf)
				return null;
			if (g.name == name)
				return g;
			foreach (var c in g.transform.children) {
				var hit = findDeep (c.gameObject, name);
				if (hit != null)
					return hit;
			}
			return null;
		}

		// Instantiate：深拷贝整棵树与其组件，组件里指向树内物体的引用改指副本
		internal GameObject Clone (Transform parent)
		{
			var map = new Dictionary<Object, Object> ();
			var copy = cloneTree (this, map);
			foreach (var pair in map.ToList ())
				if (pair.Key is Component)
					((Component)pair.Value).Remap (map);
			if (parent != null)
				copy.transform.SetParent (parent, false);
			else {
				copy.transform.localPosition = transform.position;
				copy.transform.localRotation = transform.rotation;
			}
			copy.name = name + "(Clone)";
			Player.Instantiated (copy);
			return copy;
		}
		static GameObject cloneTree (GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject (src.name, src.transform is RectTransform ? new[] { typeof (RectTransform) } : new Type[0]);
			g.activeSelfField = src.activeSelfField;
			g.layer = src.layer;
			g.tag = src.tag;
			map [src] = g;
			g.transform.CopyFrom (src.transform);
			map [src.transform] = g.transform;
			foreach (var c in src.components.Skip (1)) {
				var cc = c.CloneComponent ();
				cc.gameObjectField = g;
				g.components.Add (cc);
				map [c] = cc;
			}
			foreach (var child in src.transform.children) {
				var cg = cloneTree (child.gameObject, map);
				cg.transform.parentField = g.transform;
				g.transform.children.Add (cg.transform);
			}
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;
		public GameObject gameObject => gameObjectField;
		public Transform transform => gameObjectField.transform;
		public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
		public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }

		internal virtual void OnAdded () { }
		// 副本：先浅拷贝，再由各组件自行复制内部状态（事件等）
		internal virtual Component CloneComponent () => (Component)MemberwiseClone ();
		/// <summary>
		/// Together with the shallow MemberwiseClone, this carries every instance field of the
		/// script into the clone, private and non-serialized ones included. Unity's Instantiate
		/// copies only serialized fields and leaves the rest at their initial values.
		/// </summary>
		internal void Remap (Dictionary<Object, Object> map)
		{
			for (var t = GetType (); t != typeof (Component) && t != typeof (Behaviour) && t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var v = f.GetValue (this);
					if (v is Object o && map.TryGetValue (o, out var n))
						f.SetValue (this, n);
					else if (v is IList list && (f.FieldType.IsArray || f.FieldType.IsGenericType) && list.Cast<object> ().Any (x => x is Object xo && map.ContainsKey (xo))) {
						var copy = f.FieldType.IsArray ? (IList)((Array)list).Clone () : (IList)Activator.CreateInstance (f.FieldType, list);
						for (int i = 0; i < copy.Count; i++)
							if (copy [i] is Object xo && map.TryGetValue (xo, out var xn))
								copy [i] = xn;
						f.SetValue (this, copy);
					}
				}
		}

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public Component GetComponent (Type t) => gameObject.GetComponent (t);
		public T[] GetComponents<T> () => gameObject.GetComponents<T> ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => gameObject.GetComponentInChildren<T> (includeInactive);
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) => gameObject.GetComponentsInChildren<T> (includeInactive);
		public T GetComponentInParent<T> () => gameObject.GetComponentInParent<T> ();
		public void SendMessage (string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage (method, value, options);
		public bool CompareTag (string t) => gameObject.CompareTag (t);
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		public bool enabled {
			get => enabledField;
			set {
				if (enabledField == value)
					return;
				enabledField = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
					Player.EnabledChanged (mb, value);
			}
		}
		public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine> ();

		internal override Component CloneComponent ()
		{
			var c = (MonoBehaviour)base.CloneComponent ();
			typeof (MonoBehaviour).GetField ("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (c, new List<Coroutine> ());
			c.awoken = c.started = false;
			return c;
		}

		/// <summary>
		/// A coroutine starts and runs to its first yield even when the object is inactive, whereas
		/// Unity refuses to start one there and logs an error. Here ready then marks it done at the
		/// next resume, so it never continues.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine) => Player.StartCoroutine (this, routine);
		public void StopCoroutine (Coroutine c)
		{
			if (c != null)
				c.done = true;
		}
		public void StopCoroutine (IEnumerator routine)
		{
			foreach (var c in coroutines)
				if (c.stack.Contains (routine))
					c.done = true;
		}
		public void StopAllCoroutines ()
		{
			foreach (var c in coroutines)
				c.done = true;
		}
	}
}
