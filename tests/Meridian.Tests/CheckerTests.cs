// 开发者工具（数据核对 MyText，TestController 的视频画面）
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Meridian.Tests
{
	public class CheckerTests
	{
		/// <summary>
		/// The absolute Windows folder MyText reads its model folders from. Where this string is
		/// not a rooted path, Path.Combine in the second test places it under the temporary
		/// directory. Making that directory current then lets the same string name the created
		/// folders.
		/// </summary>
		const string Folders = "D:\\workspace\\project\\PelmeNixShenQi2_FuZhu\\Assets\\Resources\\3DModel\\";

		/// <summary>
		/// Reads a private instance List&lt;string&gt; field of the MyText component on the
		/// "MyText" object by reflection. A wrong field name makes GetField return null, so the
		/// test fails with an exception rather than an assertion.
		/// </summary>
		static List<string> Names (string field) => (List<string>)typeof (MyText).GetField (field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Play.Find ("MyText").GetComponent<MyText> ());

		[Fact]
		public void MyTextLoadsEveryRegionModelAndThePointFilesThenStopsAtItsWindowsFolders ()
		{
			// Without the folders, the lists filled before the failing step still show what was
			// loaded. CommonPointsList stays empty because Start never reaches it, and
			// Player.Errors counts only that one exception.
			Play.Start ("checker");
			Play.Do ("frames 10");
			var output = Play.Output.ToString ();
			// MyText 的 Windows 文件夹（D:\...\3DModel\1）在这里不存在：Start 在 makeNames 处抛出（原代码的已知行为）
			Assert.Contains ("[exception] DirectoryNotFoundException", output);
			Assert.Equal (1, Player.Errors);
			Assert.Equal (29, Names ("AllPointsOnModel").Count);
			Assert.Contains ("奇穴-鹤顶", Names ("AllPointsOnModel"));
			Assert.Equal (4, Names ("AllMeridiansOnModel").Count);
			Assert.Equal (29, Names ("AllPointsInJson").Count);
			Assert.DoesNotContain ("\"Meridian\"", output);
			Assert.Empty (Names ("CommonPointsList"));
		}

		// 有了开发者的两个文件夹，Start 走完：读 Meridian.json 与 commonPoints.json，逐个部位核对常用穴位（名称相同或以之开头即算有）
		[Fact]
		public void MyTextReportsACommonPointMissingFromItsRegionModel ()
		{
			// The current directory is saved so the finally block can restore it after the test
			// switches to the temporary one.
			string dir = Directory.CreateTempSubdirectory ().FullName, was = Environment.CurrentDirectory;
			Directory.CreateDirectory (Path.Combine (dir, Folders + "1"));
			Directory.CreateDirectory (Path.Combine (dir, Folders + "2"));
			try {
				Environment.CurrentDirectory = dir;
				// Scenes.Start is called here instead of Play.Start, so the output capture is set
				// by hand. Player.Out writes into the same writer the assertions read.
				Play.Output = new StringWriter ();
				Player.Out = Play.Output;
				Scenes.Start ("checker");
				var xizu = Resources.Load<GameObject> ("meridian/xizu").transform;
				// Renaming 鹤顶 leaves that common point with no match in xizu, so it must be
				// reported. 足三里_左 still begins with 足三里, so that point counts as present under the
				// prefix rule.
				xizu.Find ("奇穴/鹤顶").name = "膝顶";
				xizu.Find ("足阳明胃经/足三里").name = "足三里_左";
				// Frames run inside the try because Start's folder lookups need the temporary
				// directory to be current.
				Play.Do ("frames 10");
			} finally {
				Environment.CurrentDirectory = was;
				Directory.Delete (dir, true);
			}
			var output = Play.Output.ToString ();
			Assert.Contains ("任脉", Names ("AllMeridiansInJson"));
			Assert.Equal (28, Names ("CommonPointsList").Count);
			// Exactly one check line may appear: the renamed 鹤顶. The prefixed 足三里_左 produces none.
			Assert.Equal (new [] { "===》 检查常用穴位：xizu => 鹤顶" }, output.Split ('\n').Where (l => l.Contains ("检查常用穴位")).Select (l => l.Trim ()));
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void TestControllerShowsTheVideoPlayersRenderTextureOnItsRawImage ()
		{
			Play.Start ("checker");
			var raw = Play.Find ("RawImage");
			var video = raw.GetComponent<VideoPlayer> ();
			// The RawImage shows the very texture object the VideoPlayer renders into, not a copy.
			Assert.Same (video.targetTexture, raw.GetComponent<RawImage> ().texture);
			Play.Do ("wait 1");
			Assert.Contains ("images: RawImage (RenderTexture 400x400: test frame 3", Play.Screen ());
			Assert.Equal (1, Player.Errors); // MyText 的 Windows 文件夹
		}
	}
}
