// 场景 "checker"（开发者工具）：MyText 核对模型与数据的名称；TestController 把 VideoPlayer 的画面接到 RawImage 上。
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
	public static partial class Scenes
	{
		public static void Checker ()
		{
			// MyText gets a bare GameObject with no RectTransform and no parent.
			new GameObject ("MyText").AddComponent<MyText> ();

			var canvas = Build.Canvas ();
			// The RawImage, VideoPlayer and TestController share one object, so each GetComponent
			// call below finds its component on raw.
			var raw = Build.UI ("RawImage", canvas, typeof (RawImage), typeof (VideoPlayer), typeof (TestController));
			((RectTransform)raw.transform).sizeDelta = new Vector2 (400, 400);
			var test = raw.GetComponent<TestController> ();
			test.RawImage = raw.GetComponent<RawImage> ();
			test.VideoPlayer = raw.GetComponent<VideoPlayer> ();
			test.VideoPlayer.clip = new VideoClip ("test", 90, 30);
		}
	}
}
