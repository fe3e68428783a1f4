// 启动与更新检查：更新服务器的替身（stubs/UpdateServer）在本进程里跑在空闲端口上，WWW 经 http_proxy 找到它
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Meridian.Tests
{
	public class LaunchTests
	{
		/// <summary>
		/// Uses the listener's actual bound port, which matters when it was started on port 0.
		/// </summary>
		static void Launch (TcpListener server, RuntimePlatform platform = RuntimePlatform.Android) => Launch (((IPEndPoint)server.LocalEndpoint).Port, platform);
		static void Launch (int port, RuntimePlatform platform = RuntimePlatform.Android)
		{
			// WWW sends its requests to http_proxy, so every host the app asks for reaches this
			// port.
			Environment.SetEnvironmentVariable ("http_proxy", "http://127.0.0.1:" + port);
			// Each launch gets a fresh persistentDataPath, so a file saved by an earlier launch
			// cannot satisfy a later assertion.
			Application.persistentDataPath = Directory.CreateTempSubdirectory ("launch").FullName;
			Play.Start ("launch", platform: platform);
		}

		// 网络的真实时间会落到玩家时钟上（WWW 每帧最多等一帧），所以按条件跑帧，最多 5 秒
		static void Until (Func<bool> done)
		{
			// The condition is checked before each frame, up to 150 frames. The final assertion
			// fails the test if it never became true.
			for (int i = 0; i < 150 && !done (); i++)
				Player.Frames (1);
			Assert.True (done ());
		}
		static Func<bool> Shows (string text) => () => Play.Screen ().Contains (text);
		static Func<bool> Scene (string name) => () => Player.ActiveScene == name;

		/// <summary>
		/// Prepends "--port 0" so the system picks a free port. Program.Start resets every option
		/// on each call, so settings from an earlier server do not carry over.
		/// </summary>
		static TcpListener Server (params string[] args) => global::Program.Start (new[] { "--port", "0" }.Concat (args).ToArray ());

		// 测试自己的假服务器：读完请求，回答固定的内容；body 为 null 时收下连接却不回答
		static TcpListener Fake (string body)
		{
			// Port 0 again gives a free port; disposing the listener in a test's using block ends
			// the accept loop through the catch below.
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			// Each accepted client stays referenced here. With a null body, the connection is held
			// open and never answered.
			var held = new List<TcpClient> ();
			Task.Run (async () => {
				for (;;) {
					TcpClient c;
					try { c = await listener.AcceptTcpClientAsync (); } catch { return; }
					held.Add (c);
					if (body == null)
						continue;
					var s = c.GetStream ();
					var buf = new byte[65536];
					string req = "";
					// Reads until the header end is found and the bytes after it reach
					// Content-Length. ASCII decoding keeps one char per byte, so the counts match.
					// Example: with Content-Length 40 and 12 chars after the blank line, reading
					// continues. A closed stream stops the loop early.
					for (int n, end; (end = req.IndexOf ("\r\n\r\n")) < 0 || req.Length - end - 4 < contentLength (req); req += Encoding.ASCII.GetString (buf, 0, n))
						if ((n = s.Read (buf, 0, buf.Length)) == 0)
							break;
					var bytes = Encoding.UTF8.GetBytes (body);
					// Connection: close plus Close mark where the answer ends, like the real stub.
					s.Write (Encoding.ASCII.GetBytes ($"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n"));
					s.Write (bytes);
					c.Close ();
				}
			});
			return listener;
		}
		static int contentLength (string req)
		{
			// Takes the first Content-Length header in any letter case; a request without one has
			// a body of 0.
			var m = Regex.Match (req, @"Content-Length:\s*(\d+)", RegexOptions.IgnoreCase);
			return m.Success ? int.Parse (m.Groups [1].Value) : 0;
		}

		[Fact]
		public void NoUpdateLoadsTheNextSceneAndAnUpdateShowsTheServersPopup ()
		{
			// With latest 1.0 the app is not older, so the server answers need_update 0 and the
			// app goes on to scene "1".
			using (var server = Server ("--latest", "1.0")) {
				Launch (server);
				Until (Scene ("1"));
				Assert.Contains ("need_update = 0", Play.Output.ToString ());
			}
			// With type 1 (optional) the popup shows the server's title and content and offers
			// both buttons. After a second it still waits on the launch scene for a choice.
			using (var server = Server ("--latest", "2.0", "--type", "1", "--title", "新版本2.0", "--content", "修复了若干问题")) {
				Launch (server);
				Until (Shows ("新版本2.0 | 修复了若干问题"));
				Assert.Contains ("buttons: 马上更新, 暂不更新", Play.Screen ());
				Play.Do ("wait 1");
				Assert.Equal ("launch", Player.ActiveScene);
			}
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AForcedUpdateDownloadsWithAPercentageThenCallsTheInstaller ()
		{
			var file = Path.GetTempFileName ();
			// 300 KB of seeded random bytes sent at 300 KB a second take about a second. That
			// leaves frames in which a percentage under 100 is visible.
			var apk = new byte[300 * 1024];
			new System.Random (6).NextBytes (apk);
			File.WriteAllBytes (file, apk);
			using (var server = Server ("--type", "0", "--file", file, "--rate", "300")) {
				Launch (server);
				// A forced update (type 0) shows only 马上更新, so the buttons line must end right
				// after it.
				Until (Shows ("buttons: 马上更新" + Environment.NewLine));
				// 看到弹窗后像用户一样稍等再点（弹窗出现后的下一帧脚本才排好按钮）
				Play.Do ("wait 0.3", "click 马上更新");
				// Accepts 1 to 99 with an optional decimal part, so 0% and 100% do not satisfy
				// this step.
				Until (() => Regex.IsMatch (Play.Screen (), @"\| [1-9][0-9]?(\.[0-9]+)?% \| 等待下载完成\.\."));
				Until (Shows ("100% | 完成"));
			}
			var saved = Application.persistentDataPath + "/testapk.apk";
			// The saved file must equal the served bytes exactly, and the installer is called with
			// that same path.
			Assert.Equal (apk, File.ReadAllBytes (saved));
			Assert.Contains ("[Android] com.unity3d.player.UnityPlayer.currentActivity.installNormal(\"" + saved + "\")", Play.Output.ToString ());
			Play.Do ("wait 0.3", "click 完成");
			Assert.True (Player.Quit);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AnOptionalUpdateCanBeSkipped ()
		{
			using (var server = Server ("--type", "1")) {
				Launch (server);
				Until (Shows ("暂不更新"));
				Play.Do ("wait 0.3", "click 暂不更新");
				Until (Scene ("1"));
			}
			Assert.Equal (0, Player.Errors);
		}

		// 服务器没开：请求立即失败；服务器不回答：玩家时钟 10 秒后超时（WWW 每帧最多等一帧的真实时间）
		[Fact]
		public void AServerDownOrSilentSaysDataFetchFailedAndGoesOn ()
		{
			// Binding and then stopping a listener yields a port with nothing behind it, so the
			// request fails at once instead of timing out.
			var closed = new TcpListener (IPAddress.Loopback, 0);
			closed.Start ();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop ();
			Launch (port);
			Until (Shows ("出错 | 数据获取失败！ | 点击继续"));
			Until (Scene ("1"));
			Assert.Equal (0, Player.Errors);

			// The fake accepts the connection but never answers, so only the player-clock timeout
			// ends the wait.
			using (var silent = Fake (null)) {
				Launch (silent);
				var info = Play.Find ("infoText").GetComponent<Text> ();
				Play.Do ("wait 10");
				Assert.Equal ("launch", Player.ActiveScene);
				// At 10 seconds the app is still waiting; one more second shows the timeout text
				// and moves on to scene "1".
				Play.Do ("wait 1");
				Assert.Equal ("请求超时", info.text);
				Assert.Equal ("1", Player.ActiveScene);
			}
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// A body that is not JSON, and JSON without need_update, each give their own error. The
		/// app stays on the launch scene, even after 2 s, until 点击继续 is clicked.
		/// </summary>
		[Theory]
		[InlineData ("<html>502 Bad Gateway</html>", "数据解析出错")]
		[InlineData ("{\"up_type\":\"0\"}", "数据need_update字段空！")]
		public void AnUnreadableOrIncompleteAnswerStopsUntilContinueIsClicked (string answer, string message)
		{
			using (var fake = Fake (answer)) {
				Launch (fake);
				Until (Shows ("出错 | " + message + " | 点击继续"));
				Play.Do ("wait 2");
				Assert.Equal ("launch", Player.ActiveScene);
				Play.Do ("click 点击继续", "frames 1");
				Assert.Equal ("1", Player.ActiveScene);
			}
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void AnIPhoneGoesOnAtOnceAndOtherPlatformsCannotInstall ()
		{
			using (var server = Server ("--type", "0")) {
				// On iPhone the check is skipped: within 1.5 s scene "1" is active and 检查升级 was
				// never logged.
				Launch (server, RuntimePlatform.IPhonePlayer);
				Play.Do ("wait 1.5");
				Assert.Equal ("1", Player.ActiveScene);
				Assert.DoesNotContain ("检查升级", Play.Output.ToString ());

				// 只有 Android 与 WindowsEditor 去检查，所以“安装不了”只在检查途中平台变了才走得到
				Launch (server);
				// The platform changes right after launch, while the check is in progress, so the
				// install step sees WebGLPlayer.
				Player.Platform = RuntimePlatform.WebGLPlayer;
				Until (Shows ("安装不了：WebGLPlayer | 继续"));
				Play.Do ("wait 0.3", "click 继续");
				Until (Scene ("1"));
			}
			Assert.Equal (0, Player.Errors);
		}
	}
}
