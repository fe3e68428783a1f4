// 经络穴位场景与它们依赖的规则：信息查找与前缀去除、找穴测试的对错、搜索匹配
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Meridian.Tests
{
	public class MeridianTests
	{
		/// <summary>
		/// Read anew on each use, since every Start builds a new scene with its own controller.
		/// </summary>
		static MeridianController M => MeridianController.Instance;
		static PopPanelController Pop => M.InfoImage.GetComponent<PopPanelController> ();
		/// <summary>
		/// Text colour of a selected function or region button in these tests.
		/// </summary>
		static readonly Color Orange = new Color (0.929f, 0.5686f, 0.062745f);
		/// <summary>
		/// The common points of the 胸腔 region; the point-finding test asks only these there.
		/// </summary>
		static readonly string[] Chest = { "中府", "膻中", "乳根" };

		/// <summary>
		/// Three frames let the scene load its model; a region click is followed by a second for
		/// the new model.
		/// </summary>
		static void Start (RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string region = null)
		{
			Play.Start ("meridian", platform: platform);
			Play.Do ("frames 3");
			if (region != null)
				Play.Do ("click " + region, "wait 1");
		}
		/// <summary>
		/// Includes inactive children, so hidden buttons still yield their label.
		/// </summary>
		static Text Label (Button b) => b.GetComponentInChildren<Text> (true);
		/// <summary>
		/// Searches the whole model, inactive parts included, by exact name. First throws if no
		/// part has that name.
		/// </summary>
		static GameObject Part (string name) => M.modelObject.GetComponentsInChildren<Transform> (true).First (t => t.name == name).gameObject;
		static float Alpha (string part) => Part (part).GetComponent<Renderer> ().material.color.a;
		/// <summary>
		/// Projects the centre of the part's renderer bounds; Tap uses only its x and y.
		/// </summary>
		static Vector3 OnScreen (string part) => Camera.main.WorldToScreenPoint (Part (part).GetComponent<Renderer> ().bounds.center);
		/// <summary>
		/// Two frames after the click let the scene handle the tap before assertions read its
		/// state.
		/// </summary>
		static void Tap (float x, float y)
		{
			Player.Mouse (x, y);
			Player.Down (0);
			Player.Up (0);
			Player.Frames (2);
		}
		static void Tap (string part) => Tap (OnScreen (part).x, OnScreen (part).y);
		/// <summary>
		/// The asked point's name without the quotes the title wraps it in.
		/// </summary>
		static string Asked => M.TitleText.text.Trim ('“', '”');
		// StreamingAssets 里某个名字的条目
		static JsonElement Data (string file, string name) => JsonDocument.Parse (File.ReadAllText (Path.Combine (Application.streamingAssetsPath, file))).RootElement
			.EnumerateObject ().SelectMany (p => p.Value.EnumerateArray ()).First (e => e.GetProperty ("name").GetString () == name);

		[Fact]
		public void StartLoadsTheWholeBodyWithEveryMeridianAndPointAndTheData ()
		{
			// The default platform starts with the whole-body model, points, meridians and name
			// labels all shown and every JSON file read.
			Start ();
			Assert.Equal ("全身", M.modelObject.name);
			var screen = Play.Screen ();
			Assert.Contains ("model Main Camera: Body_Hair", screen);
			Assert.Contains ("任脉, 中府", screen);
			Assert.Contains ("内膝眼_名称", screen);
			Assert.DoesNotContain ("模型加载中", screen);
			Assert.Equal ("迎香", M.PointsJsonData ["Neck"] [0] ["name"].ToString ());
			// The two files hold different first Neck entries, which shows they are loaded into
			// separate fields.
			Assert.Equal ("印堂", M.NewPointsJD ["Neck"] [0] ["name"].ToString ());
			Assert.Equal ("手太阴肺经", M.MeridianJsonData ["Meridian"] [0] ["name"].ToString ());
			Assert.Equal (Orange, Label (M.ShowPointsButton).color);
			Assert.Equal (0, Player.Errors);
		}

		// 找穴测试在桌面（Windows）上测：那里箭头隐藏，点击直接落在模型上
		[Fact]
		public void RegionButtonsReplaceTheModelAndItsCommonPointsBecomeTheTestList ()
		{
			// Choosing a region destroys the whole-body model and parents the new one to the
			// camera. The region's label turns orange while the body button's turns white.
			Start (RuntimePlatform.WindowsPlayer, "头颈");
			Assert.Equal ("头颈", M.modelObject.name);
			Assert.Null (Play.Find ("全身"));
			Assert.Equal (M.MyCamera.transform, M.modelObject.transform.parent);
			Assert.Equal (Orange, Label (M.TouJingButton).color);
			Assert.Equal (Color.white, Label (M.BodyButton).color);
			Play.Do ("click 功能", "click 找穴测试", "frames 2");
			// The test's first question comes from the head-and-neck common points.
			Assert.Contains (Asked, new[] { "印堂", "太阳", "迎香", "地仓", "颊车" });

			Play.Do ("click 更多", "wait 1");
			Assert.Contains ("更多部位，敬请期待", Play.Screen ());
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void ShowPointsButtonHidesAndShowsThePointsAndTheirNames ()
		{
			Start ();
			// Hiding points removes their names from the screen dump while meridian names such as
			// 任脉 stay listed. The button text drops to the normal colour.
			Play.Do ("click 功能", "click 显示穴位", "frames 1");
			Assert.DoesNotContain ("中府", Play.Screen ());
			Assert.Contains ("任脉", Play.Screen ());
			Assert.Equal (M.TextNormalColor, Label (M.ShowPointsButton).color);
			// A second click restores both the point list and the name labels.
			Play.Do ("click 显示穴位", "frames 1");
			Assert.Contains ("中府, 尺泽", Play.Screen ());
			Assert.Contains ("中府_名称", Play.Screen ());
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void ShowMeridiansButtonHidesAndShowsTheMeridians ()
		{
			Start ();
			Play.Do ("click 功能", "click 显示经络", "frames 1");
			// The toggle deactivates the 经络 parent, which hides every meridian under it at once.
			Assert.False (Part ("经络").activeSelf);
			Assert.DoesNotContain ("任脉,", Play.Screen ());
			Play.Do ("click 显示经络", "frames 1");
			Assert.True (Part ("经络").activeSelf);
			Assert.Equal (Orange, Label (M.ShowMeridiansButton).color);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void TappingAPointOrMeridianShowsItsInfoAndATapOnTheBodyOrSpaceHidesIt ()
		{
			Start ();
			// A tap on a point fills the popup with its positioning and attending text from
			// AcuInfo.json.
			Tap ("合谷");
			var info = Data ("AcuInfo.json", "合谷");
			Assert.True (M.InfoImage.gameObject.activeSelf);
			Assert.Equal ("合谷", Pop.Title_1.text);
			Assert.Equal (info.GetProperty ("positioning").GetString (), Pop.Info_1.text);
			Assert.Equal ("主治", Pop.Title_2.text);
			Assert.Equal (info.GetProperty ("attending").GetString (), Pop.Info_2.text);
			Assert.Contains ("合谷 | 在手背", Play.Screen ());

			// A tap on the body closes the popup and leaves the point fully opaque.
			Tap (505, 441);   // Body_Abdomen
			Assert.False (M.InfoImage.gameObject.activeSelf);
			Assert.Equal (1, Alpha ("合谷"));

			Tap (540, 472);   // 任脉的经络线
			var meridian = Data ("Meridian.json", "任脉");
			Assert.Equal ("任脉", Pop.Title_1.text);
			// The JSON texts carry the 循行： and 主治： prefixes, which the popup strips. Each JSON
			// string therefore equals its prefix followed by the popup text.
			Assert.Equal (meridian.GetProperty ("xunxing").GetString (), "循行：" + Pop.Info_1.text);
			Assert.Equal (meridian.GetProperty ("zhuzhi").GetString (), "主治：" + Pop.Info_2.text);
			// A tap on empty space also closes the popup.
			Tap (250, 400);
			Assert.False (M.InfoImage.gameObject.activeSelf);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void SearchListsMatchesAndChoosingOneMakesTheBodySeeThroughAndZoomsToIt ()
		{
			Start ();
			Play.Do ("click 功能", "click 查穴位", "frames 1");
			// Opening the search focuses the input field at once.
			Assert.True (M.InputFiled.isFocused);
			Play.Do ("type InputField 合", "wait 1");
			Assert.Contains ("合 | 合谷", Play.Screen ());
			Play.Do ("type InputField xyz", "wait 1");
			Assert.Contains ("无此穴位", Play.Screen ());
			// Clearing the text hides the results panel rather than listing every point.
			Play.Do ("type InputField ", "wait 1");
			Assert.False (M.InputFiled.transform.Find ("Panel").gameObject.activeSelf);

			// Choosing a result zooms to SearchFOV, makes the head see-through at alpha 0.1 and
			// hides the hair. The point stays opaque, centred on the 1080x720 screen at 540,360,
			// with a particle clone attached.
			Play.Do ("type InputField 合", "wait 1", "click 合谷", "wait 2");
			Assert.Equal (M.SearchFOV, M.MyCamera.fieldOfView);
			Assert.Equal (0.1f, Alpha ("Body_Head"));
			Assert.False (Part ("Body_Hair").activeSelf);
			Assert.Contains ("Body_Head (transparent)", Play.Screen ());
			Assert.Equal (1, Alpha ("合谷"));
			Assert.True (Vector2.Distance (OnScreen ("合谷"), new Vector2 (540, 360)) < 2);
			Assert.NotNull (Part ("合谷").transform.Find ("ps(Clone)"));

			// 两个材质的穴位：选中后的闪烁每帧只续一个协程
			Play.Do ("type InputField 合", "wait 1");
			var mr = Part ("合谷").GetComponent<MeshRenderer> ();
			// A point with two materials: the count check below requires fewer than 4 coroutines
			// after 8 frames.
			mr.materials = new[] { mr.material, new Material (mr.material) };
			Play.Do ("click 合谷", "frames 8");
			Assert.True (M.coroutines.Count < 4);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AccuratePositioningRevealsATappedPointAndShowsTheErrorPanelElsewhere ()
		{
			Start (RuntimePlatform.WindowsPlayer, "胸腔");
			// Accurate positioning makes every point transparent (alpha 0), so they must be found
			// by position.
			Play.Do ("click 功能", "click 精准定位", "frames 2");
			Assert.True (M.EnabelFindPoint);
			Assert.Equal (0, Alpha ("中府"));
			Assert.Contains ("中府 (transparent)", Play.Screen ());

			Tap ("中府");
			Assert.True (M.InfoImage.gameObject.activeSelf);
			Assert.Equal ("中府", Pop.Title_1.text);
			// A miss on the body closes any open popup and shows the error panel, which closes by
			// itself within 1.2 s.
			Tap (465, 457);   // Body_Chest
			Assert.True (M.ErrorPanel.activeSelf);
			Assert.False (M.InfoImage.gameObject.activeSelf);
			Assert.Contains ("位置不对", Play.Screen ());
			Play.Do ("wait 1.2");
			Assert.False (M.ErrorPanel.activeSelf);

			// 窄屏：错误提示收窄到侧边按钮与功能菜单之间的宽度
			Play.Do ("resize 300 720");
			Tap (OnScreen ("中府").x + 30, OnScreen ("中府").y + 37);   // Body_Chest
			Play.Do ("frames 2");
			// The free width is what the 300-pixel screen leaves after the function button and the
			// side button.
			float free = 300 - ((RectTransform)Play.Find ("funcButton").transform).rect.width - ((RectTransform)M.BtsjButton.transform).rect.width;
			Assert.True (M.ErrorPanel.activeSelf);
			Assert.True (((RectTransform)M.ErrorPanel.transform).rect.width <= free + 0.01f);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void PointFindingTestAsksCommonPointsCountsWrongTapsAndShowsWhereTheAskedPointIs ()
		{
			Start (RuntimePlatform.WindowsPlayer, "胸腔");
			Play.Do ("click 功能", "click 找穴测试", "frames 2");
			// The title shows the asked point in quotes, and Asked reads it back without them.
			Assert.Contains ("请准确找出 | “" + Asked + "”", Play.Screen ());
			string first = Asked;
			// A correct tap moves on to another chest point while the popup shows the point just
			// found.
			Tap (first);
			Assert.NotEqual (first, Asked);
			Assert.Contains (Asked, Chest);
			Assert.Equal (first, Pop.Title_1.text);

			// Three misses, each followed by a wait that lets the error panel close, bring up the
			// hint image.
			for (int i = 0; i < 3; i++) {
				Tap (465, 457);   // Body_Chest
				Play.Do ("wait 1.2");
			}
			Assert.True (M.TishiImage.gameObject.activeSelf);
			Assert.Contains ("点击黄框中的穴位名称", Play.Screen ());

			string asked = Asked;
			// Clicking the quoted name in the hint zooms to the asked point and centres it. The
			// prompt then offers the next point.
			Play.Do ("click “" + asked + "”", "wait 2");
			Assert.Contains ("点击进入 | 下一个穴位", Play.Screen ());
			Assert.False (M.TishiImage.gameObject.activeSelf);
			Assert.Equal (M.SearchFOV, M.MyCamera.fieldOfView);
			Assert.True (Vector2.Distance (OnScreen (asked), new Vector2 (540, 360)) < 2);
			Play.Do ("click 下一个穴位", "frames 2");
			Assert.Contains ("请准确找出 | “" + Asked + "”", Play.Screen ());
			Assert.Contains (Asked, Chest);
			Assert.Equal (0, Player.Errors);
		}

		// 拖动箭头的针（手机上用触摸，其余平台用鼠标），让尖端落在中府上，再点对钩
		[Fact]
		public void TheArrowPointerDragsAndItsTickButtonTapsWhatLiesUnderIt ()
		{
			// Android uses the touch path for the needle.
			Start (RuntimePlatform.Android, "胸腔");
			Play.Do ("click 功能", "click 精准定位", "frames 3");
			Assert.True (M.ArrawImage.gameObject.activeSelf);
			var needle = ((RectTransform)Play.Find ("zhenImage").transform).ScreenRect.center;
			Vector2 tip = M.ArrawImage.transform.position, move = (Vector2)OnScreen ("中府") - tip;
			// The arrow follows the pointer's movement after the first 6-pixel step. Moving by
			// move from there puts the tip on 中府. The WebGL case shows the same rule: moves of +6
			// then to -94,+100 shift the tip by -100,+100.
			Player.Mouse (needle.x, needle.y);
			Player.Down (0);
			Player.Mouse (needle.x + 6, needle.y);
			Player.Mouse (needle.x + 6 + move.x, needle.y + move.y);
			Player.Up (0);
			Play.Do ("frames 3");
			Assert.True (Vector2.Distance (M.ArrawImage.transform.position, OnScreen ("中府")) < 1);
			// The tick button taps what lies under the tip, so 中府 opens and the error panel shown
			// by the miss closes.
			Tap (465, 457);   // Body_Chest：错误提示
			Play.Do ("click 确定", "frames 2");
			Assert.Equal ("中府", Pop.Title_1.text);
			Assert.True (M.InfoImage.gameObject.activeSelf);
			Assert.False (M.ErrorPanel.activeSelf);
			// 对钩在一秒内收起了错误提示，关掉弹框马上换部位：之后的错误提示照样一秒后收起
			Tap (250, 400);
			Play.Do ("click 头颈", "wait 1", "click 胸腔", "wait 1", "click 功能", "click 精准定位", "frames 2");
			Tap (465, 457);
			Assert.True (M.ErrorPanel.activeSelf);
			Play.Do ("wait 1.2");
			Assert.False (M.ErrorPanel.activeSelf);

			// 不是手机（如 WebGL）时用鼠标拖针
			Start (RuntimePlatform.WebGLPlayer, "胸腔");
			// Non-phone platforms drag the needle with the mouse.
			Play.Do ("click 功能", "click 精准定位", "frames 3");
			needle = ((RectTransform)Play.Find ("zhenImage").transform).ScreenRect.center;
			tip = M.ArrawImage.transform.position;
			Player.Mouse (needle.x, needle.y);
			Player.Down (0);
			Player.Mouse (needle.x + 6, needle.y);
			Player.Mouse (needle.x - 94, needle.y + 100);
			Player.Up (0);
			Assert.True (Vector2.Distance (M.ArrawImage.transform.position, tip + new Vector2 (-100, 100)) < 1);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void TheBrushDrawsWhileDraggingAndSwitchingItOffClearsTheLines ()
		{
			Start ();
			var rotation = M.modelObject.transform.rotation;
			// While the brush is on, dragging draws one line (11 points here) instead of rotating
			// the model. The show-points button is disabled.
			Play.Do ("click 功能", "click 画笔", "drag 300 200 400 250");
			Assert.Contains ("lines: 1 (11 points)", Play.Screen ());
			Assert.Equal (rotation, M.modelObject.transform.rotation);
			Assert.False (M.ShowPointsButton.enabled);
			// Switching the brush off removes every line under LineRoot and re-enables the button.
			Play.Do ("click 画笔", "frames 1");
			Assert.Equal (0, M.LineRoot.transform.childCount);
			Assert.DoesNotContain ("lines:", Play.Screen ());
			Assert.True (M.ShowPointsButton.enabled);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void DragRotatesRightDragPansTheWheelZoomsThePadTurnsAndLookAtResets ()
		{
			Start ();
			var model = M.modelObject.transform;
			var position = model.position;
			// A 60-pixel drag to the right leaves the model's y angle at 342, that is -18 degrees.
			Play.Do ("drag 700 300 760 300");
			Assert.Equal (342, model.eulerAngles.y, 1);
			// The trailing 1 drags with the right button, which pans the model up instead of
			// rotating it.
			Play.Do ("drag 700 300 700 360 1");
			Assert.True (model.position.y > position.y + 0.1f);
			// Three wheel steps scale the desktop model to 1.1.
			Play.Do ("mouse 540 400", "scroll 3", "frames 2");
			Assert.Equal (1.1f, model.localScale.x, 3);
			// The pad's up button tilts the model to 45 degrees; lookAt then resets position,
			// rotation and scale.
			Play.Do ("click lookAtButton", "click upButton");
			Assert.Equal (45, model.eulerAngles.x, 1);
			Play.Do ("click lookAtButton");
			Assert.Equal (position, model.position);
			Assert.Equal (Quaternion.identity, model.rotation);
			Assert.Equal (Vector3.one, model.localScale);
			// 从方向钮边上拖动：钮跟着手指，模型转到钮的位置对应的角度
			var knob = (RectTransform)Play.Find ("dirButton").transform;
			var at = knob.ScreenRect.center;
			// The drag starts 6 pixels off the knob's centre, yet the knob's centre ends where the
			// pointer stops.
			Player.Drag (at.x - 6, at.y - 6, at.x + 14, at.y + 14);
			Assert.Equal (at.x + 14, knob.ScreenRect.center.x, 1);
			// The knob's offset divided by the panel's radius r, times 180, gives the angles. A
			// knob at the full radius right turns the model -180 degrees about y.
			var turn = knob.anchoredPosition / DirectionPanelController.Instance.r * 180;
			Assert.True (Quaternion.Euler (90 + turn.y, -turn.x, 180) == model.rotation);
			Assert.Equal (0, Player.Errors);

			// 手机上的捏合不放大十倍
			Start (RuntimePlatform.Android);
			// The same three wheel steps on Android give only 1.01.
			Play.Do ("mouse 540 400", "scroll 3", "frames 2");
			Assert.Equal (1.01f, M.modelObject.transform.localScale.x, 3);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void SettingsBackgroundsRecolourTheCameraAndTheButtonTexts ()
		{
			Start ();
			// The gray background sets the camera to 0.25 gray. The other panel is gone while
			// settings are open and comes back when they close.
			Play.Do ("click 设置", "frames 2", "click grayButton", "frames 1");
			Assert.Equal (new Color (0.25f, 0.25f, 0.25f), Camera.main.backgroundColor);
			Assert.False (Play.Find ("otherPanel"));
			Play.Do ("click whiteButton", "frames 1");
			Assert.Equal (Color.black, Camera.main.backgroundColor);   // 桌面上“白”按钮是黑底
			Assert.Equal (Color.white, Label (M.BrushButton).color);
			Play.Do ("click closeButton", "frames 1");
			Assert.NotNull (Play.Find ("otherPanel"));
			Assert.Equal (0, Player.Errors);

			// 手机上白底：文字变深色，经络开关仍能关了再开
			Start (RuntimePlatform.Android);
			// On a phone, white keeps a white background and darkens the text colour to 0.15,
			// applied to the button labels too.
			Play.Do ("click 设置", "frames 2", "click whiteButton", "frames 1", "click closeButton");
			Assert.Equal (Color.white, Camera.main.backgroundColor);
			Assert.Equal (new Color (0.15f, 0.15f, 0.15f), M.TextNormalColor);
			Assert.Equal (M.TextNormalColor, Label (M.BrushButton).color);
			// Two clicks must leave the meridians shown again after the colour change.
			Play.Do ("click 功能", "click 显示经络", "click 显示经络", "frames 1");
			Assert.True (Part ("经络").activeSelf);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AboutShowsTheAppNameOpensTheSiteAndCallsOnAndroid ()
		{
			Start ();
			// On the desktop the site link opens and the phone number does nothing. Closing the
			// panel re-enables taps on the model.
			Play.Do ("click 关于", "frames 2");
			Assert.Contains ("关于我们 | 中医穴位经络", Play.Screen ());
			Play.Do ("click company.example", "click 400-000-0000");
			Assert.Contains ("[OpenURL] http://company.example", Play.Output.ToString ());
			Assert.DoesNotContain ("callPhone", Play.Output.ToString ());
			Play.Do ("click closeButton", "frames 1");
			Assert.False (Play.Find ("aboutPanel"));
			Assert.True (M.EnableTap);
			Assert.Equal (0, Player.Errors);

			Start (RuntimePlatform.Android);
			// Only Android passes the number to TestUtil.callPhone on the current activity.
			Play.Do ("click 关于", "frames 2", "click 400-000-0000");
			Assert.Contains ("TestUtil.callPhone(com.unity3d.player.UnityPlayer.currentActivity, \"400-000-0000\")", Play.Output.ToString ());
			Assert.Equal (0, Player.Errors);
		}

		// 打开分享面板的按钮在各平台都隐藏；面板本身（像按钮那样打开时）会布局、可关闭
		[Fact]
		public void TheSharePanelLaysOutWhileItsOpenerIsHiddenOnEveryPlatform ()
		{
			Start (RuntimePlatform.Android);
			Assert.Null (Play.Find ("shareButton"));
			Start ();
			Assert.Null (Play.Find ("shareButton"));
			// The panel is opened by hand; while it is open, taps on the model are off. Its first
			// child is 0.050974514 of the 720-pixel screen height wide.
			var share = Play.Find ("Canvas").transform.Find ("sharePanel").gameObject;
			share.SetActive (true);
			Play.Do ("frames 2");
			Assert.False (M.EnableTap);
			Assert.Equal (0.050974514f * 720, ((RectTransform)share.transform.GetChild (0)).rect.width, 2);
			Assert.Contains ("微信 | 朋友圈 | QQ | QQ空间 | 微博", Play.Screen ());
			Play.Do ("click closeButton", "frames 1");
			Assert.False (share.activeSelf);
			Assert.True (M.EnableTap);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void TheExitButtonQuitsAndOnPhonesEscapeTwiceQuits ()
		{
			// On the desktop Escape alone never quits; the settings exit button does.
			Start ();
			Play.Do ("key Escape");
			Assert.False (Player.Quit);
			Play.Do ("click 设置", "frames 2", "click 退出程序");
			Assert.True (Player.Quit);
			Assert.Equal (0, Player.Errors);

			Start (RuntimePlatform.Android);
			// On Android the first Escape shows a prompt and only the second quits.
			Play.Do ("key Escape", "frames 2");
			Assert.Contains ("再按一次退出程序", Play.Screen ());
			Assert.False (Player.Quit);
			Play.Do ("key Escape");
			Assert.True (Player.Quit);
			Assert.Contains ("[Application.Quit]", Play.Output.ToString ());
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void TheBackButtonReturnsHomeOnTheDesktop ()
		{
			// The back button exists only on the desktop, where it loads scene "0".
			Start (RuntimePlatform.Android);
			Assert.Null (Play.Find ("backButton"));
			Start ();
			Play.Do ("click backButton", "frames 1");
			Assert.Equal ("0", Player.ActiveScene);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AndroidShowsTheTipsBubbleAndTheMobileSiteLink ()
		{
			// The link button is absent on the desktop and iPhone, leaving Android only.
			Start ();
			Assert.Null (Play.Find ("outButton"));
			Start (RuntimePlatform.IPhonePlayer);
			Assert.Null (Play.Find ("outButton"));
			Start (RuntimePlatform.Android);
			// Hiding and showing the points brings up the tips bubble on its first use.
			Play.Do ("click 功能", "click 显示穴位", "click 显示穴位");
			Assert.True (M.OutButtonChildButton.activeSelf);
			var bubble = ((RectTransform)M.OutButtonChildButton.transform).ScreenRect;
			// Only a tap near the bubble's right edge dismisses it. That clears isFirst1, so the
			// bubble does not return on the next hide and show.
			Tap (bubble.center.x, bubble.center.y);   // 气泡中间不是“知道了”
			Assert.True (M.OutButtonChildButton.activeSelf);
			Tap (bubble.xMax - 10, bubble.center.y);
			Assert.False (M.OutButtonChildButton.activeSelf);
			Assert.False (M.isFirst1);
			Play.Do ("click 显示穴位", "click 显示穴位");
			Assert.False (M.OutButtonChildButton.activeSelf);

			// The link button calls GoTo_m_com on the Android activity.
			Play.Do ("click outButton");
			Assert.Contains ("[Android] com.unity3d.player.UnityPlayer.currentActivity.GoTo_m_com()", Play.Output.ToString ());
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void MenusOpenAndCloseAndTheSideButtonSlidesTheRegionMenuAndSnapsBack ()
		{
			Start ();
			Assert.DoesNotContain ("显示穴位", Play.Screen ());
			Play.Do ("click 功能", "frames 1");
			Assert.Contains ("显示穴位", Play.Screen ());
			// The function button's text is white while its menu is open.
			Assert.Equal (Color.white, Label (Play.Find ("funcButton").GetComponent<Button> ()).color);
			Play.Do ("click 功能", "frames 1");
			Assert.DoesNotContain ("显示穴位", Play.Screen ());

			var panel = (RectTransform)M.MainPanel.transform;
			var side = (RectTransform)M.BtsjButton.transform;
			// Dragging the model slides the region menu fully off screen, by its own width.
			Play.Do ("drag 700 300 760 300", "wait 1.5");
			Assert.Equal (-panel.rect.width, panel.anchoredPosition.x, 1);
			// The side button slides the menu back to 0.032 of the 1080-pixel width and hides
			// itself by its own width.
			Play.Do ("click btsjButton", "wait 1.5");
			Assert.Equal (0.032f * 1080, panel.anchoredPosition.x, 1);
			Assert.Equal (-side.rect.width, side.anchoredPosition.x, 1);
			Play.Do ("drag 700 300 760 300", "wait 2");
			Assert.Equal (-panel.rect.width, panel.anchoredPosition.x, 1);
			Assert.Equal (0, side.position.x);

			var at = side.ScreenRect.center;
			// A dragged side button snaps back to the left edge within 2 s but keeps its new
			// height.
			Player.Drag (at.x, at.y, at.x + 150, at.y - 100);
			Assert.True (side.position.x > 50);
			Play.Do ("wait 2");
			Assert.Equal (0, side.position.x);
			Assert.True (side.ScreenRect.center.y < at.y - 50);
			// 同时拖过左边与上边：上边照样挡住
			at = side.ScreenRect.center;
			// A drag past the top stops the button below the back button's height.
			Player.Drag (at.x, at.y, at.x - 100, 720);
			Assert.True (side.ScreenRect.yMax < 720 - ((RectTransform)M.BackButton.transform).rect.height + 1);
			Assert.Equal (0, Player.Errors);
		}

		// 规则：奇穴的信息来自 newPoints.json；弹框的关闭按钮关掉它
		[Fact]
		public void ExtraPointsTakeTheirInfoFromNewPointsAndThePopupCloses ()
		{
			Start ();
			// 印堂's attending text must match newPoints.json, not AcuInfo.json.
			Tap ("印堂");
			Assert.Equal ("印堂", Pop.Title_1.text);
			Assert.Equal (Data ("newPoints.json", "印堂").GetProperty ("attending").GetString (), Pop.Info_2.text);
			Play.Do ("click closeButton", "frames 1");
			// The popup's close button hides it and restores the point's full opacity.
			Assert.False (M.InfoImage.gameObject.activeSelf);
			Assert.Equal (1, Alpha ("印堂"));
			Assert.Equal (0, Player.Errors);
		}

		// 规则：答错别的穴位也算错（弹框收起、计数加一），答对清零；每个常用穴问过一遍才会再问
		[Fact]
		public void TheTestCountsAWrongPointAsWrongAndAsksEveryCommonPointOnceARound ()
		{
			Start (RuntimePlatform.WindowsPlayer, "胸腔");
			Play.Do ("click 功能", "click 找穴测试", "frames 2");
			// Any chest point other than the asked one counts as a miss, raising
			// findPointTextCount to 1.
			Tap (Chest.First (p => p != Asked));
			Assert.True (M.ErrorPanel.activeSelf);
			Assert.False (M.InfoImage.gameObject.activeSelf);
			Assert.Equal (1, M.findPointTextCount);
			Play.Do ("wait 1.2");

			var asked = new System.Collections.Generic.List<string> ();
			// Each correct answer resets the count to 0. Three correct answers cover the three
			// chest points once each, compared after sorting. The next round again asks a chest
			// point.
			for (int i = 0; i < 3; i++) {
				asked.Add (Asked);
				Tap (Asked);
				Assert.Equal (0, M.findPointTextCount);
			}
			Assert.Equal (Chest.OrderBy (p => p), asked.OrderBy (p => p));
			Assert.Contains (Asked, Chest);
			Assert.Equal (0, Player.Errors);
		}

		// 规则：搜索按名字开头匹配当前模型的穴位，去掉多余的结果项；“无此穴位”点了没有反应
		[Fact]
		public void SearchMatchesNamePrefixesOfTheCurrentModelOnly ()
		{
			Start ();
			Play.Do ("click 功能", "click 查穴位", "type InputField 天", "wait 1");
			// 天 matches two points by name prefix, so exactly two result items remain.
			Assert.Equal (2, M.InputFiled.transform.Find ("Panel/Content").childCount);
			Assert.Contains ("天枢", Play.Screen ());
			Assert.Contains ("天突", Play.Screen ());
			// Narrowing to 天突 leaves one item; the extra frame lets the surplus item go.
			Play.Do ("type InputField 天突", "wait 1", "frames 1");
			Assert.Equal (1, M.InputFiled.transform.Find ("Panel/Content").childCount);

			// The head-and-neck model has no point starting with 合, so only 无此穴位 is listed.
			// Clicking it leaves the field of view at 60.
			Play.Do ("click 头颈", "wait 1", "click 功能", "click 查穴位", "type InputField 合", "wait 1");
			Assert.Contains ("无此穴位", Play.Screen ());
			Play.Do ("click 无此穴位", "wait 1");
			Assert.Equal (60, M.MyCamera.fieldOfView);
			Assert.Equal (0, Player.Errors);
		}
	}
}
