// 场景 2 "meridian"（中医穴位经络）：只建出 MeridianController 与各面板脚本查找（Find 的名字/路径、GetChild）或绑定（公有字段）的物体。
// 尺寸多由脚本自己按屏幕布局；这里给出锚点、轴心、文字（场景里的文字都是白色）与空白占位图片。
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the scene top-down: camera and canvas first, then each panel with its controller
		/// and children, with references stored on m or on the panel controllers. The local helpers
		/// capture mainPanel, func, other, about and m, so each one may only be called after the
		/// variable it reads has been assigned.
		/// </summary>
		public static void Meridian ()
		{
			// 点锚点 (ax, ay)、轴心 (px, py) 与 anchoredPosition (x, y)
			T at<T> (T c, float ax, float ay, float px, float py, float x = 0, float y = 0) where T : Object
			{
				// The cast through Object turns a generic T into a Component when it is not a
				// GameObject. Min and max anchors are the same point, so anchoredPosition is a
				// plain offset from that point. Example: at(logo, 0.5f, 0, 0.5f, 0, 0, 20) puts
				// logo's bottom centre 20 units above the bottom centre of its parent.
				Build.Anchor (c as GameObject ?? ((Component)(Object)c).gameObject, new Vector2 (ax, ay), new Vector2 (ax, ay), new Vector2 (px, py)).anchoredPosition = new Vector2 (x, y);
				return c;
			}
			// Adds only the colour on top of Build.Text. Callers that need anchors wrap the
			// returned Text in at.
			Text text (string name, GameObject parent, string s)
			{
				var t = Build.Text (name, parent, s);
				t.color = Color.white;
				return t;
			}
			// A null label skips the colouring. The true argument lets GetComponentInChildren find
			// the label even when the button is built under a panel already deactivated by
			// panel(..., false), such as exitButton under settingPanel.
			Button button (string name, GameObject parent, string label = null)
			{
				var b = Build.Button (name, parent, label);
				if (label != null)
					b.GetComponentInChildren<Text> (true).color = Color.white;
				return b;
			}
			// Every panel is an Image object. With active false it passes through Build.Inactive
			// before being returned, so it starts hidden while callers still build its children
			// under it.
			GameObject panel (string name, GameObject parent, bool active = true) => active ? Build.Image (name, parent).gameObject : Build.Inactive (Build.Image (name, parent).gameObject);
			// Sets one square standard icon size: 22 for the function menu items and 40 for the
			// bottom row.
			FuncItemButtonController item (Button b, float size)
			{
				var f = b.gameObject.AddComponent<FuncItemButtonController> ();
				f.StdIcoWidth = f.StdIcoHeight = size;
				return f;
			}

			var camera = Build.Camera (new Color (0.05490196f, 0.22352941f, 0.44313726f), new Vector3 (0, 1, -10));
			var canvas = Build.Canvas ();
			canvas.AddComponent<CanvasController> ();
			var m = new GameObject ("MeridianController").AddComponent<MeridianController> ();
			// MeridianController, FingerGesturesController and PinchRecognizer share one object.
			m.gameObject.AddComponent<FingerGesturesController> ();
			m.gameObject.AddComponent<PinchRecognizer> ();
			m.MyCamera = camera;
			// RootCanvas and GRUI are the same Canvas, the one built just above.
			m.RootCanvas = m.GRUI = canvas.GetComponent<Canvas> ();
			m.LineRoot = new GameObject ("LineRoot");
			m.pinchObj = new GameObject ("pinchObj");
			m.InfoText = text ("infoText", canvas, "");   // 调试信息，不显示
			Build.Inactive (m.InfoText.gameObject);

			// 背景标志（不接收点击）、返回、侧边按钮
			var logo = Build.Image ("bgLogo", canvas);
			logo.raycastTarget = false;
			at (logo, 0.5f, 0, 0.5f, 0, 0, 20).gameObject.AddComponent<BgLogoController> ();
			m.BackButton = at (button ("backButton", canvas), 0, 1, 0, 1);
			m.BackButton.gameObject.AddComponent<BackButtonController> ();
			// Anchored at the top-left corner of the canvas with its pivot at its own left middle,
			// then moved 100 down, so its vertical centre is 100 below the top edge.
			m.BtsjButton = at (button ("btsjButton", canvas), 0, 1, 0, 0.5f, 0, -100);
			m.BtsjButton.gameObject.AddComponent<BtsjButtonController> ();
			m.BtsjButton.gameObject.AddComponent<DragRecognizer> ();

			// 左侧部位菜单：按钮之间是分隔线，最后一条（更多之前）在手机上删去
			var mainPanel = m.MainPanel = at (panel ("mainPanel", canvas), 0, 0.5f, 0, 0.5f);
			// The controller must exist before region runs, because region writes mp.LineImage.
			var mp = mainPanel.AddComponent<MainPanelController> ();
			Button region (string name, string label)
			{
				// childCount is 0 only on the first call, so a line goes before every button
				// except bodyButton: six lines for seven buttons. Each line overwrites
				// mp.LineImage, which ends on the last one, the line just above moreButton. Each
				// line's anchors span the top edge of mainPanel from left to right.
				if (mainPanel.transform.childCount > 0)
					mp.LineImage = Build.Anchor (Build.Image ("line", mainPanel).gameObject, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 0.5f)).GetComponent<Image> ();
				// Buttons are anchored at the top centre with a top pivot, and lines and buttons
				// alternate as siblings in creation order.
				return at (button (name, mainPanel, label), 0.5f, 1, 0.5f, 1);
			}
			m.BodyButton = region ("bodyButton", "全身");
			m.TouJingButton = region ("toujingButton", "头颈");
			m.XiongQiangButton = region ("xiongqiangButton", "胸腔");
			m.FuQiangButton = region ("fuqiangButton", "腹腔");
			m.ShouZhouButton = region ("shouzhouButton", "手肘");
			m.XiZuButton = region ("xizuButton", "膝足");
			// The same Button is held by both m and mp.
			m.MoreButton = mp.MoreButton = region ("moreButton", "更多");

			// 右上的功能菜单：第一个子物体是它自己的文字，各功能项有图标 "Image"。文字是常规的白色：第一帧由脚本收起菜单
			var func = at (button ("funcButton", canvas, "功能"), 1, 1, 1, 1, -10, -10);
			var fc = func.gameObject.AddComponent<FuncButtonController> ();
			// Created before any item, so among func's children it follows the label and comes
			// ahead of every item.
			Build.Image ("arrowImage", func.gameObject);
			// Each item is a labelled button under func with a child named Image. Its two sprites
			// are named from the button name, such as showPointsButton_normal and
			// showPointsButton_selected, and the Image starts on the first of them.
			Button funcItem (string name, string label)
			{
				var b = at (button (name, func.gameObject, label), 0.5f, 1, 0.5f, 1);
				var f = item (b, 22);
				f.ButtonSprites = new[] { Build.Sprite (name + "_normal"), Build.Sprite (name + "_selected") };
				f.Img = Build.Image ("Image", b.gameObject);
				f.Img.sprite = f.ButtonSprites [0];
				return b;
			}
			m.ShowPointsButton = funcItem ("showPointsButton", "显示穴位");
			m.ShowMeridiansButton = funcItem ("showMeridiansButton", "显示经络");
			m.AccuraeFixedPointsButton = funcItem ("accuratePositioningButton", "精准定位");
			m.FixedPointsTestButton = funcItem ("pointFindingTestButton", "找穴测试");
			// The search item is shared by m and fc, and it is the only item that gets its own
			// SearchButtonController.
			m.SearchButton = fc.SearchButton = funcItem ("searchButton", "查穴位");
			m.SearchButton.gameObject.AddComponent<SearchButtonController> ();
			m.BrushButton = funcItem ("brushButton", "画笔");

			// 搜索框（功能菜单的兄弟 "InputField"）：结果列表 "Panel"，首项是克隆的模板
			var input = at (panel ("InputField", canvas, false), 0.5f, 1, 0.5f, 1);
			// InputField and SearchController go on a panel built inactive, so the search box is
			// hidden until something activates it.
			m.InputFiled = input.AddComponent<InputField> ();
			var search = input.AddComponent<SearchController> ();
			text ("Text", input, "");
			text ("Placeholder", input, "请输入穴位名称...");
			// Anchors (0,0) to (1,0) span the bottom edge of input, and the pivot is at the top
			// centre, so the result list hangs below the field and stretches along its width.
			search.ScrollPanel = Build.Anchor (panel ("Panel", input), Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 1)).gameObject;
			// Content spans the top edge of ScrollPanel with its pivot at the top, so any height
			// the grid adds extends downward.
			search.ContentPanel = Build.Anchor (Build.UI ("Content", search.ScrollPanel, typeof (GridLayoutGroup)), new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1)).gameObject;
			// Mask clips Content to ScrollPanel, and ScrollRect moves Content. Horizontal is
			// turned off so the list scrolls only vertically.
			search.ScrollPanel.AddComponent<Mask> ();
			search.ScrollPanel.AddComponent<ScrollRect> ().content = (RectTransform)search.ContentPanel.transform;
			search.ScrollPanel.GetComponent<ScrollRect> ().horizontal = false;
			// An empty label, unlike null, passes the label != null check, so the Text of this
			// template button is made white as well.
			button ("searchItem", search.ContentPanel, "").gameObject.AddComponent<SearchItemController> ();

			// 底部：关于、设置、分享（隐藏）、视角复位（手机）
			var other = at (panel ("otherPanel", canvas), 0, 0, 0, 0);
			var op = other.AddComponent<OtherPanelController> ();
			// Bottom items are anchored at the left middle of otherPanel and use 40-unit icons.
			Button otherItem (string name, string label)
			{
				var b = at (button (name, other, label), 0, 0.5f, 0, 0.5f);
				item (b, 40);
				return b;
			}
			op.AboutButton = otherItem ("aboutButton", "关于");
			op.SettingButton = otherItem ("settingButton", "设置");
			op.ShareButton = otherItem ("shareButton", "分享");
			// This is one of two objects named lookAtButton; the other is built under
			// directionPanel.
			op.LookAtButton = otherItem ("lookAtButton", "复位");

			// 右下的方向盘
			var dir = at (panel ("directionPanel", canvas), 1, 0, 1, 0).AddComponent<DirectionPanelController> ();
			// Each arrow is anchored at the middle of one edge with its pivot on that same edge,
			// so it sits just inside the panel there.
			dir.Up = at (button ("upButton", dir.gameObject), 0.5f, 1, 0.5f, 1);
			dir.Down = at (button ("downButton", dir.gameObject), 0.5f, 0, 0.5f, 0);
			dir.Left = at (button ("leftButton", dir.gameObject), 0, 0.5f, 0, 0.5f);
			dir.Right = at (button ("rightButton", dir.gameObject), 1, 0.5f, 1, 0.5f);
			// 中心的视角复位按钮画在方向钮之上（复位时方向钮回到中心）
			dir.DirButton = button ("dirButton", dir.gameObject);
			// dirButton is created after the four arrows, and lookAtButton after dirButton. Later
			// siblings draw on top, so lookAtButton is drawn over dirButton as well.
			dir.DirButton.gameObject.AddComponent<OnButtonPressed> ();
			dir.DirButton.gameObject.AddComponent<DragRecognizer> ();
			dir.LookAtButton = button ("lookAtButton", dir.gameObject);

			// 穴位信息弹框：可滚动的内容 "infoPanel"，四段文字
			var info = m.InfoImage = at (Build.Image ("infoImage", canvas), 1, 0.5f, 1, 0.5f, -100, 0);
			// The pop-up starts hidden. It is anchored at the right middle of the canvas with its
			// pivot on its own right edge, 100 units in from the right.
			Build.Inactive (info.gameObject);
			var pop = info.gameObject.AddComponent<PopPanelController> ();
			pop.CloseButton = at (button ("closeButton", info.gameObject), 1, 1, 1, 1);
			// infoPanel is the ScrollRect's content, anchored at the top centre of infoImage with
			// a top pivot. The Mask on infoImage clips it.
			m.InfoPanel = Build.UI ("infoPanel", info.gameObject);
			pop.InfoPanelRt = at ((RectTransform)m.InfoPanel.transform, 0.5f, 1, 0.5f, 1);
			info.gameObject.AddComponent<Mask> ();
			info.gameObject.AddComponent<ScrollRect> ().content = pop.InfoPanelRt;
			Text popText (string name, string s)
			{
				var t = text (name, m.InfoPanel, s);
				// Each text spans the full width of infoPanel minus 20 (10 per side) and is 30
				// high. Example: an infoPanel 300 wide gives texts 300 − 20 = 280 wide.
				Build.Anchor (t.gameObject, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1)).sizeDelta = new Vector2 (-20, 30);
				return t;
			}
			pop.Title_1 = popText ("title1Text", "");
			pop.Info_1 = popText ("info1Text", "");
			pop.Title_2 = popText ("title2Text", "主治");
			pop.Info_2 = popText ("info2Text", "");

			// 找穴测试的标题："请准确找出" + 黄框里的穴位名（点它看位置 / 下一个穴位），答错三次的提示
			var title = m.TitlePanel = at (panel ("titlePanel", canvas, false), 0.5f, 1, 0.5f, 1);
			var tp = title.AddComponent<TitlePanelController> ();
			tp.T1 = text ("t1Text", title, "请准确找出");
			tp.Panel = Build.Image ("panel", title).gameObject;
			// The same Text is both tp.T2 and m.TitleText, and it sits inside tp.Panel rather than
			// directly under title.
			tp.T2 = m.TitleText = text ("titleText", tp.Panel, "");
			// Turning raycastTarget on lets pointer events hit the text itself.
			tp.T2.raycastTarget = true;
			tp.T2.gameObject.AddComponent<FindPointTestTextController> ();
			// Anchored at the bottom centre of title with a top-centre pivot, so the hint hangs
			// just below the title panel.
			m.TishiImage = at (Build.Image ("tishiImage", title), 0.5f, 0, 0.5f, 1);
			Build.Inactive (m.TishiImage.gameObject);
			var tishi = m.TishiImage.gameObject.AddComponent<TishiImageController> ();
			tishi.TishiImage = m.TishiImage;
			tishi.TishiText = text ("Text", m.TishiImage.gameObject, "点击黄框中的穴位名称，查看它的位置");
			// tishi.Panel and tp.Panel are the same object.
			tishi.Panel = tp.Panel;

			// 找错时的提示、手机上的退出提示、加载中
			var err = m.ErrorPanel = panel ("errPanel", canvas, false);
			var ec = err.AddComponent<ErrPanelController> ();
			ec.T = text ("Text", err, "位置不对，再找找");
			ec.Img = Build.Image ("Image", err);
			ec.CloseButton = at (button ("closeButton", err), 1, 1, 1, 1);
			// The exit prompt starts hidden, anchored and pivoted at the bottom centre of the
			// canvas.
			m.ExitPromptPanel = at (panel ("exitPromptPanel", canvas, false), 0.5f, 0, 0.5f, 0);
			text ("Text", m.ExitPromptPanel, "再按一次退出程序");
			m.ExitPromptPanel.AddComponent<ExitPromptPanelController> ();
			// Unlike the other pop-ups, loadModelPanel is not deactivated here.
			m.LoadModelPanel = Build.UI ("loadModelPanel", canvas);
			var load = m.LoadModelPanel.AddComponent<LoadModelPanelController> ();
			load.Img = Build.Image ("Image", m.LoadModelPanel);
			load.Text = text ("Text", m.LoadModelPanel, "模型加载中...");

			// 精准定位 / 找穴测试时的箭头（拖动针 "zhenImage"），对钩按钮点它尖端下的物体
			var arraw = m.ArrawImage = at (Build.Image ("arrawImage", canvas), 0, 0, 0, 1);
			// The arrow is anchored at the bottom-left corner of the canvas, with its pivot at its
			// own top-left corner.
			Build.Inactive (arraw.gameObject);
			Build.Stretch (Build.Image ("zhenImage", arraw.gameObject).gameObject);
			// zhenImage fills the arrow, and zx is centred on the arrow's top-left corner. That is
			// the same corner the arrow's pivot and the confirm button use.
			at (Build.Image ("zx", arraw.gameObject), 0, 1, 0.5f, 0.5f);
			at (button ("Button", arraw.gameObject, "确定"), 0, 1, 0, 1);
			arraw.gameObject.AddComponent<ArrawImageController> ();
			arraw.gameObject.AddComponent<DragRecognizer> ();

			// Android 上右下的 m 站链接与它上方的提示气泡（点右端 "知道了" 关闭）
			m.OutButton = at (button ("outButton", canvas), 1, 0, 1, 0);
			// The hint bubble is a child of OutButton, anchored at OutButton's top-right corner
			// with a bottom-right pivot. This places it on top of OutButton, flush with its right
			// edge. The same object is also stored as OutButtonChildButton.
			m.IKnowButton = at (button ("outTishiButton", m.OutButton.gameObject), 1, 1, 1, 0);
			m.OutButtonChildButton = m.IKnowButton.gameObject;
			m.OutButtonChildButtonSprites = new[] { Build.Sprite ("tishi_points"), Build.Sprite ("tishi_error") };

			// 更多
			var more = panel ("morePanel", canvas, false);
			more.AddComponent<MorePanelController> ();
			text ("Text", more, "更多部位，敬请期待");
			button ("closeButton", more);

			// 关于
			var about = panel ("aboutPanel", canvas, false).AddComponent<AboutPanelController> ();
			about.CloseButton = at (button ("closeButton", about.gameObject), 1, 1, 1, 1);
			about.TitleText = at (text ("titleText", about.gameObject, "关于我们"), 0.5f, 1, 0.5f, 1);
			about.LogoImage = at (Build.Image ("logoImage", about.gameObject), 0.5f, 1, 0.5f, 1);
			about.AppNameText = at (text ("appNameText", about.gameObject, ""), 0.5f, 1, 0.5f, 0.5f);
			about.ComNameText = at (text ("comNameText", about.gameObject, "版权所有 © 公司"), 0.5f, 0, 0.5f, 0);
			// Each row stretches along the bottom edge of the about panel with a bottom-centre
			// pivot. The icon Image and title sit at the left middle, and the value Text at the
			// right middle. Rows get no button label, so their texts come only from the text
			// helper, which makes them white.
			Button aboutItem (string name, string label, string value)
			{
				var b = button (name, about.gameObject);
				Build.Anchor (b.gameObject, Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 0));
				at (Build.Image ("Image", b.gameObject), 0, 0.5f, 0, 0.5f);
				at (text ("titleText", b.gameObject, label), 0, 0.5f, 0, 0.5f);
				at (text ("Text", b.gameObject, value), 1, 0.5f, 1, 0.5f);
				return b;
			}
			about.PhoneButton = aboutItem ("phoneButton", "电话", "400-000-0000");
			about.EmailButton = aboutItem ("emailButton", "邮箱", "service@company.example");
			about.WebButton = aboutItem ("webButton", "网址", "company.example");

			// 设置：灰、黑（桌面上是蓝，开场选中）、白（桌面上是黑）三个背景按钮，退出程序
			var setting = panel ("settingPanel", canvas, false);
			setting.AddComponent<SettingPanelController> ();
			m.ExitButton = button ("exitButton", setting, "退出程序");
			// exitButton stretches across the bottom edge of settingPanel with a bottom-centre
			// pivot.
			Build.Anchor (m.ExitButton.gameObject, Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 0));
			at (button ("closeButton", setting), 1, 1, 1, 1);
			// Each colour button is anchored at the top-right and gets three sprites. All of them
			// start showing Sprites[0], and isSelected is true only for blackButton. Each button's
			// child Image starts hidden.
			foreach (var name in new[] { "grayButton", "blackButton", "whiteButton" }) {
				var s = at (button (name, setting), 1, 1, 1, 1).gameObject.AddComponent<SetiingItemButtonController> ();
				s.Sprites = new[] { Build.Sprite ("item_no"), Build.Sprite ("item_yes"), Build.Sprite ("item_yes_bg") };
				s.isSelected = name == "blackButton";
				s.GetComponent<Image> ().sprite = s.Sprites [0];
				Build.Inactive (Build.Image ("Image", s.gameObject).gameObject);
			}
			at (text ("Text", setting, "背景颜色"), 0, 1, 0, 1);
			at (text ("titleText", setting, "设置"), 0.5f, 1, 0.5f, 1);

			// 分享：五个分享按钮（带文字）与没有子物体的关闭按钮；打开它的按钮在各平台都隐藏
			var share = Build.Anchor (panel ("sharePanel", canvas, false), Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 0)).gameObject;
			share.AddComponent<SharePanelController> ();
			string[] shares = { "微信", "朋友圈", "QQ", "QQ空间", "微博" };
			// The x anchor is 0 for share0, 1 for share4 and 0.5 for the three buttons between
			// them, all on the top edge with a top-centre pivot. So share0 is centred on the
			// top-left corner and share4 on the top-right corner.
			for (int i = 0; i < shares.Length; i++)
				at (button ("share" + i, share, shares [i]), i == 0 ? 0 : i == 4 ? 1 : 0.5f, 1, 0.5f, 1);
			at (button ("closeButton", share), 1, 1, 1, 1);
		}
	}
}
