// 场景 "launch"：启动图与更新检查（LaunchController、UpdateController、UpController、ApkController），
// 只建出脚本查找或绑定的物体：画布 "Canvas" 下的 "infoText"、启动图、更新弹窗的面板、标题、内容与两个按钮。
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		public static void Launch ()
		{
			// 设备上 persistentDataPath 总是存在；这里它是一个设置（PERSISTENT_DATA_PATH），不存在时建出来
			Directory.CreateDirectory (Application.persistentDataPath);
			var canvas = Build.Canvas ();
			// UpdateController 先于 LaunchController：它的 Start 要在弹窗被隐藏前取按钮的文字（GetComponentInChildren 跳过隐藏的物体）
			var update = canvas.AddComponent<UpdateController> ();
			var launch = canvas.AddComponent<LaunchController> ();
			canvas.AddComponent<ApkController> ();
			launch.Img = Build.Image ("Img", canvas);
			launch.Img.sprite = Build.Sprite ("launch");
			// infoText is a strip along the bottom: anchors (0,0)-(1,0) stretch it across the full
			// width, and sizeDelta (0,60) adds no width but gives it a height of 60.
			Build.Anchor (Build.Text ("infoText", canvas, "").gameObject, new Vector2 (0, 0), new Vector2 (1, 0), new Vector2 (0.5f, 0)).sizeDelta = new Vector2 (0, 60);

			// 弹窗：铺满的背景面板（开始时由 LaunchController 隐藏，有更新时 UpdateController 显示）与居中的弹出面板
			var bg = Build.Image ("BgPanel", canvas).gameObject;
			Build.Stretch (bg);
			// UpController lives on BgPanel and is handed the same two buttons as UpdateController
			// below.
			var up = bg.AddComponent<UpController> ();
			// The chained assignment gives both controllers one BgPanel object, so one hides and
			// the other shows the same panel.
			launch.BgPanel = update.BgPanel = bg;
			update.PopUpPanel = Build.Image ("PopUpPanel", bg).gameObject;
			update.TitleText = Build.Text ("TitleText", update.PopUpPanel, "发现新版本");
			Build.Anchor (update.TitleText.gameObject, new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (0.5f, 1));
			update.InfoPanel = Build.UI ("InfoPanel", update.PopUpPanel);
			// InfoPanel spans the popup's width at mid height; the ContentSizeFitter lets
			// ContentText take its preferred width and height.
			Build.Anchor (update.InfoPanel, new Vector2 (0, 0.5f), new Vector2 (1, 0.5f), new Vector2 (0.5f, 0.5f));
			update.ContentText = Build.Text ("ContentText", update.InfoPanel, "");
			var fitter = update.ContentText.gameObject.AddComponent<ContentSizeFitter> ();
			fitter.horizontalFit = fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
			// The assignment chains from right to left, so UpController and UpdateController hold
			// the same Button.
			up.UpdateButton = update.UpdateButton = popupButton ("UpdateButton", update.PopUpPanel, "马上更新");
			// “暂不更新”只在建议更新时由 UpdateController 显示
			up.NoUpdateButton = update.NoUpdateButton = popupButton ("NoUpdateButton", update.PopUpPanel, "暂不更新");
			// NoUpdateButton starts hidden while UpdateButton stays active; popupButton gave both
			// the same bottom-centre anchor.
			Build.Inactive (update.NoUpdateButton.gameObject);
		}

		// 弹窗底部的按钮，文字 "Text" 是第一个子物体，横向铺满
		static Button popupButton (string name, GameObject parent, string label)
		{
			// A label is always passed, so "Text" is the button's only child and GetChild (0)
			// returns it.
			var b = Build.Button (name, parent, label);
			Build.Anchor (b.gameObject, new Vector2 (0.5f, 0), new Vector2 (0.5f, 0), new Vector2 (0.5f, 0));
			Build.Anchor (b.transform.GetChild (0).gameObject, new Vector2 (0, 0.5f), new Vector2 (1, 0.5f), new Vector2 (0.5f, 0.5f));
			return b;
		}
	}
}
