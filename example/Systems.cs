// 场景 1（解剖：心血管/消化/妇产科/妊娠，由 "noDestory" 的 SwitchName 选择）：只建出脚本查找或绑定的物体。
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
	public static partial class Scenes
	{
		public static void Systems ()
		{
			Build.Camera (Color.black, new Vector3 (0, 1, -10));
			// Controller 先建：它的 Start 定下 ShowSystem，左面板与视频列表的 Start 要用
			var c = new GameObject ("Controller", typeof (Controller), typeof (FingerGesturesController), typeof (PinchRecognizer)).GetComponent<Controller> ();
			c.BofangZantingSprites = sysSprites ("bofangzanting", 2);
			c.VideoClips = new List<VideoClip> {
				new VideoClip ("心脏瓣膜", 300, 30), new VideoClip ("血液循环", 300, 30), new VideoClip ("消化与吸收", 300, 30),
				new VideoClip ("妇产科讲解", 300, 30), new VideoClip ("受精过程", 300, 30), new VideoClip ("受精卵进入子宫过程", 300, 30),
				new VideoClip ("胎儿发育_1", 90, 30), new VideoClip ("胎儿发育_2", 600, 30) };

			var canvas = Build.Canvas ();
			// c.GRUI is the Canvas component of the root canvas, which Build.Canvas gave a
			// GraphicRaycaster.
			c.GRUI = canvas.GetComponent<Canvas> ();
			var root = canvas.AddComponent<RootCanvasController> ();
			// TitleText, and LocalText below, are each shared by Controller and
			// RootCanvasController through chained assignment.
			c.TitleText = root.TitleText = Build.Text ("TitleText", canvas, "");
			Build.Anchor (c.TitleText.gameObject, new Vector2 (0.5f, 1), new Vector2 (0.5f, 1), new Vector2 (0.5f, 1)).sizeDelta = new Vector2 (600, 30);
			c.LocalText = root.LocalNameText = Build.Text ("LocalText", c.TitleText.gameObject, "");
			// LocalText hangs under the title: its anchor is the title's bottom centre and its
			// pivot its own top centre, so the two 600x30 boxes stack with no gap.
			Build.Anchor (c.LocalText.gameObject, new Vector2 (0.5f, 0), new Vector2 (0.5f, 0), new Vector2 (0.5f, 1)).sizeDelta = new Vector2 (600, 30);
			c.BackButton = root.BackButton = Build.Button ("BackButton", canvas);
			Build.Anchor (c.BackButton.gameObject, new Vector2 (0, 1), new Vector2 (0, 1), new Vector2 (0, 1));

			// 左：器官按钮（图标下方是文字），文字与图片由脚本按系统设置
			var left = Build.UI ("leftPanel", canvas, typeof (LeftPanelController));
			Build.Anchor (left, new Vector2 (0, 0.5f), new Vector2 (0, 0.5f), new Vector2 (0, 0.5f));
			var lp = left.GetComponent<LeftPanelController> ();
			lp.switchedName = "";
			// Sprite counts per system are 6 xunhuan, 12 xiaohua, 6 fuchanke and 2 renshen, named
			// name0 up to name(n-1), for example xiaohua0 to xiaohua11.
			lp.ButtonsSprites = sysSprites ("xunhuan", 6);
			lp.XiaohuaButtonsSprites = sysSprites ("xiaohua", 12);
			lp.FuchankeButtonsSprites = sysSprites ("fuchanke", 6);
			lp.RenshenButtonsSprites = sysSprites ("renshen", 2);
			// The empty label is not null, so each organ button still gets a "Text" child with
			// labelSize 40x20 under its icon; the array order decides which button goes to which
			// field below.
			var organs = new[] { "XinzangButton", "DongmaiButton", "JingmaiButton", "YixianButton", "DachangButton", "XiaochangButton" }.Select (n => sysIconButton (n, left, "", new Vector2 (40, 20))).ToArray ();
			lp.XinzangButton = organs [0];
			lp.DongmaiButton = organs [1];
			lp.JingmaiButton = organs [2];
			lp.YixianButton = organs [3];
			lp.DachangButton = organs [4];
			lp.XiaochangButton = organs [5];

			// 右：工具按钮，它的每个子物体都是按钮
			var right = Build.UI ("rightPanel", canvas, typeof (RightPanelControler));
			Build.Anchor (right, new Vector2 (1, 0.5f), new Vector2 (1, 0.5f), new Vector2 (1, 0.5f));
			var rp = right.GetComponent<RightPanelControler> ();
			// Each entry is "name:label" split at ':', so "SplitButton:拆分" gives a button named
			// SplitButton with the label 拆分 and an 80x20 label size.
			var tools = new[] { "LookAtButton:正视", "SplitButton:拆分", "SearchButton:搜索", "BrushButton:笔刷", "MultipleChoiceButton:多选", "ShowHidedButton:显示隐藏", "ShowAllButton:显示全部", "UndoButton:撤销" }
				.Select (s => sysIconButton (s.Split (':') [0], right, s.Split (':') [1], new Vector2 (80, 20))).ToArray ();
			// This replaces sysIconButton's top-left anchor, so each tool button spans the panel's
			// width from its top edge.
			foreach (var b in tools)
				Build.Anchor (b.gameObject, new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (0.5f, 1));
			rp.LookAtButton = tools [0];
			rp.SplitButton = tools [1];
			rp.SearchButton = tools [2];
			rp.BrushButton = tools [3];
			rp.MultipleChoiceButton = tools [4];
			rp.ShowHidedButton = tools [5];
			rp.ShowAllButton = tools [6];
			rp.UndoButton = tools [7];
			rp.SplitSprites = sysSprites ("split", 2);
			rp.SearchSprites = sysSprites ("search", 2);
			rp.BrushSprites = sysSprites ("brush", 2);
			rp.MultipleChoiceSprites = sysSprites ("multiplechoice", 2);

			// 点中部件时的弹出层：隐藏 / 透明 / 视频，自左上角向右下展开
			var popup = Build.Image ("PopupPanel", canvas).gameObject;
			// The panel is anchored to the canvas's bottom-left with a top-left pivot, so its
			// anchoredPosition is the distance from the screen's bottom-left corner to the panel's
			// top-left corner.
			Build.Anchor (popup, Vector2.zero, Vector2.zero, new Vector2 (0, 1));
			var ppc = popup.AddComponent<PopupPanelController> ();
			ppc.HideButton = sysMenuButton ("HideButton", popup, "隐藏");
			ppc.TransparentButton = sysMenuButton ("TransparentButton", popup, "透明");
			ppc.ShowVideoButton = sysMenuButton ("ShowVideoButton", popup, "视频");
			// The centre marker is a child of the canvas, not of the popup; it takes no raycasts
			// and starts hidden.
			ppc.ModelCenterPosImage = Build.Image ("ModelCenterPosImage", canvas);
			ppc.ModelCenterPosImage.raycastTarget = false;
			Build.Inactive (ppc.ModelCenterPosImage.gameObject);
			// These lists start empty rather than null, so calling Add on them does not throw.
			ppc.TransparentObjectsList = new List<GameObject> ();
			ppc.hidedObjectsList = new List<GameObject> ();
			ppc.bofangHidedObjectList = new List<GameObject> ();
			ppc.tapName = "";
			ppc.NeedHideUIs = new[] { left, right };

			// 搜索框（子物体 Text、Placeholder）与它下方的结果列表（第一项是模板）
			var input = Build.UI ("InputField", canvas, typeof (Image), typeof (InputField), typeof (InputFieldController));
			Build.Anchor (input, new Vector2 (0.5f, 1), new Vector2 (0.5f, 1), new Vector2 (0.5f, 1));
			Build.Stretch (Build.Text ("Text", input, "").gameObject);
			Build.Stretch (Build.Text ("Placeholder", input, "请输入名称").gameObject);
			// Controller and RightPanelControler get the same InputField component.
			c.InputField = rp.InputField = input.GetComponent<InputField> ();
			var ifc = input.GetComponent<InputFieldController> ();
			ifc.prevalue = "";
			ifc.ResultPanel = Build.UI ("ResultPanel", input, typeof (Image), typeof (Mask), typeof (ScrollRect));
			// Anchors (0,0)-(1,0) with a top pivot and zero size: ResultPanel spans the field's
			// width, hangs from its bottom edge and has zero height.
			Build.Anchor (ifc.ResultPanel, Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 1)).sizeDelta = Vector2.zero;
			ifc.ContentPanel = Build.UI ("ContentPanel", ifc.ResultPanel, typeof (GridLayoutGroup));
			// Anchor returns the RectTransform, which becomes the content directly; the next
			// line's zero sizeDelta makes it full width and zero height at the top.
			ifc.ResultPanel.GetComponent<ScrollRect> ().content = Build.Anchor (ifc.ContentPanel, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			ifc.ResultPanel.GetComponent<ScrollRect> ().content.sizeDelta = Vector2.zero;
			ifc.ResultItem = Build.UI ("ResultItem", ifc.ContentPanel, typeof (Image), typeof (Button), typeof (ResultItemController));
			Build.Stretch (Build.Text ("Text", ifc.ResultItem, "").gameObject);

			// 视频：画面在屏幕中线右侧（轴心在左边），上栏关闭，下栏进度条、播放/暂停、时间、全屏；指针进入时显示两栏
			var video = Build.Inactive (Build.UI ("VideoRawImage", canvas, typeof (RawImage), typeof (VideoPlayer), typeof (AudioSource), typeof (VideoController)));
			// Build.UI adds every component before Inactive runs, so the hidden object already has
			// them all; a centre anchor with a left pivot on a 1080-wide screen puts the video's
			// left edge at x 540.
			Build.Anchor (video, new Vector2 (0.5f, 0.5f), new Vector2 (0.5f, 0.5f), new Vector2 (0, 0.5f));
			c.VideoRawImage = video.GetComponent<RawImage> ();
			var vc = video.GetComponent<VideoController> ();
			// VideoController is given the VideoPlayer on its own object; with playOnAwake off,
			// nothing plays on its own when the object wakes.
			vc.VideoPlayer = video.GetComponent<VideoPlayer> ();
			vc.VideoPlayer.playOnAwake = false;
			vc.QuanpingSprites = sysSprites ("quanping", 2);
			vc.TopBgImage = Build.Image ("TopBgImage", video);
			// Each bar is made inactive as well as its parent, so turning on the video shows the
			// picture without the bars until they are turned on.
			Build.Anchor (Build.Inactive (vc.TopBgImage.gameObject), new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			// A null label means the icon buttons here get no Text child, and labelSize goes
			// unused.
			vc.CloseButton = sysIconButton ("CloseButton", vc.TopBgImage.gameObject, null, Vector2.zero);
			Build.Anchor (vc.CloseButton.gameObject, new Vector2 (1, 0.5f), new Vector2 (1, 0.5f), new Vector2 (1, 0.5f));
			vc.BottonBgImage = Build.Image ("BottonBgImage", video);
			Build.Anchor (Build.Inactive (vc.BottonBgImage.gameObject), Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 0));
			var bar = vc.BottonBgImage.gameObject;
			vc.ProgressImage = Build.Image ("ProgressImage", bar);
			Build.Anchor (vc.ProgressImage.gameObject, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			vc.ProgressImage.gameObject.AddComponent<ProgressImageController> ();
			vc.ValueImage = Build.Image ("ValueImage", vc.ProgressImage.gameObject);
			// ValueImage runs along ProgressImage's left edge with a left-middle pivot, so its
			// width alone sets how far the fill reaches; CurrentValueImage is pinned to its
			// right-middle point and moves with that end.
			Build.Anchor (vc.ValueImage.gameObject, Vector2.zero, new Vector2 (0, 1), new Vector2 (0, 0.5f));
			vc.CurrentValueImage = Build.Image ("CurrentValueImage", vc.ValueImage.gameObject);
			Build.Anchor (vc.CurrentValueImage.gameObject, new Vector2 (1, 0.5f), new Vector2 (1, 0.5f), new Vector2 (0.5f, 0.5f));
			vc.PlayStopButton = sysIconButton ("PlayStopButton", bar, null, Vector2.zero);
			// A left-middle anchor and pivot with (10,0) put the button 10 units in from the bar's
			// left; the two time texts sit 40 in from each side.
			Build.Anchor (vc.PlayStopButton.gameObject, new Vector2 (0, 0.5f), new Vector2 (0, 0.5f), new Vector2 (0, 0.5f)).anchoredPosition = new Vector2 (10, 0);
			// Index 0, bofangzanting0, is the video button's starting sprite; the heartbeat button
			// below gets index 1.
			vc.PlayStopButton.image.sprite = c.BofangZantingSprites [0];
			vc.CurrentValueText = Build.Text ("CurrentValueText", bar, "00:00");
			Build.Anchor (vc.CurrentValueText.gameObject, new Vector2 (0, 0.5f), new Vector2 (0, 0.5f), new Vector2 (0, 0.5f)).anchoredPosition = new Vector2 (40, 0);
			vc.TotalValueText = Build.Text ("TotalValueText", bar, "00:00");
			Build.Anchor (vc.TotalValueText.gameObject, new Vector2 (1, 0.5f), new Vector2 (1, 0.5f), new Vector2 (1, 0.5f)).anchoredPosition = new Vector2 (-40, 0);
			vc.QuanPingButton = sysIconButton ("QuanPingButton", bar, null, Vector2.zero);
			Build.Anchor (vc.QuanPingButton.gameObject, new Vector2 (1, 0.5f), new Vector2 (1, 0.5f), new Vector2 (1, 0.5f));
			// quanping0 is the full-screen button's starting sprite.
			vc.QuanPingButton.image.sprite = vc.QuanpingSprites [0];

			// 心脏上方的播放/停止心跳按钮（脚本按心脏的屏幕位置摆放）
			c.BofangAniamtionButton = Build.Button ("BofangAniamtionButton", canvas);
			// A bottom-left anchor with a centre pivot makes anchoredPosition the button's centre
			// measured in canvas units from the screen's bottom-left; it is 40x40 and starts
			// hidden.
			Build.Anchor (Build.Inactive (c.BofangAniamtionButton.gameObject), Vector2.zero, Vector2.zero, new Vector2 (0.5f, 0.5f)).sizeDelta = new Vector2 (40, 40);
			c.BofangAniamtionButton.image.sprite = c.BofangZantingSprites [1];

			// 左下角的视频资料按钮：子物体 0 是向上展开的列表（第一项是模板：0 图片按钮，1 名称），然后是按钮文字
			c.VideodataButton = rp.VideodadaButton = Build.Button ("VideodataButton", canvas);
			Build.Anchor (c.VideodataButton.gameObject, Vector2.zero, Vector2.zero, Vector2.zero);
			// VideosdataControler gets the button it sits on, its sprites and the left panel.
			var vdc = c.VideodataButton.gameObject.AddComponent<VideosdataControler> ();
			vdc.videodataButton = c.VideodataButton;
			vdc.VideosButtonSprites = sysSprites ("videos", 2);
			c.VideodataButton.image.sprite = vdc.VideosButtonSprites [0];
			// The images are named VideoPng0 to VideoPng8.
			vdc.VideoPngs = sysSprites ("VideoPng", 9);
			vdc.LeftPanel = left;
			// Build.Button got no label, so bgPanel becomes the button's child 0 as the comment
			// above requires; it starts inactive, so the list is closed.
			vdc.bgPanel = Build.Inactive (Build.UI ("bgPanel", c.VideodataButton, typeof (Image), typeof (Mask), typeof (ScrollRect)));
			Build.Anchor (vdc.bgPanel, new Vector2 (0, 1), new Vector2 (0, 1), new Vector2 (0, 1));
			vdc.contentPanel = Build.UI ("contentPanel", vdc.bgPanel, typeof (GridLayoutGroup));
			vdc.bgPanel.GetComponent<ScrollRect> ().content = Build.Anchor (vdc.contentPanel, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			vdc.bgPanel.GetComponent<ScrollRect> ().content.sizeDelta = Vector2.zero;
			// Item's children are added in the order Button, then Text, giving the 0 image button
			// and 1 name described above.
			vdc.Item = Build.UI ("Item", vdc.contentPanel, typeof (Image), typeof (VideodataItemController));
			Build.Anchor (Build.Button ("Button", vdc.Item).gameObject, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			Build.Anchor (Build.Text ("Text", vdc.Item, "").gameObject, Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 0)).sizeDelta = new Vector2 (0, 20);
			// The label is added last, so it is child 1 and the list stays child 0; Stretch makes
			// it fill the button.
			Build.Stretch (Build.Text ("Text", c.VideodataButton.gameObject, "视频资料").gameObject);

			c.MousePosText = Build.Text ("MousePosText", canvas, "");
			Build.Inactive (c.MousePosText.gameObject);
			c.PopupPanel = popup;
			c.RightPanel = right;
			c.LeftPanel = left;
			c.pinchObj = new GameObject ("pinchObj");
			// lineRoot is not stored in any field here.
			new GameObject ("lineRoot");

			// 场景自带的人体（妇产科、妊娠由 Controller 换成自己的模型）
			var body = Object.Instantiate (Resources.Load<GameObject> ("xunhuanxiaohua"));
			// Instantiate throws if Resources.Load finds no "xunhuanxiaohua" prefab and returns
			// null; body and CurrentModelObject start as the same instance.
			c.body = c.CurrentModelObject = body;
			c.BodyAnimator = body.GetComponent<Animator> ();
			// The heart parts are found by their place in the hierarchy (child 0 of child 0, then
			// the object named 心脏 under child 0, child 1, child 0); a prefab laid out differently
			// makes these lookups throw.
			c.xinzangDong = body.transform.GetChild (0).GetChild (0).gameObject;
			c.xinzangJing = body.transform.GetChild (0).GetChild (1).GetChild (0).Find ("心脏").gameObject;
		}

		/// <summary>
		/// Names are name plus index, so sysSprites ("split", 2) gives split0 and split1; n of 0
		/// gives an empty array.
		/// </summary>
		static Sprite[] sysSprites (string name, int n) => Enumerable.Range (0, n).Select (i => Build.Sprite (name + i)).ToArray ();

		// 图标按钮；label 不为 null 时文字挂在图标下方
		static Button sysIconButton (string name, GameObject parent, string label, Vector2 labelSize)
		{
			// No label is passed to Build.Button, so the only child the button can get is the Text
			// added below.
			var b = Build.Button (name, parent);
			Build.Anchor (b.gameObject, new Vector2 (0, 1), new Vector2 (0, 1), new Vector2 (0, 1));
			// The Text spans the button's bottom edge with a top pivot, so it hangs below the
			// icon; labelSize (80,20) makes it 80 wider than the button and 20 high.
			if (label != null)
				Build.Anchor (Build.Text ("Text", b.gameObject, label).gameObject, Vector2.zero, new Vector2 (1, 0), new Vector2 (0.5f, 1)).sizeDelta = labelSize;
			return b;
		}

		// 弹出层的按钮：文字铺满按钮
		static Button sysMenuButton (string name, GameObject popup, string label)
		{
			var b = Build.Button (name, popup);
			// Each menu button spans the popup's width from its top edge, and its label fills it.
			Build.Anchor (b.gameObject, new Vector2 (0, 1), Vector2.one, new Vector2 (0.5f, 1));
			Build.Stretch (Build.Text ("Text", b.gameObject, label).gameObject);
			return b;
		}
	}
}
