// 宿主程序：注册各场景的构建方法，按参数加载起始场景，然后从标准输入读取播放器命令。
using System;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main (string[] args)
		{
			string scene = "home", system = "心血管系统";
			var platform = RuntimePlatform.LinuxPlayer;
			int width = 1080, height = 720;
			// Arguments are read as name-value pairs; i + 1 < args.Length drops a trailing name
			// with no value, so "--scene" alone leaves the default home.
			for (int i = 0; i + 1 < args.Length; i += 2) {
				switch (args [i]) {
				case "--scene":
					scene = args [i + 1];
					break;
				case "--system":
					system = args [i + 1];
					break;
				case "--platform":
					platform = (RuntimePlatform)Enum.Parse (typeof (RuntimePlatform), args [i + 1]);
					break;
				case "--screen":
					// "1920x1080" gives width 1920 and height 1080; a value without 'x' leaves wh
					// [1] missing and throws, as does a non-number.
					var wh = args [i + 1].Split ('x');
					width = int.Parse (wh [0]);
					height = int.Parse (wh [1]);
					break;
				default:
					Console.Error.WriteLine ("usage: --scene home|meridian|systems|launch|splash|checker [--system NAME] [--platform NAME] [--screen WxH]");
					return 2;
				}
			}
			Scenes.Start (scene, system, platform, width, height);
			Player.Run (Console.In);
			return 0;
		}
	}
}
