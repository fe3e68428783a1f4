// 测试的共同起点：用宿主的场景构建方法重新开始播放器，收集它打印的内容。
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

namespace Meridian.Tests
{
	public static class Play
	{
		/// <summary>
		/// Replaced on every Start call, so it holds only what the player printed since the most
		/// recent restart.
		/// </summary>
		public static StringWriter Output;

		public static void Start (string scene, string system = "心血管系统", RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
		{
			Output = new StringWriter ();
			// The writer is handed to Player before the scene starts, so messages printed while
			// the scene builds are captured too.
			Player.Out = Output;
			Scenes.Start (scene, system, platform);
			Player.Frames (2);
		}

		public static void Do (params string[] commands)
		{
			foreach (var c in commands)
				Player.Command (c);
		}

		public static string Screen () => Player.ScreenText ();

		public static GameObject Find (string name) => GameObject.Find (name);
	}
}
