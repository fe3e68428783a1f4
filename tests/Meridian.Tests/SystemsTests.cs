// 解剖场景：心血管、消化、妇产科、妊娠四个系统，以及撤销、搜索匹配、按系统与名称选视频的规则
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Meridian.Tests
{
	public class SystemsTests
	{
		/// <summary>
		/// Expression-bodied, so Controller.Instance is read again on every access and follows
		/// whatever instance exists after each restart.
		/// </summary>
		static Controller C => Controller.Instance;
		/// <summary>
		/// Looked up again on each access rather than cached, for the same reason as C.
		/// </summary>
		static VideoPlayer Video => C.VideoRawImage.GetComponent<VideoController> ().VideoPlayer;

		/// <summary>
		/// Restarts the systems scene for the given system, then runs three more frames on top of
		/// the two that Play.Start already runs, before any assertion reads the screen.
		/// </summary>
		static void Start (string system)
		{
			Play.Start ("systems", system);
			Play.Do ("frames 3");
		}
		/// <summary>
		/// The true argument makes the search include inactive descendants, so hidden parts can
		/// still be found; First throws when no name matches, which fails the test.
		/// </summary>
		static GameObject Part (string name) => C.body.GetComponentsInChildren<Transform> (true).First (t => t.name == name).gameObject;
		/// <summary>
		/// Returns the first screen line that begins with "model", or an empty string when there is
		/// none.
		/// </summary>
		static string Model () => Play.Screen ().Split ('\n').FirstOrDefault (l => l.StartsWith ("model")) ?? "";
		/// <summary>
		/// Skips past the first colon and the space after it (IndexOf + 2), then splits on ", ";
		/// for "model m: 肝 (layer 8), 胃" this gives "肝 (layer 8)" and "胃", so a bare name matches
		/// only a part with no marker appended.
		/// </summary>
		static string[] Parts () => Model ().Substring (Model ().IndexOf (':') + 2).Split (", ");
		/// <summary>
		/// The texts and buttons lines are read by fixed position, the third and fourth screen
		/// lines, so these two depend on the order of the screen dump.
		/// </summary>
		static string Texts () => Play.Screen ().Split ('\n') [2];
		static string Buttons () => Play.Screen ().Split ('\n') [3];
		/// <summary>
		/// Moves the pointer, presses and releases button 0, then runs one frame so the click is
		/// handled before the caller asserts.
		/// </summary>
		static void Tap (float x, float y) => Play.Do ($"mouse {x} {y}", "down 0", "up 0", "frames 1");

		/// <summary>
		/// Each Start rebuilds the scene, so the checks for one system cannot see state left by the
		/// one before it.
		/// </summary>
		[Fact]
		public void EachSystemStartsWithItsTitleModelCollidersAndLeftButtons ()
		{
			Start ("心血管系统");
			Assert.StartsWith ("texts: 心血管系统 | 心脏 | 动脉 | 静脉 | 正视", Texts ());
			Assert.Contains ("胸主动脉", Parts ());
			Assert.DoesNotContain ("肝", Parts ());
			Assert.NotNull (Part ("胸主动脉").GetComponent<MeshCollider> ());
			// The skin has no collider here, but the gynecology skin below does, so colliders are
			// set per system and not per name.
			Assert.Null (Part ("皮肤").GetComponent<MeshCollider> ());

			Start ("消化系统");
			Assert.StartsWith ("texts: 消化系统 | 肝 | 胆囊 | 胃 | 消化腺 | 大肠 | 小肠 | 正视", Texts ());
			Assert.Contains ("肝", Parts ());
			Assert.DoesNotContain ("胸主动脉", Parts ());

			Start ("妇产科讲解");
			Assert.StartsWith ("model nvxing(Clone)", Model ());
			Assert.StartsWith ("texts: 妇产科讲解 | 盆骨 | 生殖系统 | 泌尿系统 | 正视", Texts ());
			Assert.NotNull (Part ("Female_Body_Skin").GetComponent<MeshCollider> ());
			Assert.Null (Part ("左眼").GetComponent<MeshCollider> ());
			Assert.NotNull (Part ("膀胱").GetComponent<MeshCollider> ());

			Start ("妊娠系统讲解");
			Assert.StartsWith ("model yunfu(Clone)", Model ());
			Assert.StartsWith ("texts: 妊娠系统讲解 | 胎儿 | 正视", Texts ());
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Choosing an organ narrows the model line to that organ's parts.
		/// </summary>
		[Fact]
		public void ChoosingAnOrganShowsOnlyItAndTurnsSearchOff ()
		{
			Start ("心血管系统");
			Play.Do ("click 动脉", "frames 1");
			Assert.Contains ("胸主动脉", Parts ());
			Assert.DoesNotContain ("下腔静脉干", Parts ());
			Play.Do ("click 静脉", "frames 1");
			Assert.Contains ("下腔静脉干", Parts ());
			Assert.DoesNotContain ("胸主动脉", Parts ());
			Play.Do ("click 心脏", "frames 1");
			// After the heart is chosen, the model line holds exactly 31 entries.
			Assert.Equal (31, Parts ().Length);
			Assert.DoesNotContain ("骨盆", Parts ());
			Assert.DoesNotContain ("搜索", Buttons ());

			Start ("消化系统");
			Play.Do ("click 肝", "frames 1");
			Assert.Equal (new[] { "肝" }, Parts ());
			Play.Do ("click 胃", "frames 1");
			Assert.Equal (new[] { "胃底", "胃体", "幽门" }, Parts ());

			Start ("妇产科讲解");
			Play.Do ("click 泌尿系统", "frames 1");
			Assert.Equal (new[] { "右肾", "左肾", "右输尿管", "左输尿管", "膀胱" }, Parts ());
			// The urinary system turns the body around; precision 1 compares 180 after rounding
			// both values to one decimal place.
			Assert.Equal (180, C.body.transform.eulerAngles.y, 1);

			Start ("妊娠系统讲解");
			Play.Do ("click 胎儿", "frames 1");
			Assert.Equal (new[] { "胎儿" }, Parts ());
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// In these tests, layer 9 appears on a part under the pointer and layer 8 on a selected
		/// part.
		/// </summary>
		[Fact]
		public void HoverOutlinesThePartAndTheHeartButtonStartsAndStopsTheBeat ()
		{
			Start ("心血管系统");
			Play.Do ("mouse 546 454");
			Assert.Contains ("胸主动脉 (layer 9)", Parts ());
			// Moving the pointer removes the marker from the previous part and puts it on the new
			// one.
			Play.Do ("mouse 540 514");
			Assert.Contains ("胸主动脉", Parts ());
			Assert.Contains ("主动脉瓣 (layer 9)", Parts ());

			// The first click swaps the static heart for the beating one, hides the body and sets
			// the animator to the "xinzang" state; the second click reverses all of this and sets
			// "stop".
			Play.Do ("click BofangAniamtionButton");
			Assert.Contains ("===> 播放动画按钮被点击了!!", Play.Output.ToString ());
			Assert.True (C.xinzangDong.activeSelf);
			Assert.False (C.xinzangJing.activeSelf);
			Assert.False (Part ("人体").activeSelf);
			Assert.Equal ("xinzang", C.BodyAnimator.stateName);

			Play.Do ("click BofangAniamtionButton");
			Assert.True (C.xinzangJing.activeSelf);
			Assert.True (Part ("人体").activeSelf);
			Assert.Equal ("stop", C.BodyAnimator.stateName);
			// After the pointer moves away and 2.5 seconds pass, the button is hidden.
			Play.Do ("mouse 800 300", "wait 2.5");
			Assert.False (C.BofangAniamtionButton.gameObject.activeSelf);
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Tapping a part names it, marks it with layer 8 and opens the popup; tapping empty space
		/// clears all three.
		/// </summary>
		[Fact]
		public void TapAPartSelectsAndNamesItAndOpensThePopup ()
		{
			Start ("消化系统");
			Tap (527, 463);
			Assert.Equal ("肝", C.LocalText.text);
			Assert.Contains ("肝 (layer 8)", Parts ());
			Assert.Contains ("buttons: BackButton, 肝, 胆囊, 胃, 消化腺, 大肠, 小肠, 正视, 拆分, 搜索, 笔刷, 多选, 显示隐藏, 显示全部, 撤销, 隐藏, 透明, 视频", Play.Screen ());
			Tap (800, 300);
			Assert.Equal ("", C.LocalText.text);
			Assert.Equal (0, Part ("肝").layer);
			Assert.False (C.PopupPanel.activeSelf);

			Start ("妇产科讲解");
			Tap (540, 352);
			Assert.Equal ("皮肤", C.LocalText.text);
			// The popup's video button stays hidden for the skin.
			Assert.False (C.PopupPanel.GetComponent<PopupPanelController> ().ShowVideoButton.gameObject.activeSelf);
			// Once the skin is hidden, a tap lower on the body reaches the structure underneath
			// it.
			Play.Do ("click 隐藏", "frames 1");
			Tap (540, 497);
			Assert.Equal ("胸廓--胸骨", C.LocalText.text);
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Hide, show-hidden, transparent, undo and show-all are checked in sequence on the same
		/// part.
		/// </summary>
		[Fact]
		public void PopupHidesAndMakesTransparentTheRightPanelShowsHiddenAndAllAndUndoes ()
		{
			Start ("心血管系统");
			Tap (546, 454);
			Play.Do ("click 隐藏", "frames 1");
			Assert.DoesNotContain ("胸主动脉", Parts ());
			Assert.False (C.PopupPanel.activeSelf);
			Play.Do ("click 显示隐藏");
			// Showing hidden parts brings the part back as the selection (layer 8), with its name
			// restored.
			Assert.Contains ("胸主动脉 (layer 8)", Parts ());
			Assert.Equal ("胸主动脉", C.LocalText.text);

			var popup = C.PopupPanel.GetComponent<PopupPanelController> ();
			Play.Do ("click 透明", "frames 1");
			Assert.Contains ("胸主动脉 (transparent)", Parts ());
			Assert.Equal ("Legacy Shaders/Transparent/Diffuse", Part ("胸主动脉").GetComponent<MeshRenderer> ().material.shader.name);
			// Undo empties the popup's transparent list but leaves the popup open.
			Play.Do ("click 撤销");
			Assert.Empty (popup.TransparentObjectsList);
			Assert.True (C.PopupPanel.activeSelf);
			Tap (800, 300);
			Assert.Contains ("胸主动脉", Parts ());
			Tap (546, 454);

			Play.Do ("click 隐藏", "frames 1");
			var old = C.body;
			// Show-all replaces the body object itself, which NotSame checks; four frames give the
			// rebuild time to finish.
			Play.Do ("click 显示全部", "frames 4");
			Assert.Contains ("===> 全部模型已经显示完毕！", Play.Output.ToString ());
			Assert.NotSame (old, C.body);
			Assert.Contains ("胸主动脉", Parts ());
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Multi-select keeps taps in the order they were made, and split drags only the part under
		/// the pointer.
		/// </summary>
		[Fact]
		public void MultipleChoiceAddsTapsAndSplitDragsOnePartUndoably ()
		{
			Start ("消化系统");
			Play.Do ("click 多选");
			Tap (540, 407);
			Tap (527, 463);
			Assert.Equal (new[] { "小肠", "肝" }, C.CurrentSelectedObjestsList.Select (g => g.name));
			Assert.Equal (8, Part ("小肠").layer);
			// Multi-select is switched off before split is switched on.
			Play.Do ("click 多选", "click 拆分");
			var small = Part ("小肠").transform.position;
			var liver = Part ("肝").transform.position;
			Play.Do ("drag 540 407 640 407");
			// Only the dragged part moves, by more than 0.3 units along x; undo returns it to its
			// exact earlier position.
			Assert.True (Part ("小肠").transform.position.x > small.x + 0.3f);
			Assert.Equal (liver, Part ("肝").transform.position);
			Play.Do ("click 撤销");
			Assert.Equal (small, Part ("小肠").transform.position);
			Assert.Equal (0, Player.Errors);
		}

		[Fact]
		public void SearchListsPartsAndVideosAndFocusesTheChosenPart ()
		{
			Start ("心血管系统");
			// Each typing step waits 0.5 seconds before its results are read; result names appear
			// in the texts line with three leading spaces.
			Play.Do ("click 搜索", "type InputField 瓣", "wait 0.5");
			foreach (var name in new[] { "三尖瓣", "肺动脉瓣", "二尖瓣", "主动脉瓣", "心脏瓣膜" })
				Assert.Contains ("   " + name, Texts ());
			Play.Do ("type InputField xyz", "wait 0.5");
			Assert.Contains ("   无结果!", Play.Screen ());
			Assert.DoesNotContain ("二尖瓣", Texts ());
			Play.Do ("type InputField ", "wait 0.5");
			Assert.Contains ("   输入为空！", Play.Screen ());

			// Choosing a result focuses that part, makes its neighbours transparent and closes the
			// result panel; GameObject.Find returns null for it, which Unity converts to false.
			Play.Do ("type InputField 尖", "wait 0.5", "click 三尖瓣", "wait 1.2");
			Assert.Equal ("三尖瓣", C.LocalText.text);
			Assert.Same (Part ("三尖瓣"), C.SearchedObject);
			Assert.Contains ("二尖瓣 (transparent)", Parts ());
			Assert.False (Play.Find ("ResultPanel"));
			// The chosen part must be projected within the checked screen ranges, and tapping at
			// that point opens its popup.
			var at = Camera.main.WorldToScreenPoint (Part ("三尖瓣").transform.position);
			Assert.InRange (at.x, 500, 580);
			Assert.InRange (at.y, 320, 400);
			Tap (at.x, at.y);
			Assert.True (C.PopupPanel.activeSelf);

			// 别的结果让皮肤透明、眼睛隐藏后选皮肤：皮肤下的网格复原，眼睛重新显示
			Start ("妇产科讲解");
			Play.Do ("click 搜索", "type InputField 膀", "wait 0.5", "click 膀胱", "wait 1.2");
			Assert.DoesNotContain ("左眼", Parts ());
			Play.Do ("type InputField F", "wait 0.5", "click Female_Body_Skin", "wait 1.2");
			Assert.Contains ("左眼", Parts ());
			Assert.Contains ("右眼", Parts ());
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Playing a clip from the popup hides the left panel and shows the clip name as the title;
		/// closing the clip restores both.
		/// </summary>
		[Fact]
		public void VideoPlaysFromThePopupPausesSeeksGoesFullScreenAndCloses ()
		{
			Start ("心血管系统");
			Play.Do ("click 心脏");
			Tap (263, 321);
			Play.Do ("click 视频", "wait 1");
			Assert.True (Video.isPlaying);
			Assert.Equal ("心脏瓣膜", Video.clip.name);
			Assert.Equal ("心脏瓣膜", C.TitleText.text);
			Assert.False (C.LeftPanel.activeSelf);

			// Dragging from 10 pixels inside the bar's left edge to three quarters of its width
			// seeks to frames 220–235, resumes playback and shows 00:00:07.
			Play.Do ("mouse 800 360", "click PlayStopButton", "frames 2");
			Assert.False (Video.isPlaying);
			var bar = ((RectTransform)Play.Find ("ProgressImage").transform).ScreenRect;
			Play.Do ($"drag {bar.xMin + 10} {bar.center.y} {bar.xMin + bar.width * 0.75f} {bar.center.y}", "frames 2");
			Assert.InRange (Video.frame, 220, 235);
			Assert.True (Video.isPlaying);
			Assert.Equal ("00:00:07", Play.Find ("CurrentValueText").GetComponent<Text> ().text);

			// Full screen makes the video 1080 wide and hides the back button; a second click
			// leaves full screen before the clip is closed.
			Play.Do ("click QuanPingButton");
			Assert.Equal (1080, C.VideoRawImage.rectTransform.rect.width, 1);
			Assert.False (C.BackButton.gameObject.activeSelf);
			Play.Do ("click QuanPingButton", "mouse 800 360", "click CloseButton", "frames 1");
			Assert.False (C.VideoRawImage.gameObject.activeSelf);
			Assert.Equal ("心血管系统", C.TitleText.text);
			Assert.True (C.LeftPanel.activeSelf);
			Assert.True (C.BackButton.gameObject.activeSelf);
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// The video list plays the chosen clip and hides the body.
		/// </summary>
		[Fact]
		public void TheVideoListPlaysAClipContinuesFetalDevelopmentAndItsMoreOpensTheVendor ()
		{
			Start ("心血管系统");
			Play.Do ("click 视频资料", "click 血液循环", "frames 1");
			Assert.Equal ("血液循环", Video.clip.name);
			Assert.False (Part ("人体").activeSelf);
			// The press lands 5 pixels below the top edge of the third child beside the first list
			// item, and it is expected to print an OpenURL line.
			var more = ((RectTransform)Play.Find ("Item(Clone)").transform.parent.GetChild (2)).ScreenRect;
			Play.Do ($"mouse {more.center.x} {more.yMax - 5}", "down 0", "up 0");
			Assert.Contains ("[OpenURL] http://www.vendor.example", Play.Output.ToString ());

			Start ("消化系统");
			// 窗口大小变了：列表首项仍是本系统的视频
			Play.Do ("click 视频资料", "resize 1280 800", "frames 2");
			// The heart clip does not appear in the texts line.
			Assert.DoesNotContain ("心脏瓣膜", Texts ());
			Play.Do ("click 消化与吸收", "frames 1");
			Assert.Equal ("消化与吸收", Video.clip.name);

			Start ("妊娠系统讲解");
			Play.Do ("click 视频资料", "click 胎儿发育_1", "frames 1");
			Assert.Equal ("胎儿发育_1", Video.clip.name);
			// 暂停后再按播放：接着暂停处播，不从头开始
			Play.Do ("wait 1", "mouse 800 360", "click PlayStopButton", "frames 2", "click PlayStopButton", "frames 1");
			// Frame 30 or later after a one-second wait shows that playback resumed where it was
			// paused.
			Assert.True (Video.isPlaying && Video.frame >= 30);
			// After 3.5 seconds the next clip in the series plays, and the title follows it.
			Play.Do ("wait 3.5");
			Assert.Equal ("胎儿发育_2", Video.clip.name);
			Assert.Equal ("胎儿发育_2", C.TitleText.text);
			Assert.True (Video.isPlaying && Video.frame >= 116);
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// A plain drag rotates the body; the same drag with a trailing 1 moves it along x;
		/// scrolling at the pointer scales it past 1.5.
		/// </summary>
		[Fact]
		public void FrontViewButtonAndRotatePanZoomGestures ()
		{
			Start ("心血管系统");
			var t = C.body.transform;
			Play.Do ("drag 800 300 900 350");
			Assert.NotEqual (Quaternion.identity, t.rotation);
			var pos = t.position;
			Play.Do ("drag 800 300 900 300 1");
			Assert.True (t.position.x > pos.x + 0.3f);
			Play.Do ("mouse 800 300", "scroll 3", "frames 1");
			Assert.True (t.localScale.x > 1.5f);

			// Front view resets both rotation and scale, and the tap that follows checks that the
			// model is back where parts can be hit.
			Play.Do ("click 正视", "frames 1");
			Assert.Equal (Quaternion.identity, t.rotation);
			Assert.Equal (Vector3.one, t.localScale);
			Assert.Contains ("===> 正视", Play.Output.ToString ());
			// 模型回到屏幕中间：点得中部件
			Tap (556, 470);
			Assert.Equal ("胸主动脉", C.LocalText.text);
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// While the brush is on, a drag records one line of 11 points, the front-view button
		/// leaves the buttons line and no part is named; switching the brush off reverses this.
		/// </summary>
		[Fact]
		public void BrushDrawsLinesAndSwitchingItOffClearsThem ()
		{
			Start ("心血管系统");
			Play.Do ("click 笔刷", "drag 600 300 700 400");
			Assert.Contains ("lines: 1 (11 points)", Play.Screen ());
			Assert.DoesNotContain ("正视", Buttons ());
			Assert.Equal ("", C.LocalText.text);
			Play.Do ("click 笔刷");
			Assert.DoesNotContain ("lines:", Play.Screen ());
			Assert.Contains ("正视", Buttons ());
			Assert.Equal (0, Player.Errors);
		}

		/// <summary>
		/// Each back press undoes one layer: first the video, then the organ view, then it returns
		/// to scene "0" and clears the persistent object's SwitchName.
		/// </summary>
		[Fact]
		public void BackClosesTheVideoThenLeavesTheOrganViewThenGoesHome ()
		{
			Start ("心血管系统");
			Play.Do ("click 心脏");
			Tap (263, 321);
			Play.Do ("click 视频", "frames 2", "click BackButton");
			Assert.False (C.VideoRawImage.gameObject.activeSelf);
			Assert.False (C.isVideoPlaying);
			Play.Do ("click BackButton", "frames 4");
			Assert.Equal ("", C.LeftPanel.GetComponent<LeftPanelController> ().switchedName);
			Assert.Contains ("胸主动脉", Parts ());
			Play.Do ("click BackButton", "frames 1");
			Assert.Equal ("0", Player.ActiveScene);
			Assert.Equal ("", Play.Find ("noDestory").GetComponent<NoDestoryController> ().SwitchName);
			Assert.Equal (0, Player.Errors);
		}

		// 撤销：选中、取消选中、透明、隐藏各自恢复，没有可撤销的就说明
		[Fact]
		public void UndoRevertsEachKindOfAction ()
		{
			Start ("消化系统");
			Tap (527, 463);
			// Undo works last-in-first-out: transparency and hiding are undone first, so that the
			// liver is still the selection when it is deselected.
			Play.Do ("click 透明", "frames 1", "click 撤销");
			Assert.Contains ("===> 撤销 肝的透明状态！", Play.Output.ToString ());
			Assert.Equal (new[] { "肝" }, C.CurrentSelectedObjestsList.Select (g => g.name));
			Play.Do ("click 隐藏", "frames 1", "click 撤销");
			Assert.True (Part ("肝").activeSelf);
			Assert.Equal ("肝", C.LocalText.text);
			Tap (800, 300);
			Assert.Empty (C.CurrentSelectedObjestsList);
			// Trace: the first undo reverts the deselect (layer 8, name back), the second reverts
			// the original tap (layer 0, name empty), and the third finds nothing left.
			Play.Do ("click 撤销");
			Assert.Equal ("肝", C.LocalText.text);
			Assert.Equal (8, Part ("肝").layer);
			Play.Do ("click 撤销");
			Assert.Equal ("", C.LocalText.text);
			Assert.Equal (0, Part ("肝").layer);
			Play.Do ("click 撤销");
			Assert.Contains ("===> 没有任何可以撤销的内容！", Play.Output.ToString ());
			Assert.Equal (0, Player.Errors);
		}

		// 每个右侧工具都先收起打开的弹出层
		[Fact]
		public void EveryRightPanelToolHidesTheOpenPopup ()
		{
			Start ("消化系统");
			// The liver is tapped again on every pass, because the previous tool has closed the
			// popup.
			foreach (var tool in new[] { "拆分", "搜索", "笔刷", "多选", "显示隐藏", "撤销", "显示全部", "正视" }) {
				Tap (527, 463);
				Assert.True (C.PopupPanel.activeSelf, tool);
				Play.Do ("click " + tool, "frames 3");
				Assert.False (C.PopupPanel.activeSelf, tool);
				// These four tools are toggles, so they are clicked again to switch them off
				// before the next tap.
				if (tool == "拆分" || tool == "搜索" || tool == "笔刷" || tool == "多选")
					Play.Do ("click " + tool);
			}
			Assert.Equal (0, Player.Errors);
		}

		// 搜索：任一输入的字出现在名字里就算匹配；结果变少时多余的项被删掉，空输入只留模板
		[Fact]
		public void SearchMatchesAnyCharacterAndTheListShrinks ()
		{
			Start ("消化系统");
			// Reached with Transform.Find, which, unlike GameObject.Find, also returns inactive
			// children, so this reference stays usable while the panel is hidden.
			var content = Play.Find ("Canvas").transform.Find ("InputField/ResultPanel/ContentPanel");
			Play.Do ("click 搜索", "type InputField 腺", "wait 0.5");
			Assert.Equal (new[] { "腮腺", "下颌下腺", "舌下腺", "胰腺" }, Enumerable.Range (0, content.childCount).Select (i => content.GetChild (i).GetComponentInChildren<Text> ().text.Trim ()));
			// "胆肝" matches any name containing either character, so both the liver and the
			// gallbladder are listed.
			Play.Do ("type InputField 胆肝", "wait 0.5");
			Assert.Equal (new[] { "肝", "胆囊" }, Enumerable.Range (0, content.childCount).Select (i => content.GetChild (i).GetComponentInChildren<Text> ().text.Trim ()));
			Play.Do ("type InputField 吸", "wait 0.5");
			Assert.Equal ("消化与吸收", content.GetChild (0).GetComponentInChildren<Text> ().text.Trim ());
			// A single child remains, so the items left over from the longer result list were
			// deleted.
			Assert.Equal (1, content.childCount);
			Play.Do ("click 消化与吸收", "frames 2");
			Assert.Equal ("消化与吸收", Video.clip.name);
			// Choosing a video result plays it and hides the input field.
			Assert.False (C.InputField.gameObject.activeSelf);
			Assert.Equal (0, Player.Errors);
		}

		// 视频：心血管按名字里的 瓣/动脉/静脉/乳，消化、妇产科各一段，妊娠按 受精卵/受精/生殖系统/_1/胎儿/胎盘/脐带/_2
		[Theory]
		[InlineData ("心血管系统", "主动脉瓣", "心脏瓣膜")]
		[InlineData ("心血管系统", "前乳头肌", "心脏瓣膜")]
		[InlineData ("心血管系统", "胸主动脉", "血液循环")]
		[InlineData ("心血管系统", "下腔静脉干", "血液循环")]
		[InlineData ("消化系统", "肝", "消化与吸收")]
		[InlineData ("妇产科讲解", "生殖系统", "妇产科讲解")]
		[InlineData ("妊娠系统讲解", "受精卵进入子..", "受精卵进入子宫过程")]
		[InlineData ("妊娠系统讲解", "生殖系统", "受精过程")]
		[InlineData ("妊娠系统讲解", "脐带", "胎儿发育_1")]
		[InlineData ("妊娠系统讲解", "胎儿发育_2", "胎儿发育_2")]
		public void TheVideoFollowsTheSystemAndTheTappedName (string system, string tapName, string clip)
		{
			// Sets tapName directly and calls showVideoClick, skipping the tap, so only the rule
			// that picks a clip from the system and the name is tested.
			Start (system);
			var popup = C.PopupPanel.GetComponent<PopupPanelController> ();
			popup.tapName = tapName;
			popup.showVideoClick ();
			Play.Do ("frames 2");
			Assert.Equal (clip, Video.clip.name);
			Assert.True (Video.isPlaying);
			Assert.Equal (clip, C.TitleText.text);
			Assert.Equal (0, Player.Errors);
		}
	}
}
