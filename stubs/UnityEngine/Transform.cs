// Stand-in for UnityEngine's Transform and RectTransform: the hierarchy, local and world
// position/rotation/scale, and the UI layout model (anchors, pivot, sizeDelta), written from this
// project's callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform> ();
		internal Vector3 localPositionField;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyFrom (Transform t)
		{
			localPositionField = t.localPositionField;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}

		public virtual Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
		public Transform parent { get => parentField; set => SetParent (value, true); }
		public int childCount => children.Count;
		public Transform root => parentField == null ? this : parentField.root;
		public Transform GetChild (int i) => children [i];
		/// <summary>
		/// Walks a copy of the children, so a foreach that reparents children still visits every
		/// one of them. Unity's Transform enumerator reads children by index as it goes, so the
		/// same loop there skips some.
		/// </summary>
		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();
		public bool IsChildOf (Transform t) => this == t || (parentField != null && parentField.IsChildOf (t));

		public void SetParent (Transform p) => SetParent (p, true);
		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			var before = gameObject.Behaviours (true).Where (b => b.isActiveAndEnabled).ToList ();
			if (parentField != null)
				parentField.children.Remove (this);
			parentField = p;
			if (p != null)
				p.children.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3 (scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Player.ActiveChanged (gameObject, before);
		}

		// 名称或 "a/b" 路径，含未激活的子物体
		public Transform Find (string path)
		{
			Transform t = this;
			foreach (var part in path.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 position {
			get => parentField == null ? localPosition : parentField.TransformPoint (localPosition);
			set => localPosition = parentField == null ? value : parentField.InverseTransformPoint (value);
		}
		public Quaternion rotation {
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Inverse (parentField.rotation) * value;
		}
		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale (parentField.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint (Vector3 p) => position + rotation * Vector3.Scale (lossyScale, p);
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse (rotation) * (p - position);
			return new Vector3 (v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void Translate (Vector3 v, Space space = Space.Self) => position += space == Space.World ? v : rotation * v;
		public void Rotate (Vector3 euler, Space space = Space.Self)
		{
			var q = Quaternion.Euler (euler);
			if (space == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}
		public void Rotate (float x, float y, float z, Space space = Space.Self) => Rotate (new Vector3 (x, y, z), space);
		public void Rotate (Vector3 axis, float angle, Space space = Space.Self)
		{
			var q = Quaternion.AngleAxis (angle, axis);
			if (space == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}
		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt (Transform target) => LookAt (target.position);
		public void LookAt (Vector3 target)
		{
			var f = (target - position).normalized;
			if (f == Vector3.zero)
				return;
			float yaw = Mathf.Atan2 (f.x, f.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Asin (Mathf.Clamp (f.y, -1, 1)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler (pitch, yaw, 0);
		}
	}

	// UI 元素：localPosition = 父矩形中锚点参考点 + anchoredPosition3D
	public class RectTransform : Transform
	{
		public Vector3 anchoredPosition3D;
		public Vector2 sizeDelta = new Vector2 (100, 100);
		public Vector2 anchorMin = new Vector2 (0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2 (0.5f, 0.5f);
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);

		internal override void CopyFrom (Transform t)
		{
			base.CopyFrom (t);
			if (t is RectTransform r) {
				anchoredPosition3D = r.anchoredPosition3D;
				sizeDelta = r.sizeDelta;
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				pivot = r.pivot;
			}
		}

		Rect parentRect => parentField is RectTransform p ? p.rect : new Rect (0, 0, 0, 0);
		Vector3 anchorReference {
			get {
				var pr = parentRect;
				return new Vector3 (pr.xMin + pr.width * Mathf.Lerp (anchorMin.x, anchorMax.x, pivot.x),
					pr.yMin + pr.height * Mathf.Lerp (anchorMin.y, anchorMax.y, pivot.y), 0);
			}
		}
		public override Vector3 localPosition {
			get => anchorReference + anchoredPosition3D;
			set => anchoredPosition3D = value - anchorReference;
		}
		public Vector2 anchoredPosition {
			get => anchoredPosition3D;
			set => anchoredPosition3D = new Vector3 (value.x, value.y, anchoredPosition3D.z);
		}
		public Rect rect {
			get {
				var pr = parentRect;
				float w = pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float h = pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect (-pivot.x * w, -pivot.y * h, w, h);
			}
		}
		public Vector2 offsetMin {
			get => anchoredPosition - Vector2.Scale (sizeDelta, pivot);
			set {
				var d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale (d, Vector2.one - pivot);
			}
		}
		public Vector2 offsetMax {
			get => anchoredPosition + Vector2.Scale (sizeDelta, Vector2.one - pivot);
			set {
				var d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale (d, pivot);
			}
		}
		// 屏幕上的矩形（UI 的世界坐标即屏幕像素）
		internal Rect ScreenRect {
			get {
				var r = rect;
				var s = lossyScale;
				var p = position;
				return new Rect (p.x + r.xMin * s.x, p.y + r.yMin * s.y, r.width * s.x, r.height * s.y);
			}
		}
	}
}
