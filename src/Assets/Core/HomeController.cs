/*
 * Lays out the home screen: the background, title, logo, cursor image and a scrolling grid of
 * cells, all scaled from a 1920×1080 reference to the current screen. Start runs layout and then
 * scrollLayout, and Update reruns both whenever the screen size changes. Each frame, Update also
 * moves the scroll-bar slider to match the content offset. It switches the custom cursor through
 * LogoController while the mouse is over the logo, and keeps the cursor image under the mouse.
 * Other scripts reach it through the static Instence, which Start assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeController : MonoBehaviour
{
	/// <summary>
	/// Static, so the resolution change and DontDestroyOnLoad run only on the first Start in a run,
	/// even if the home scene loads again.
	/// </summary>
	private static bool isNoDestoryObject = false;
	public static HomeController Instence; //设置静态实例，方便其他类调用
	/// <summary>
	/// The pixel values in the layout code are given against this 1920×1080 size and divided by it
	/// to get screen fractions.
	/// </summary>
	private static float Width = 1920;//适配屏幕的参考宽度
	private static float Height = 1080; //适配屏幕的参考高度

	public GameObject NoDestoryObject;
	public Image BgImage;//背景图片
	public Button IcoButton;//标志按钮
	public Text TitleText;//标题栏
	public GameObject ScrollPanel; //滚动框
	public GameObject ScrollBarPanel;//滚动条父控件
	public GameObject ContentPanel;//cell项父容器
	public GameObject MorePanel;//更多面板

	public Image ScrollBarSliderIamge;//滚动条滚动块
	private float screenW;
	private float screenH;

	public Image CursorIamge;//鼠标图标

	// Use this for initialization
	void Start ()
	{
		screenW = Screen.width;
		screenH = Screen.height;
		Instence = this;
		if (!isNoDestoryObject) {
			//保证分辨率 和 锁定了 unity屏幕修改尺寸大小的功能
			if (Application.platform != RuntimePlatform.WebGLPlayer) { //如果不是WebGL平台，则设置为1080 720
				Screen.SetResolution (1080, 720, false);
			}
				
			isNoDestoryObject = true;
			DontDestroyOnLoad (NoDestoryObject);//不销毁切换场景的时候切换的物体
		}

		layout ();
		scrollLayout ();
	}

	public void ShowMore ()
	{
		MorePanel.SetActive (true);
	}
	//进行布局 关联界面数值
	private void layout ()
	{
		//屏幕尺寸都是按照宽度为参考的

		//背景布局
		float w = Screen.width;
		// The background keeps a 16:10 ratio and always covers the screen. For example, 1280×1024
		// gives h 800, which is below 1024, so h becomes 1024 and w becomes 1638.4.
		float h = w * 0.625f;
		if (h < Screen.height) { //避免带鱼屏的出现
			h = Screen.height;
			w = h * 1.6f;
		}

		BgImage.rectTransform.sizeDelta = new Vector2 (w, h);

		//顶部文字布局
		float y = -(44 / Height) * Screen.height; //刘海的尺寸
		float high1 = 80 / Height * Screen.height;

		// The title width is the screen minus 558/1920 of it on each side, never below 300; at
		// 1920 wide that is 804.
		float w1 = Screen.width - (558 / Width) * Screen.width * 2;
		if (w1 < 300) {
			w1 = 300;
		}
		TitleText.rectTransform.sizeDelta = new Vector2 (w1, high1);
		TitleText.rectTransform.anchoredPosition3D = new Vector3 (0, y, 0);
			
		//右上角LOGO
		float x = 36 / Width * Screen.width;
		float high = 126 / Height * Screen.height;
		// The logo keeps a 162:126 aspect at 126/1080 of the screen height, and is offset x to the
		// right and x downward from its anchor.
		float w2 = 162 / 126f * high;
		RectTransform logoRT = IcoButton.GetComponent<RectTransform> ();
		logoRT.sizeDelta = new Vector2 (w2, high);
		logoRT.anchoredPosition3D = new Vector3 (x, -x, 0);

		//设置光标图片宽高
		float ww = 0.027777778f * Screen.height;
		if (ww < 20) {
			ww = 20;
		}
		CursorIamge.rectTransform.sizeDelta = new Vector2 (ww, ww);


	}

	//滚动界面布局
	private void scrollLayout ()
	{
		//滚动框布局
		float y = 162 / Height * Screen.height; //滚动边距
		RectTransform scrollRT = ScrollPanel.GetComponent<RectTransform> ();
		scrollRT.anchoredPosition3D = new Vector3 (0, -y, 0);

		float xCell = 50 / Height * Screen.height;
		// The scroll width is the screen minus 294/1920 of it on each side. For example, 1920 wide
		// gives 1332.
		float w = Screen.width - (294f / Width) * Screen.width * 2;
		float h = Screen.height - y - xCell;

		int rows = 2;

		//Cell 宽度适配
		float cellW = w / 4.142857f;
		float cellspacing_x = 0.5714286f * cellW;
		float cellspacing_y = 0.1552795f * cellW;

		float minwidth = cellW * 3 + 0.5714286f * cellW * 2;//能支持横向排列3个cell的最小宽度
		float minwidth2 = cellW * 2 + 0.5714286f * cellW;//能支持横向排列2个cell的最小宽度
		float minwidth3 = cellW;//能支持横向排列1个cell的最小宽度

		// When cells would be narrower than 161, they are pinned at 161 and w drops below minwidth
		// (about 667). The width then shrinks to fit two columns or one column plus 10, and rows
		// becomes 3 or 6. This keeps six cells as 3×2, 2×3 or 1×6. For example, w 500 is above
		// minwidth2 (414), so w becomes 424 and rows becomes 3.
		if (cellW < 161) {
			cellW = 161;
				
			minwidth = cellW * 3 + 0.5714286f * cellW * 2;//能支持横向排列3个cell的最小宽度
			minwidth2 = cellW * 2 + 0.5714286f * cellW;//能支持横向排列2个cell的最小宽度
			minwidth3 = cellW;//能支持横向排列1个cell的最小宽度

			if (w < minwidth && w > minwidth2) { //如果刚好屏幕不足一行以三个cell进行平铺的 就制造间距
				float x = minwidth2 + 10; //加10
					
				if (x != w) {
					Debug.Log ("===> 横向只能排列两个cell");
					w = x;
					rows = 3;
				}
			} else if ((w < minwidth2 && w > minwidth3) || (w <= minwidth3)) {
				float x = minwidth3 + 10; //加10

				if (x != w) {
					Debug.Log ("===> 横向只能排列一个cell");
					w = x;
					rows = 6;
				}
			}

		}
			

		//Cell高度适配
		float high = (41.0f / Height * Screen.height);
		// The cell height is the square image plus the vertical spacing plus a text strip of
		// 41/1080 of the screen height.
		float cellH = cellW + cellspacing_y + high;
			
		scrollRT.sizeDelta = new Vector2 (w, h);
			
		//ContentPanel宽高计算
		float contentHeight = rows * cellH + (rows - 1) * cellspacing_y;
			
		RectTransform contentRT = ContentPanel.GetComponent<RectTransform> ();
		contentRT.sizeDelta = new Vector2 (contentRT.sizeDelta.x, contentHeight);
			
		// If the content is shorter than the viewport, the viewport shrinks to fit it. Its top is
		// then set so the box is centred between the bottom of the title and the bottom of the
		// screen.
		if (contentHeight < h) {
			h = contentHeight;
			scrollRT.sizeDelta = new Vector2 (scrollRT.sizeDelta.x, contentHeight);
			y = TitleText.rectTransform.anchoredPosition3D.y - TitleText.preferredHeight - (Screen.height + TitleText.rectTransform.anchoredPosition3D.y - TitleText.preferredHeight) / 2 + contentHeight / 2;
			scrollRT.anchoredPosition3D = new Vector3 (0, y, 0);
		}

		//滚动条布局 计算
		float xMargin = 90 / Width * Screen.width;
		// This is an offset from the screen centre. For example, a 1920 screen with w 1332 gives
		// -(960 - 666 - 90) = -204.
		xMargin = -(Screen.width / 2 - w / 2 - xMargin);

			
		float high1 = h;
		float whith = 0.014888338f * h;
		RectTransform scrollBarRT = ScrollBarPanel.GetComponent<RectTransform> ();
		scrollBarRT.anchoredPosition3D = new Vector3 (xMargin, y > 0 ? -y : y, 0);
		scrollBarRT.sizeDelta = new Vector2 (whith, high1);

		//滚动条滚动块设置
		//\begin{aligned} F&=\frac{145}{1080}H \\ \\ E&=1.6666666F \\ \\ K&=5.5\times E \\ \\ 高度&=H - \dfrac{H(ContentPanel-H)}{ContentPanel}\end{aligned}
		float whith1 = (1.6666666f * whith);
		float high2 = 5.5f * whith1;

		// This works out to h²/contentHeight, the visible fraction of the track. For example, h
		// 600 with content 900 gives a slider of 400.
		high2 = (h) - (h) * (contentRT.rect.height - h) / contentRT.rect.height;

		ScrollBarSliderIamge.rectTransform.sizeDelta = new Vector2 (whith1, high2);
		ScrollBarSliderIamge.rectTransform.anchoredPosition3D = new Vector3 (0, 0, 0);

		// A slider within 5 units of the full track means the content fits, so the bar is hidden.
		if (high2 >= h - 5 && high2 <= h + 5) {
			ScrollBarPanel.SetActive (false);
		} else {
			ScrollBarPanel.SetActive (true);
		}


		//Cell UI TEXT  scale计算
		GridLayoutGroup group = ContentPanel.GetComponent<GridLayoutGroup> ();
		group.cellSize = new Vector2 (cellW, cellH);
		group.spacing = new Vector2 (cellspacing_x, cellspacing_y);
		for (int i = 0; i < ContentPanel.transform.childCount; i++) {
			Transform child = ContentPanel.transform.GetChild (i);
			RectTransform imageRT = child.Find ("Button").GetComponent<RectTransform> ();
			RectTransform textRT = child.Find ("Text").GetComponent<RectTransform> ();

			// Each cell child must have children named Button and Text. The image is made square
			// at cellW tall, and the label takes the text strip height.
			imageRT.sizeDelta = new Vector2 (0, cellW);
			textRT.sizeDelta = new Vector2 (0, high);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (screenW != Screen.width || screenH != Screen.height) { //实时适配当前屏幕的尺寸
			screenH = Screen.height;
			screenW = Screen.width;
			layout ();
			scrollLayout ();
		}


		//滚动条滚动块滚动
		RectTransform scrollRT = ScrollPanel.GetComponent<RectTransform> ();
		RectTransform contentRT = ContentPanel.GetComponent<RectTransform> ();
		// The content offset, scaled by the viewport-to-content ratio, gives how far the slider
		// travels down. For example, content scrolled 300 of 900 in a 600 viewport moves it 200.
		// The result is then clamped between 0 and the track height minus the slider height.
		float distance = contentRT.anchoredPosition3D.y / contentRT.rect.height * scrollRT.rect.height;

		//滚动条上下滑动范围约束
		if ((distance + ScrollBarSliderIamge.rectTransform.rect.height) > ScrollBarPanel.GetComponent<RectTransform> ().rect.height) {
			distance = ScrollBarPanel.GetComponent<RectTransform> ().rect.height - ScrollBarSliderIamge.rectTransform.rect.height;
		}

		if (distance < 0) {
			distance = 0;
		}
			
		ScrollBarSliderIamge.rectTransform.anchoredPosition3D = new Vector3 (0, -distance, 0);
			

		//鼠标在 按钮范围内响应光标锁定 显示图标 Unity 编辑器下 左上角是 0，0 点，右上为 宽，高
		LogoController logoController = IcoButton.GetComponent<LogoController> ();
		RectTransform logoRT = IcoButton.GetComponent<RectTransform> ();

		Vector2 mousePos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		//鼠标位置与按钮范围进行比较
		bool isin = true;
		// This compares in screen pixels and takes the button's world position as its top-left
		// corner, extending its width to the right and its height downward.
		if (mousePos.x < IcoButton.transform.position.x || mousePos.x > IcoButton.transform.position.x + logoRT.rect.width || mousePos.y > IcoButton.transform.position.y || mousePos.y < IcoButton.transform.position.y - logoRT.rect.height) {
			isin = false;
		} 

		if (isin) {
			// This is called every frame in either state; LogoController guards each change so it
			// takes effect once.
			logoController.OnPointerEnter ();
			if (Input.GetMouseButtonDown (0)) {
				Application.OpenURL ("http://company.example");
			}
		} else {
			logoController.OnPointerExit ();
		}
			
		//光标位置 一直在鼠标位置
		if (CursorIamge.gameObject.activeSelf) {
			CursorIamge.transform.position = Input.mousePosition;
		}

	}

	//设置屏幕宽高 参数："width-height"
	public void SetScreenSize (string size)
	{
		// Expects "width-height", such as "1280-720". int.Parse throws on a non-number, and a
		// string without '-' fails on ss[1].
		string[] ss = size.Split ('-');
		Screen.SetResolution (int.Parse (ss [0]), int.Parse (ss [1]), false);
	}
}
