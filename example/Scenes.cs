// 场景表：Unity 的 Build Settings 中各场景的序号与名称，以及从命令行直接进入某场景时宿主要做的准备。
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		public static void Register ()
		{
			// The numbers are build indices, so index 0 is home; the names match those in
			// Program's --scene usage text.
			Player.AddScene (0, "home", Home);
			Player.AddScene (1, "systems", Systems);
			Player.AddScene (2, "meridian", Meridian);
			Player.AddScene (3, "launch", Launch);
			Player.AddScene (4, "splash", Splash);
			Player.AddScene (5, "checker", Checker);
		}

		// 重新开始播放器并进入一个场景；直接进入解剖场景时，像首页的模块按钮一样把选择留在 "noDestory" 上
		public static void Start (string scene, string system = "心血管系统", RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int width = 1080, int height = 720)
		{
			Player.Restart (platform, width, height);
			// The scenes are registered after Restart and before LoadScene looks one up by name.
			Register ();
			if (scene == "systems") {
				var noDestory = new GameObject ("noDestory");
				noDestory.AddComponent<NoDestoryController> ().SwitchName = system;
				Object.DontDestroyOnLoad (noDestory);
			}
			Player.LoadScene (scene);
		}
	}
}
