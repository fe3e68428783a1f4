// Stand-in for UnityEngine.UI (Graphic, Text, Image, RawImage, Mask, Selectable, Button, InputField,
// ScrollRect, GridLayoutGroup, ContentSizeFitter, GraphicRaycaster) and the UnityEngine types Sprite,
// Texture and Canvas: plain .NET, written from this project's callers. UI world position = screen pixels;
// layout runs each frame before the pointer (EventSystem.cs) and in LateUpdate.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Sprite has no members here, so it has no rect, texture or pivot, unlike Unity's.
	/// </summary>
	public class Sprite : Object { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// 画布：根画布（Screen Space Overlay）每帧铺满屏幕
	public class Canvas : Behaviour
	{
		internal static readonly List<Canvas> all = new List<Canvas> ();
		public int sortingOrder { get; set; }
		internal override void OnAdded () => all.Add (this);
		internal override Component CloneComponent ()
		{
			var c = (Canvas)base.CloneComponent ();
			all.Add (c);
			return c;
		}

		// 激活的根画布，按 sortingOrder 由下到上（相同时先建的在下）
		internal static List<Canvas> Roots ()
		{
			all.RemoveAll (c => c.destroyed);
			return all.Where (c => c.isActiveAndEnabled && (c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas> () == null))
				.OrderBy (c => c.sortingOrder).ToList ();
		}

		// 看得见：激活、在激活的画布下、与屏幕相交、没被 Mask 整个裁掉（screen 命令用）
		internal static bool Shown (Component c)
		{
			if (!c || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled || !(c.transform is RectTransform rt))
				return false;
			var canvas = c.GetComponentInParent<Canvas> ();
			var r = rt.ScreenRect;
			if (canvas == null || !canvas.enabled || !showsIn (r, new Rect (0, 0, Screen.width, Screen.height)))
				return false;
			for (var t = c.transform; t != null; t = t.parent) {
				var m = t.gameObject.GetComponent<Mask> ();
				if (m != null && m.enabled && !showsIn (r, ((RectTransform)t).ScreenRect))
					return false;
			}
			return true;
		}
		// 至少有一个像素落在区域里（相邻矩形在浮点误差内的重叠不算）
		static bool showsIn (Rect r, Rect area) => Mathf.Min (r.xMax, area.xMax) - Mathf.Max (r.xMin, area.xMin) >= 1 && Mathf.Min (r.yMax, area.yMax) - Mathf.Max (r.yMin, area.yMin) >= 1;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;

		// 命中：点在自己的矩形内，也在上级每个 Mask 的矩形内
		internal bool Hit (Vector2 p)
		{
			if (rectTransform == null || !rectTransform.ScreenRect.Contains (p))
				return false;
			for (var t = transform; t != null; t = t.parent) {
				var m = t.gameObject.GetComponent<Mask> ();
				if (m != null && m.enabled && !((RectTransform)t).ScreenRect.Contains (p))
					return false;
			}
			return true;
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	// 子物体的显示与点击限于自己的矩形
	public class Mask : MonoBehaviour { }

	public class Text : Graphic
	{
		string textField = "";
		public Text () => color = new Color (0.196f, 0.196f, 0.196f, 1);
		public virtual string text { get => textField; set => textField = value ?? ""; }
		public int fontSize { get; set; } = 14;

		// 估算：汉字等全角字符宽 1 x fontSize，ASCII 宽 0.5 x fontSize；行高 1.15 x fontSize；按矩形宽度折行
		public float preferredWidth => measure (float.MaxValue).widest;
		public float preferredHeight {
			get {
				float w = rectTransform != null ? rectTransform.rect.width : 0;
				return measure (w > 0 ? w : float.MaxValue).lines * fontSize * 1.15f;
			}
		}
		(int lines, float widest) measure (float width)
		{
			if (textField.Length == 0)
				return (0, 0);
			int lines = 0;
			float widest = 0;
			foreach (var para in textField.Split ('\n')) {
				lines++;
				float w = 0;
				foreach (var c in para) {
					float cw = c == '\r' ? 0 : (c < 0x1100 ? 0.5f : 1f) * fontSize;
					if (w > 0 && w + cw > width + 0.01f) {
						lines++;
						w = 0;
					}
					w += cw;
					widest = Mathf.Max (widest, w);
				}
			}
			return (lines, widest);
		}
	}

	public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		Image imageField;
		public bool interactable { get; set; } = true;
		public Image image { get => imageField != null ? imageField : GetComponent<Image> (); set => imageField = value; }
		/// <summary>
		/// Pointer down and up do nothing here, while Unity's Selectable also selects the object in
		/// the event system and updates its transition state.
		/// </summary>
		public virtual void OnPointerDown (PointerEventData eventData) { }
		public virtual void OnPointerUp (PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();

		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable)
				onClick.Invoke ();
		}
		// 副本不带运行时加的监听
		internal override Component CloneComponent ()
		{
			var b = (Button)base.CloneComponent ();
			b.onClick = new ButtonClickedEvent ();
			return b;
		}
	}

	// 输入框：按下获得焦点；改 text 发 onValueChanged；失去焦点（按下别处、回车、停用）发 onEndEdit
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		internal static InputField focused;
		string textField = "";
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent ();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent ();
		public bool isFocused => focused == this;

		public string text {
			get => textField;
			set {
				// The stub applies no characterLimit and no content-type validation, unlike
				// Unity's setter, which trims and validates the value before storing it.
				value = value ?? "";
				if (value == textField)
					return;
				textField = value;
				onValueChanged.Invoke (value);
				UpdateLabel ();
			}
		}

		// 未指定时用 Unity 默认建出的子物体 "Text" 与 "Placeholder"
		void UpdateLabel ()
		{
			var label = textComponent != null ? textComponent : transform.Find ("Text")?.GetComponent<Text> ();
			var hint = placeholder != null ? placeholder : transform.Find ("Placeholder")?.GetComponent<Graphic> ();
			if (label != null)
				label.text = textField;
			if (hint != null)
				hint.enabled = textField.Length == 0;
		}
		void OnEnable () => UpdateLabel ();
		void OnDisable () => DeactivateInputField ();

		public void ActivateInputField ()
		{
			if (!isActiveAndEnabled || !interactable || focused == this)
				return;
			if (focused)
				focused.DeactivateInputField ();
			focused = this;
		}
		public void DeactivateInputField ()
		{
			if (focused != this)
				return;
			focused = null;
			onEndEdit.Invoke (textField);
		}
		public override void OnPointerDown (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				ActivateInputField ();
		}
		// 按下的不是这个输入框时，焦点离开
		internal static void Deselect (GameObject selected)
		{
			if (focused && focused.gameObject != selected)
				focused.DeactivateInputField ();
		}
		internal override Component CloneComponent ()
		{
			var f = (InputField)base.CloneComponent ();
			f.onEndEdit = new SubmitEvent ();
			f.onValueChanged = new OnChangeEvent ();
			return f;
		}
	}

	// 滚动视图：滚轮移动 content；content 停在视口范围内（Elastic 回弹后的位置）
	public class ScrollRect : MonoBehaviour, IScrollHandler
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public float scrollSensitivity { get; set; } = 1;
		Rect view => (viewport != null ? viewport : (RectTransform)transform).ScreenRect;

		// (0,0) 左下，(1,1) 右上
		public Vector2 normalizedPosition {
			get {
				Rect v = view, c = content.ScreenRect;
				return new Vector2 (norm (v.xMin, v.width, c.xMin, c.width), norm (v.yMin, v.height, c.yMin, c.height));
			}
			set {
				if (content == null)
					return;
				Rect v = view, c = content.ScreenRect;
				move (new Vector2 (v.xMin - value.x * (c.width - v.width) - c.xMin, v.yMin - value.y * (c.height - v.height) - c.yMin));
				clamp ();
			}
		}
		static float norm (float vMin, float vSize, float cMin, float cSize) => cSize <= vSize ? (vMin > cMin ? 1 : 0) : (vMin - cMin) / (cSize - vSize);

		/// <summary>
		/// Only the scroll wheel moves the content here; dragging, inertia and scrollbars are not
		/// handled, unlike Unity's ScrollRect.
		/// </summary>
		public virtual void OnScroll (PointerEventData data)
		{
			if (!isActiveAndEnabled || content == null)
				return;
			var d = data.scrollDelta;
			d.y *= -1;
			if (vertical && !horizontal) {
				if (Mathf.Abs (d.x) > Mathf.Abs (d.y))
					d.y = d.x;
				d.x = 0;
			}
			if (horizontal && !vertical) {
				if (Mathf.Abs (d.y) > Mathf.Abs (d.x))
					d.x = d.y;
				d.y = 0;
			}
			move (d * scrollSensitivity);
			clamp ();
		}

		void LateUpdate () => clamp ();
		void move (Vector2 d)
		{
			if (Mathf.Abs (d.x) > 0.001f || Mathf.Abs (d.y) > 0.001f)
				content.position += new Vector3 (d.x, d.y, 0);
		}
		void clamp ()
		{
			if (content == null)
				return;
			Rect v = view, c = content.ScreenRect;
			move (new Vector2 (horizontal ? offset (v.xMin, v.width, c.xMin, c.width, content.pivot.x) : 0,
				vertical ? offset (v.yMin, v.height, c.yMin, c.height, content.pivot.y) : 0));
		}
		// 比视口小：按轴心贴边；比视口大：不留空
		static float offset (float vMin, float vSize, float cMin, float cSize, float pivot)
		{
			if (cSize <= vSize)
				return vMin + (vSize - cSize) * pivot - cMin;
			if (cMin > vMin)
				return vMin - cMin;
			if (cMin + cSize < vMin + vSize)
				return vMin + vSize - cMin - cSize;
			return 0;
		}
	}

	// 参与每帧布局的组件（网格、尺寸适配）：加入与复制时登记
	public abstract class LayoutComponent : MonoBehaviour
	{
		internal override void OnAdded () => UILayout.items.Add (this);
		internal override Component CloneComponent ()
		{
			var c = base.CloneComponent ();
			UILayout.items.Add (c);
			return c;
		}
		void LateUpdate () => SetLayout ();
		internal abstract void SetLayout ();
	}

	// 网格：激活的子物体从左上起逐行排列，列数按宽度（Flexible）
	public class GridLayoutGroup : LayoutComponent
	{
		public Vector2 cellSize { get; set; } = new Vector2 (100, 100);
		public Vector2 spacing { get; set; }

		List<RectTransform> cells => transform.children.Where (t => t.gameObject.activeSelf).OfType<RectTransform> ().ToList ();
		int columns => Mathf.Max (1, Mathf.FloorToInt ((((RectTransform)transform).rect.width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));

		internal override void SetLayout ()
		{
			var list = cells;
			int cols = columns;
			for (int i = 0; i < list.Count; i++) {
				var c = list [i];
				c.anchorMin = c.anchorMax = new Vector2 (0, 1);
				c.sizeDelta = cellSize;
				c.anchoredPosition = new Vector2 ((cellSize.x + spacing.x) * (i % cols) + cellSize.x * c.pivot.x,
					-((cellSize.y + spacing.y) * (i / cols) + cellSize.y * (1 - c.pivot.y)));
			}
		}
		// 最小 / 首选尺寸：宽取一列 / 约平方根列，高取按当前列数的行数
		internal float Preferred (int axis, bool min)
		{
			int n = cells.Count;
			if (n == 0)
				return 0;
			if (axis == 0)
				return (cellSize.x + spacing.x) * (min ? 1 : Mathf.CeilToInt (Mathf.Sqrt (n))) - spacing.x;
			return (cellSize.y + spacing.y) * Mathf.CeilToInt (n / (float)columns) - spacing.y;
		}
	}

	public class ContentSizeFitter : LayoutComponent
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }

		// 先宽后高（文字的高按新宽度折行）
		internal override void SetLayout ()
		{
			var rt = (RectTransform)transform;
			if (horizontalFit != FitMode.Unconstrained)
				rt.sizeDelta += new Vector2 (size (0, horizontalFit) - rt.rect.width, 0);
			if (verticalFit != FitMode.Unconstrained)
				rt.sizeDelta += new Vector2 (0, size (1, verticalFit) - rt.rect.height);
		}
		float size (int axis, FitMode mode)
		{
			float s = 0;
			// Only a Text and a GridLayoutGroup on the same object feed the size here, while
			// Unity's fitter asks every layout element on the object, such as an Image's sprite
			// size or other layout groups.
			var text = GetComponent<Text> ();
			if (text != null && text.enabled && mode == FitMode.PreferredSize)
				s = axis == 0 ? text.preferredWidth : text.preferredHeight;
			var grid = GetComponent<GridLayoutGroup> ();
			if (grid != null && grid.enabled)
				s = Mathf.Max (s, grid.Preferred (axis, mode == FitMode.MinSize));
			return s;
		}
	}

	public class GraphicRaycaster : MonoBehaviour
	{
		// 本画布下被点中的 UI，最上面的在前
		public void Raycast (PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			foreach (var r in InputModule.RaycastAll (eventData.position))
				if (r.gameObject.transform.IsChildOf (transform))
					resultAppendList.Add (r);
		}
	}

	// 布局：根画布铺满屏幕，网格先排（上层先），再按内容定尺寸（深的先），再排一次网格
	internal static class UILayout
	{
		internal static readonly List<Component> items = new List<Component> ();
		static int depth (Transform t) => t.parent == null ? 0 : 1 + depth (t.parent);

		internal static void Run ()
		{
			foreach (var c in Canvas.Roots ())
				if (c.transform.parent == null && c.transform is RectTransform rt) {
					rt.sizeDelta = new Vector2 (Screen.width, Screen.height);
					rt.position = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
				}
			items.RemoveAll (c => c.destroyed);
			var live = items.Where (c => ((Behaviour)c).isActiveAndEnabled).OrderBy (c => depth (c.transform)).ToList ();
			foreach (var g in live.OfType<GridLayoutGroup> ())
				g.SetLayout ();
			foreach (var f in live.OfType<ContentSizeFitter> ().Reverse ())
				f.SetLayout ();
			foreach (var g in live.OfType<GridLayoutGroup> ())
				g.SetLayout ();
		}
	}
}
