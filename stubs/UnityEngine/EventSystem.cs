// Stand-in for UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult, the pointer handler
// interfaces) and for its StandaloneInputModule: each frame (Player.EarlyUpdate) the player's mouse is
// raycast against the UI and enter/exit, down/up/click and scroll are sent as Unity's ExecuteEvents does.
// Plain .NET, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter (PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit (PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick (PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll (PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The event system passed in is dropped here, while Unity's BaseEventData keeps it and
		/// uses it for currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData (EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData (EventSystem eventSystem) : base (eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public List<GameObject> hovered = new List<GameObject> ();
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public Vector2 screenPosition;
		public int depth, sortingOrder, index;
		public bool isValid => gameObject != null;
	}

	public class EventSystem : MonoBehaviour
	{
		internal static readonly List<EventSystem> all = new List<EventSystem> ();
		public static EventSystem current => all.FirstOrDefault (e => e && e.isActiveAndEnabled);
		internal override void OnAdded () => all.Add (this);
		internal override Component CloneComponent ()
		{
			var c = (EventSystem)base.CloneComponent ();
			all.Add (c);
			return c;
		}
		public bool IsPointerOverGameObject () => InputModule.Hovered != null;
		/// <summary>
		/// The pointer id is ignored here, so any id reports whether the mouse is over UI, unlike
		/// Unity, which checks the pointer with that id.
		/// </summary>
		public bool IsPointerOverGameObject (int pointerId) => IsPointerOverGameObject ();
	}

	// 输入模块：把玩家的鼠标（Input）交给 UI
	internal static class InputModule
	{
		static PointerEventData[] data;
		internal static GameObject Hovered => data [0].pointerEnter ? data [0].pointerEnter : null;

#pragma warning disable CA2255 // 程序集载入时挂到每帧一次，Player.Restart 后仍在
		[ModuleInitializer]
		internal static void Init ()
		{
			Player.EarlyUpdate += Process;
			Player.Reset += Clear;
			Clear ();
		}
#pragma warning restore CA2255
		static void Clear ()
		{
			data = new PointerEventData[3];
			for (int b = 0; b < 3; b++)
				data [b] = new PointerEventData (null) { button = (PointerEventData.InputButton)b };
			EventSystem.all.Clear ();
			Canvas.all.Clear ();
			UILayout.items.Clear ();
			InputField.focused = null;
		}

		/// <summary>
		/// This runs every frame whether or not any EventSystem exists or is enabled, unlike Unity,
		/// where UI gets no pointer events without an active EventSystem and input module.
		/// </summary>
		static void Process ()
		{
			UILayout.Run ();
			Vector2 pos = Input.mousePosition;
			var hits = RaycastAll (pos);
			var over = hits.Count > 0 ? hits [0].gameObject : null;
			foreach (var d in data) {
				d.position = pos;
			}
			EnterExit (data [0], over);
			for (int b = 0; b < 3; b++) {
				if (Input.down [b])
					Press (data [b], over);
				if (Input.up [b])
					Release (data [b], over);
			}
			if (Input.mouseScrollDelta != Vector2.zero) {
				var d = data [0];
				d.scrollDelta = Input.mouseScrollDelta;
				Execute<IScrollHandler> (Handler<IScrollHandler> (over), h => h.OnScroll (d));
			}
			if (InputField.focused && Input.keysDown.Contains (KeyCode.Return))
				InputField.focused.DeactivateInputField ();
		}

		static void Press (PointerEventData d, GameObject over)
		{
			d.pressPosition = d.position;
			InputField.Deselect (Handler<Selectable> (over));
			var pressed = Handler<IPointerDownHandler> (over);
			Execute<IPointerDownHandler> (pressed, h => h.OnPointerDown (d));
			if (pressed == null)
				pressed = Handler<IPointerClickHandler> (over);
			d.pointerPress = pressed;
		}

		// 抬起发给按下的物体；只有抬起时仍在同一物体上才算点击
		static void Release (PointerEventData d, GameObject over)
		{
			var pressed = d.pointerPress;
			Execute<IPointerUpHandler> (pressed, h => h.OnPointerUp (d));
			if (pressed && pressed == Handler<IPointerClickHandler> (over))
				Execute<IPointerClickHandler> (pressed, h => h.OnPointerClick (d));
			d.pointerPress = null;
		}

		// 离开：旧物体到共同祖先（不含）；进入：新物体到共同祖先（不含）
		static void EnterExit (PointerEventData d, GameObject enter)
		{
			if (!enter || !d.pointerEnter) {
				foreach (var g in d.hovered.ToList ())
					Execute<IPointerExitHandler> (g, h => h.OnPointerExit (d));
				d.hovered.Clear ();
				if (!enter) {
					d.pointerEnter = null;
					return;
				}
			}
			if (d.pointerEnter == enter)
				return;
			var common = Common (d.pointerEnter, enter);
			if (d.pointerEnter)
				for (var t = d.pointerEnter.transform; t != null && t != common; t = t.parent) {
					Execute<IPointerExitHandler> (t.gameObject, h => h.OnPointerExit (d));
					d.hovered.Remove (t.gameObject);
				}
			d.pointerEnter = enter;
			for (var t = enter.transform; t != null && t != common; t = t.parent) {
				Execute<IPointerEnterHandler> (t.gameObject, h => h.OnPointerEnter (d));
				d.hovered.Add (t.gameObject);
			}
		}
		static Transform Common (GameObject a, GameObject b)
		{
			if (!a || !b)
				return null;
			for (var t = a.transform; t != null; t = t.parent)
				if (b.transform.IsChildOf (t))
					return t;
			return null;
		}

		// 像 ExecuteEvents：只发给激活且启用的组件；异常像 Unity 一样打印后继续
		static IEnumerable<T> Handlers<T> (GameObject go) => go.components.Where (c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T> ();
		static void Execute<T> (GameObject go, Action<T> f)
		{
			if (!go)
				return;
			foreach (var h in Handlers<T> (go).ToList ())
				Player.Guard (() => f (h));
		}
		static GameObject Handler<T> (GameObject go)
		{
			for (var t = go ? go.transform : null; t != null; t = t.parent)
				if (Handlers<T> (t.gameObject).Any ())
					return t.gameObject;
			return null;
		}

		// 屏幕点下的 UI，最上面的在前：sortingOrder 高的画布在上，同一画布里后画的（靠后的兄弟、更深的子物体）在上
		internal static List<RaycastResult> RaycastAll (Vector2 pos)
		{
			var hits = new List<RaycastResult> ();
			int depth = 0;
			foreach (var canvas in Canvas.Roots ())
				collect (canvas.transform, canvas.sortingOrder, pos, hits, ref depth);
			hits.Reverse ();
			for (int i = 0; i < hits.Count; i++) {
				var r = hits [i];
				r.index = i;
				hits [i] = r;
			}
			return hits;
		}
		static void collect (Transform t, int order, Vector2 pos, List<RaycastResult> hits, ref int depth)
		{
			if (!t.gameObject.activeSelf)
				return;
			var g = t.gameObject.GetComponent<Graphic> ();
			if (g != null && g.enabled) {
				depth++;
				if (g.raycastTarget && g.Hit (pos))
					hits.Add (new RaycastResult { gameObject = t.gameObject, screenPosition = pos, depth = depth, sortingOrder = order });
			}
			foreach (var c in t.children.ToList ())
				collect (c, order, pos, hits, ref depth);
		}
	}
}
