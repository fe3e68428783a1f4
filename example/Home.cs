// 场景 0（首页）与 "splash"（启动画面）：只建出脚本查找或绑定的物体。
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Each name is used both as the item's GameObject name and as its label, and this order is
		/// the order of ContentPanel's children.
		/// </summary>
		public static readonly string[] Modules = { "中医穴位经络", "心血管系统", "消化系统", "妇产科讲解", "妊娠系统讲解", "更多" };

		public static void Home ()
		{
			Build.Camera (Color.black, new Vector3 (0, 1, -10));
			var canvas = Build.Canvas ();
			// The controller sits on the canvas, and the objects built below are handed to it
			// through its fields.
			var home = canvas.AddComponent<HomeController> ();
			home.BgImage = Build.Image ("BgImage", canvas);
			home.TitleText = Build.Text ("TitleText", canvas, "医学三维可视化");
			Build.Anchor (home.TitleText.gameObject, new Vector2 (0.5f, 1), new Vector2 (0.5f, 1), new Vector2 (0.5f, 1));

			var scroll = Build.UI ("ScrollPanel", canvas, typeof (Image), typeof (Mask), typeof (ScrollRect), typeof (HomeMouseScrollController));
			home.ScrollPanel = scroll;
			Build.Anchor (scroll, new Vector2 (0.5f, 1), new Vector2 (0.5f, 1), new Vector2 (0.5f, 1));
			var content = Build.UI ("ContentPanel", scroll, typeof (GridLayoutGroup));
			home.ContentPanel = content;
			// Stretch makes content the ScrollRect's content; Anchor then moves its anchors to the
			// top edge (0,1)-(1,1) with a top pivot, so with the zero sizeDelta it spans the
			// width, has zero height and hangs from the top.
			scroll.GetComponent<ScrollRect> ().content = Build.Stretch (content);
			Build.Anchor (content, new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (0.5f, 1));
			foreach (var module in Modules) {
				var item = Build.UI (module, content, typeof (HomeItemController));
				Build.Anchor (Build.Button ("Button", item).gameObject, new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (0.5f, 1));
				Build.Anchor (Build.Text ("Text", item, module).gameObject, new Vector2 (0, 0), new Vector2 (1, 0), new Vector2 (0.5f, 0));
			}

			// 滚动条：HomeController 从屏幕右边算它的 x（在卡片右边 90/1920 屏宽处）
			var bar = Build.Image ("ScrollBarPanel", canvas).gameObject;
			home.ScrollBarPanel = bar;
			// Anchors and pivot (1,1) put the bar's top-right corner on the canvas's top-right
			// corner.
			Build.Anchor (bar, Vector2.one, Vector2.one, Vector2.one);
			home.ScrollBarSliderIamge = Build.Image ("ScrollBarSliderIamge", bar);
			Build.Anchor (home.ScrollBarSliderIamge.gameObject, new Vector2 (0.5f, 1), new Vector2 (0.5f, 1), new Vector2 (0.5f, 1));
			// The slider image is given the same ScrollRect that ScrollPanel uses.
			home.ScrollBarSliderIamge.gameObject.AddComponent<SliderImageController> ().ScrollRect = scroll.GetComponent<ScrollRect> ();

			home.IcoButton = Build.Button ("IcoButton", canvas);
			home.IcoButton.gameObject.AddComponent<LogoController> ();
			Build.Anchor (home.IcoButton.gameObject, new Vector2 (0, 1), new Vector2 (0, 1), new Vector2 (0, 1));

			// MorePanel is made inactive before its children are added, so it and everything under
			// it start hidden.
			var more = Build.Inactive (Build.Image ("MorePanel", canvas).gameObject);
			home.MorePanel = more;
			more.AddComponent<MorePanelController> ();
			Build.Text ("Text", more, "更多精彩内容，敬请期待");
			var close = Build.Button ("closeButton", more, "关闭").gameObject;
			// With anchor and pivot (1,1), anchoredPosition (-20,-20) puts the close button's
			// top-right corner 20 units left of and 20 below the panel's top-right corner.
			Build.Anchor (close, Vector2.one, Vector2.one, Vector2.one).anchoredPosition = new Vector2 (-20, -20);
			var vendor = Build.Button ("moreButton", more, "了解更多").gameObject;
			vendor.AddComponent<MoreController> ();
			// With anchor and pivot (0.5,0), anchoredPosition (0,40) centres the button
			// horizontally, 40 units above the panel's bottom edge.
			Build.Anchor (vendor, new Vector2 (0.5f, 0), new Vector2 (0.5f, 0), new Vector2 (0.5f, 0)).anchoredPosition = new Vector2 (0, 40);

			home.CursorIamge = Build.Image ("CursorIamge", canvas);
			// The cursor image takes no raycasts, so it is never hit by clicks meant for the
			// buttons under it; it also starts inactive.
			home.CursorIamge.raycastTarget = false;
			Build.Inactive (home.CursorIamge.gameObject);

			// Here noDestory gets no DontDestroyOnLoad call, unlike in Scenes.Start; it is handed
			// to HomeController as NoDestoryObject.
			var noDestory = new GameObject ("noDestory");
			noDestory.AddComponent<NoDestoryController> ();
			home.NoDestoryObject = noDestory;
		}

		public static void Splash ()
		{
			Build.Camera (Color.white, new Vector3 (0, 1, -10));
			var canvas = Build.Canvas ();
			var main = canvas.AddComponent<MainController> ();
			main.Img = Build.Image ("Img", canvas);
			main.Text = Build.Text ("Text", canvas, "V" + Application.version);
		}
	}
}
