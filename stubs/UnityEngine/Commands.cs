// Stand-in for the screen and the input devices of the Unity player: the console commands that
// move the pointer, press buttons and keys, resize the window and print what is visible
// (see the README, "Start"). Tests call the same methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Player
	{
		// 读取命令直到 quit、Application.Quit 或输入结束
		public static void Run (TextReader input)
		{
			Frames (2);
			string line;
			while (!Quit && (line = input.ReadLine ()) != null)
				Guard (() => Command (line));
		}

		public static void Command (string line)
		{
			var a = line.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a [0].StartsWith ("#"))
				return;
			string rest = line.Trim ().Substring (a [0].Length).Trim ();
			switch (a [0]) {
			case "frames":
				Frames (int.Parse (a [1]));
				break;
			case "wait":
				Wait (float.Parse (a [1]));
				break;
			case "click":
				Click (rest);
				break;
			case "type":
				TypeInto (a [1], rest.Substring (a [1].Length).Trim ());
				break;
			case "mouse":
				Mouse (float.Parse (a [1]), float.Parse (a [2]));
				break;
			case "down":
				Down (a.Length > 1 ? int.Parse (a [1]) : 0);
				break;
			case "up":
				Up (a.Length > 1 ? int.Parse (a [1]) : 0);
				break;
			case "drag":
				Drag (float.Parse (a [1]), float.Parse (a [2]), float.Parse (a [3]), float.Parse (a [4]), a.Length > 5 ? int.Parse (a [5]) : 0);
				break;
			case "scroll":
				Scroll (float.Parse (a [1]));
				break;
			case "key":
				Key ((KeyCode)Enum.Parse (typeof (KeyCode), a [1]));
				break;
			case "resize":
				Screen.SetResolution (int.Parse (a [1]), int.Parse (a [2]), false);
				Frames (2);
				break;
			case "screen":
				Log (ScreenText ());
				break;
			case "tree":
				Log (Tree (a.Length > 1 ? rest : null));
				break;
			case "quit":
				Quit = true;
				break;
			default:
				Log ("unknown command: " + a [0]);
				break;
			}
		}

		public static void Mouse (float x, float y)
		{
			// Unity's Input.mousePosition is read-only and follows the device, but this stub's
			// Input accepts the assignment.
			Input.mousePosition = new Vector3 (x, y, 0);
			Frames (1);
		}
		public static void Down (int b = 0)
		{
			// Unity's Input has no writable held, down or up state. This stub keeps the mouse
			// buttons there, so a press is made by setting them.
			Input.held [b] = Input.down [b] = true;
			Frames (1);
		}
		public static void Up (int b = 0)
		{
			Input.held [b] = false;
			Input.up [b] = true;
			Frames (1);
		}
		public static void Drag (float x1, float y1, float x2, float y2, int b = 0, int steps = 10)
		{
			Mouse (x1, y1);
			Down (b);
			for (int i = 1; i <= steps; i++)
				Mouse (Mathf.Lerp (x1, x2, i / (float)steps), Mathf.Lerp (y1, y2, i / (float)steps));
			Up (b);
		}
		public static void Scroll (float d)
		{
			Input.mouseScrollDelta = new Vector2 (0, d);
			Frames (1);
		}
		public static void Key (KeyCode k)
		{
			// keysDown likewise has no counterpart in Unity's Input.
			Input.keysDown.Add (k);
			Frames (1);
		}
	
		// 点击显示这段文字或叫这个名字的、看得见的 UI 元素；文字本身不响应时点它旁边响应点击的元素（如卡片的按钮）。
		// 像用户一样：指针移到它的中心再按下、抬起，那里最上面的元素收到点击
		public static void Click (string what)
		{
			var target = FindShown (what);
			if (target == null) {
				Log ("[click] nothing shown as " + what);
				return;
			}
			if (clickableFor (target).transform is RectTransform rt)
				Mouse (rt.ScreenRect.center.x, rt.ScreenRect.center.y);
			Down (0);
			Up (0);
			Frames (1);
		}
		static GameObject clickableFor (GameObject target)
		{
			for (var t = target.transform; t != null && t.GetComponent<Canvas> () == null; t = t.parent) {
				var near = t.GetComponentsInChildren<Transform> ().Select (c => c.gameObject).FirstOrDefault (handles);
				if (near != null)
					return near;
			}
			return target;
		}
		static bool handles (GameObject g) => g.GetComponents<Component> ().Any (c => c is IPointerClickHandler || c is IPointerDownHandler);

		// 先找显示这段文字的 Text，再找这个名字（或 a/b 路径）的物体
		public static GameObject FindShown (string what)
		{
			var shown = AllObjects ().Where (g => g.activeInHierarchy).ToList ();
			return shown.SelectMany (g => g.GetComponents<Text> ()).Where (t => t.text != null && t.text.Trim () == what).OrderByDescending (t => Canvas.Shown (t)).Select (t => t.gameObject).FirstOrDefault ()
				?? shown.Where (g => g.name == what || what.Contains ("/") && path (g).EndsWith ("/" + what)).OrderByDescending (g => Canvas.Shown (g.transform)).FirstOrDefault ();
		}
		static string path (GameObject g) => g.transform.parent == null ? "/" + g.name : path (g.transform.parent.gameObject) + "/" + g.name;

		// 聚焦输入框、设置文字、回车结束编辑
		public static void TypeInto (string name, string text)
		{
			var field = FindShown (name)?.GetComponentInParent<InputField> ();
			if (field == null) {
				Log ("[type] no input field " + name);
				return;
			}
			field.ActivateInputField ();
			Frames (1);
			field.text = text;
			Frames (1);
			Key (KeyCode.Return);
		}

		// 人看得见的东西：文字、按钮、图片、摄像机颜色、模型部件、线条
		public static string ScreenText ()
		{
			var sb = new StringBuilder ();
			var objects = AllObjects ().Where (g => g.activeInHierarchy).ToList ();
			sb.AppendLine ("scene: " + ActiveScene + (Cursor.visible ? "" : "   cursor: hidden"));
			if (Camera.main != null)
				sb.AppendLine ("camera: " + Camera.main.backgroundColor);
			sb.AppendLine ("texts: " + string.Join (" | ", objects.SelectMany (g => g.GetComponents<Text> ()).Where (t => !string.IsNullOrEmpty (t.text) && Canvas.Shown (t)).Select (t => t.text.Replace ("\n", " "))));
			sb.AppendLine ("buttons: " + string.Join (", ", objects.SelectMany (g => g.GetComponents<Button> ()).Where (b => Canvas.Shown (b)).Select (b => label (b) + (b.interactable ? "" : " (off)"))));
			sb.AppendLine ("images: " + string.Join (", ", objects.SelectMany (g => g.GetComponents<Graphic> ()).Where (i => (i is Image || i is RawImage) && i.GetComponent<Button> () == null && Canvas.Shown (i)).Select (image)));
			foreach (var root in Roots ().Where (r => r.activeInHierarchy)) {
				var parts = root.GetComponentsInChildren<MeshRenderer> ().Where (r => r.enabled).Select (part).ToList ();
				if (parts.Count > 0)
					sb.AppendLine ("model " + root.name + ": " + string.Join (", ", parts));
				var lines = root.GetComponentsInChildren<LineRenderer> ().Where (l => l.positionCount > 0).ToList ();
				if (lines.Count > 0)
					sb.AppendLine ("lines: " + lines.Count + " (" + lines.Sum (l => l.positionCount) + " points)");
			}
			return sb.ToString ().TrimEnd ();
		}
		// 模型部件：透明着色器且 alpha 小于 1 时是透明的；层不为 0 时标出（8 选中、9 悬停的描边）
		static string part (Renderer r)
		{
			bool transparent = r.material.shader != null && r.material.shader.name.Contains ("Transparent") && r.material.color.a < 1;
			return r.name + (transparent ? " (transparent)" : "") + (r.gameObject.layer != 0 ? " (layer " + r.gameObject.layer + ")" : "");
		}
		// RawImage 显示的贴图，以及正往这张贴图上播放的视频与帧号；不透明度小于 1 时标出（淡入淡出）
		static string image (Graphic i)
		{
			string alpha = i.color.a < 1 ? " (alpha " + Mathf.F (i.color.a, "F2") + ")" : "";
			if (!(i is RawImage r) || r.texture == null)
				return i.name + alpha;
			var video = AllObjects ().SelectMany (g => g.GetComponents<Video.VideoPlayer> ()).FirstOrDefault (v => v.targetTexture == r.texture && v.clip != null);
			return i.name + " (" + r.texture.name + (video ? ": " + video.clip.name + " frame " + video.frame : "") + ")" + alpha;
		}
		static string label (Button b)
		{
			var t = b.GetComponentInChildren<Text> ();
			return t != null && !string.IsNullOrEmpty (t.text) ? t.text : b.name;
		}

		// 层级：名字、[inactive]、组件
		public static string Tree (string name = null)
		{
			var sb = new StringBuilder ();
			var roots = name == null ? Roots () : AllObjects ().Where (g => g.name == name).Take (1);
			foreach (var r in roots)
				tree (r.transform, 0, sb);
			return sb.ToString ().TrimEnd ();
		}
		static void tree (Transform t, int depth, StringBuilder sb)
		{
			sb.Append (new string (' ', depth * 2)).Append (t.name).Append (t.gameObject.activeSelf ? "" : " [inactive]");
			sb.Append (t is RectTransform rt ? " " + rt.ScreenRect : " " + t.position);
			var comps = t.gameObject.GetComponents<Component> ().Skip (1).Select (c => c.GetType ().Name).ToList ();
			sb.AppendLine (comps.Count > 0 ? " (" + string.Join (", ", comps) + ")" : "");
			foreach (var c in t.children)
				tree (c, depth + 1, sb);
		}
	}
}
