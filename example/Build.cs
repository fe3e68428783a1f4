// 场景构建的小工具：按 Unity 编辑器里的做法建出画布、UI 元素与摄像机（图片是空白占位）。
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Every builder hands back the new object or component so calls can be nested, for example
	/// Build.Anchor (Build.Text (...).gameObject, ...); the class has no fields and keeps nothing
	/// between calls.
	/// </summary>
	public static class Build
	{
		public static Camera Camera (Color background, Vector3 position)
		{
			var go = new GameObject ("Main Camera", typeof (Camera));
			go.tag = "MainCamera";
			go.transform.position = position;
			var camera = go.GetComponent<Camera> ();
			camera.backgroundColor = background;
			return camera;
		}

		// 根画布（Screen Space Overlay）与事件系统
		public static GameObject Canvas (string name = "Canvas")
		{
			// The EventSystem object is added only while EventSystem.current is null, and its
			// reference is not kept here.
			if (EventSystem.current == null)
				new GameObject ("EventSystem", typeof (EventSystem));
			var go = new GameObject (name, typeof (RectTransform), typeof (Canvas), typeof (GraphicRaycaster));
			var rt = (RectTransform)go.transform;
			// Size and centre follow the screen: a 1080x720 screen gives sizeDelta (1080, 720) at
			// position (540, 360).
			rt.sizeDelta = new Vector2 (Screen.width, Screen.height);
			rt.position = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
			return go;
		}

		public static GameObject UI (string name, Component parent, params Type[] types) => UI (name, parent.gameObject, types);
		public static GameObject UI (string name, GameObject parent, params Type[] types)
		{
			// RectTransform goes first so go.transform can be cast to RectTransform in Canvas,
			// Anchor and Stretch; with no extra types the object gets only the RectTransform.
			var all = new Type[types.Length + 1];
			all [0] = typeof (RectTransform);
			types.CopyTo (all, 1);
			var go = new GameObject (name, all);
			// Passing false keeps the local position, rotation and scale, so the child starts at
			// its parent's origin and not where it was in world space.
			go.transform.SetParent (parent.transform, false);
			return go;
		}

		public static Image Image (string name, GameObject parent) => UI (name, parent, typeof (Image)).GetComponent<Image> ();

		public static Text Text (string name, GameObject parent, string text)
		{
			var t = UI (name, parent, typeof (Text)).GetComponent<Text> ();
			t.text = text;
			// The label takes no raycasts, so a click on a button's text reaches the button's
			// Image.
			t.raycastTarget = false;
			return t;
		}

		// 按钮：Image + Button，label 不为空时带一个子物体 "Text"
		public static Button Button (string name, GameObject parent, string label = null)
		{
			var b = UI (name, parent, typeof (Image), typeof (Button)).GetComponent<Button> ();
			// With a null label the button gets no child, so callers that read GetChild (0) must
			// pass a label.
			if (label != null)
				Text ("Text", b.gameObject, label);
			return b;
		}

		// 锚点与轴心：(0,1) 左上，(0.5,1) 上中，(0,0)-(1,1) 铺满
		public static RectTransform Anchor (GameObject go, Vector2 min, Vector2 max, Vector2 pivot)
		{
			var rt = (RectTransform)go.transform;
			rt.anchorMin = min;
			rt.anchorMax = max;
			rt.pivot = pivot;
			return rt;
		}
		public static RectTransform Stretch (GameObject go) 
		{
			var rt = Anchor (go, Vector2.zero, Vector2.one, new Vector2 (0.5f, 0.5f));
			// Anchors (0,0)-(1,1) with a zero sizeDelta make the rect exactly its parent's size.
			rt.sizeDelta = Vector2.zero;
			return rt;
		}

		public static GameObject Inactive (GameObject go)
		{
			go.SetActive (false);
			return go;
		}

		/// <summary>
		/// Only the name is set; sysSprites in Systems builds names such as split0 and split1
		/// through this.
		/// </summary>
		public static Sprite Sprite (string name) => new Sprite { name = name };
	}
}
