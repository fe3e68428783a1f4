// 首页与启动画面
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Meridian.Tests
{
	public class HomeTests
	{
		[Fact]
		public void TilesOpenTheViewersAndTheMorePanelSlidesInAndOut ()
		{
			Play.Start ("home");
			// The one-second wait lets the panel finish sliding in before its text is read.
			Play.Do ("click 更多", "wait 1");
			Assert.Contains ("更多精彩内容", Play.Screen ());
			Play.Do ("click 关闭", "wait 1");
			// After closing, the panel object is deactivated, not merely moved off screen.
			Assert.False (Play.Find ("Canvas").transform.Find ("MorePanel").gameObject.activeSelf);

			Play.Do ("click 妇产科讲解", "frames 1");
			Assert.Equal ("1", Player.ActiveScene);
			// The persistent noDestory object carries the clicked tile's name into scene "1".
			Assert.Equal ("妇产科讲解", Play.Find ("noDestory").GetComponent<NoDestoryController> ().SwitchName);

			// Home is restarted because the previous click left it for scene "1".
			Play.Start ("home");
			Play.Do ("click 中医穴位经络", "frames 1");
			Assert.Equal ("2", Player.ActiveScene);
		}

		[Fact]
		public void WheelAndScrollBarMoveTheTilesAndLayoutFollowsTheScreen ()
		{
			Play.Start ("home");
			var content = (RectTransform)Play.Find ("ContentPanel").transform;
			var scroll = (RectTransform)Play.Find ("ScrollPanel").transform;
			float width = scroll.rect.width;
			// SetScreenSize takes "width-height"; after a frame the screen is 800 high and the
			// scroll panel has widened.
			Play.Find ("Canvas").SendMessage ("SetScreenSize", "1280-800");
			Play.Do ("frames 1");
			Assert.Equal (800, Screen.height);
			Assert.True (scroll.rect.width > width);
			Play.Do ("resize 1080 500");
			Assert.True (scroll.rect.height < 420);

			float top = content.anchoredPosition.y;
			// Scrolling down over the tiles raises the content's anchored y by more than 20.
			Play.Do ("mouse 400 300", "scroll -3");
			Assert.True (content.anchoredPosition.y > top + 20);
			// 滚到底：卡片不盖住标题（点标题不打开模块），滚动条在卡片右边
			var title = ((RectTransform)Play.Find ("TitleText").transform).ScreenRect.center;
			// After scrolling to the bottom, a click on the title's centre must not reach a tile,
			// so scene "1" is never loaded.
			Play.Do ("scroll -10", $"mouse {title.x} {title.y}", "down 0", "up 0", "frames 1");
			Assert.DoesNotContain ("[scene] load 1", Play.Output.ToString ());
			var bar = ((RectTransform)Play.Find ("ScrollBarSliderIamge").transform).ScreenRect;
			Assert.True (bar.xMin > scroll.ScreenRect.xMax);

			var slider = bar.center;
			// Dragging the slider 200 pixels up brings the content back to the top, where y is 0.
			Play.Do ($"drag {slider.x} {slider.y} {slider.x} {slider.y + 200}");
			Assert.Equal (0, content.anchoredPosition.y, 1);

			Play.Do ("resize 1600 900");
			Assert.True (scroll.rect.width > width);
		}

		[Fact]
		public void HoveringTheLogoShowsTheCursorImageAndAClickOpensTheCompanySite ()
		{
			Play.Start ("home");
			var logo = ((RectTransform)Play.Find ("IcoButton").transform).ScreenRect.center;
			Play.Do ($"mouse {logo.x} {logo.y}");
			// Hovering hides the system cursor and creates a CursorIamge object; leaving the logo
			// reverses both.
			Assert.False (Cursor.visible);
			Assert.NotNull (Play.Find ("CursorIamge"));
			Play.Do ("down 0", "up 0");
			Assert.Contains ("[OpenURL] http://company.example", Play.Output.ToString ());
			Play.Do ("mouse 540 300");
			Assert.True (Cursor.visible);
			Assert.Null (Play.Find ("CursorIamge"));
		}

		// screen 列出的启动图不透明度
		static float Alpha () => float.Parse (Regex.Match (Play.Screen (), @"Img \(alpha ([0-9.]+)\)").Groups [1].Value, CultureInfo.InvariantCulture);

		[Fact]
		public void SplashFadesInAndOutThenLoadsTheMeridianScene ()
		{
			Play.Start ("splash");
			// The timing is 0.5 s fading in, a further 1 s fading out, then 0.6 s more by which
			// the meridian scene has loaded.
			float first = Alpha ();
			Play.Do ("wait 0.5");
			float high = Alpha ();
			Assert.True (high > first);
			Play.Do ("wait 1");
			Assert.True (Alpha () < high);
			Play.Do ("wait 0.6");
			Assert.Equal ("meridian", Player.ActiveScene);
		}
	}
}
