/*
 * Builds the About panel. It sizes and places the close button, title, company name, logo, the
 * phone, email and web rows, and the app name, all from fractions of the screen height, with
 * separate constants on Android and iOS. While the panel is enabled, tapping on MeridianController
 * is turned off. Start runs the layout and hooks the close button. It fills in the app name and
 * makes the web row open its own text as an http address. On Android, the phone row passes its
 * text to a Java helper. The app name is re-positioned one frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class AboutPanelController : MonoBehaviour
{
	public Button CloseButton;//关闭页面按钮
	public Button PhoneButton;//点击拨号按钮
	public Button EmailButton;//点击邮件按钮
	public Button WebButton;//点击打开网页按钮

	public Text ComNameText;//公司名称标签
	public Text TitleText;//标题标签
	public Text AppNameText;//APP 名称标签
	public Image LogoImage;

	/// <summary>
	/// This is paired with OnDisable so that taps are blocked only while the panel is shown.
	/// </summary>
	void OnEnable(){
		MeridianController.Instance.EnableTap = false;
	}

	void OnDisable(){
		MeridianController.Instance.EnableTap = true;
	}

	// Use this for initialization
	void Start ()
	{
		layout ();
		events ();
		//刷新APP名字标签
		AppNameText.text = Application.productName;

		//WEB 网址超链接实现，如果不需要超链接则不需要实现下列代码、如果需要修改网址，则修改Text标签上的内容即可
		WebButton.onClick.AddListener(delegate{ 
			// The address is built from the label's current text, so editing that Text changes the
			// target page.
			Application.OpenURL("http://"+WebButton.transform.Find("Text").GetComponent<Text>().text);
		});

		//点击电话超链接实现
		PhoneButton.onClick.AddListener(delegate{ 
			Debug.Log("点击了电话");
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
			} else if (Application.platform == RuntimePlatform.Android) {
				// Calls the helper's static callPhone with the current Activity and the number
				// shown on the button.
				getJavaClass().CallStatic("callPhone",getCurrentActivity(),PhoneButton.transform.Find("Text").GetComponent<Text>().text);
			}
		});


	}

	private AndroidJavaClass javaClass;
	private AndroidJavaObject currentAvtivity;

	private AndroidJavaObject getJavaClass(){
		if (javaClass == null) {
			// Created on the first Android phone tap and reused after that.
			javaClass = new AndroidJavaClass ("com.bird.aband.testlibrary.TestUtil");
		}
		return javaClass;
	}

	private AndroidJavaObject getCurrentActivity(){
		if (currentAvtivity == null) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// currentActivity is UnityPlayer's static field holding the running Activity; it is
			// looked up once and cached.
			currentAvtivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		return currentAvtivity;
	}



	//UI布局
	private void layout ()
	{
		//控制面板的大小
		float h = 0.49557522f * Screen.height;
		float w = 1.2142857f * h;
		if (Application.platform == RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer) {
			// On phones, the height is about 75% of the screen and the width about 0.66 of that.
			// The width is capped at 81.3% of the screen width, and the height then follows at
			// 1.509 times the width. For example, 1080×2340 gives w 1164.7, which is capped to
			// 878.4, with h 1325.5.
			h = 0.75112444f * Screen.height;
			w = 0.66267467f * h;


			if (w > Screen.width - 0.18666667f * Screen.width) {
				w = Screen.width - 0.18666667f * Screen.width;
				h = 1.5090362f * w;
			}
		}

		Debug.Log ("===> " + w + "," + h + " " + Screen.width + "," + Screen.height);

		GetComponent<RectTransform> ().sizeDelta = new Vector2 (w, h);


		//物体参数布局
		float buttonSize = 0.032983508f * Screen.height;
		// The close button is square, about 3.3% of the screen height, and nudged slightly left
		// and down from its anchor.
		float buttonPos = -0.004497751f * Screen.height;
		RectTransform closeBtRT=CloseButton.GetComponent<RectTransform> ();
		closeBtRT.sizeDelta=new Vector2(buttonSize,buttonSize);
		closeBtRT.anchoredPosition3D=new Vector3(buttonPos,buttonPos,0);

		//标题属性布局
		float titleY=-0.0347432f*h;
		float titleFont=0.025487257f*Screen.height;
		TitleText.rectTransform.anchoredPosition3D=new Vector3(0, titleY,0);
		TitleText.fontSize=(int)titleFont;

		//公司名字属性布局
		float comY=0.028700907f*h;
		float comFont=0.017991005f*Screen.height;
		ComNameText.rectTransform.anchoredPosition3D=new Vector3(0, comY,0);
		ComNameText.fontSize=(int)comFont;

		//LOGO参数布局
		float logoSize=0.12839879f*Screen.height/3*2;
		float logoY=-0.13595167f*h;

		if (Application.platform == RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer) {
			logoSize=0.12743628f*Screen.height;
			logoY=-0.13493253f*h;
		}

		LogoImage.rectTransform.sizeDelta=new Vector2(logoSize,logoSize);
		LogoImage.rectTransform.anchoredPosition3D=new Vector3(0,logoY,0);

		//其他参数布局
		float phoneY=0.18882175f*Screen.height;
		float emailY=0.12839879f*Screen.height;
		float webY=0.067975834f*Screen.height;

		float itemH=0.06042296f*Screen.height;

		if (Application.platform == RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer) {
			phoneY=0.2893553f*Screen.height;
			emailY=0.2173913f*Screen.height;
			webY=0.14542729f*Screen.height;

			itemH=0.07046477f*Screen.height;
		}

		PhoneButton.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, itemH);
		EmailButton.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, itemH);
		WebButton.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, itemH);

		PhoneButton.GetComponent<RectTransform> ().anchoredPosition3D= new Vector3(0,phoneY,0);
		EmailButton.GetComponent<RectTransform> ().anchoredPosition3D= new Vector3(0,emailY,0);
		WebButton.GetComponent<RectTransform> ().anchoredPosition3D= new Vector3(0,webY,0);

		//子按钮内部参数布局的设置
		Action<Button,float,float> itemLayout=(button,iconW,iconH) => {
			Image itemImage = button.transform.Find ("Image").GetComponent<Image> ();
			Text itemTitle = button.transform.Find ("titleText").GetComponent<Text> ();
			Text itemText = button.transform.Find ("Text").GetComponent<Text> ();

			float imageX=0.063253015f*w;
			float imageH=iconH/662f*h;
			float imageW=iconW/(iconH)*imageH;
			itemImage.rectTransform.sizeDelta = new Vector2 (imageW,imageH);
			itemImage.rectTransform.anchoredPosition3D= new Vector3(imageX,0,0);

			float itemFont=0.018126888f*Screen.height;
			float itemTitleX=0.13554217f*w;

			itemTitle.rectTransform.anchoredPosition3D= new Vector3(itemTitleX,0,0);
			itemTitle.fontSize=(int)itemFont;

			float itemTextX=-(0.23529412f*w);

			itemText.rectTransform.anchoredPosition3D= new Vector3(itemTextX,0,0);
			itemText.fontSize=(int)itemFont;
		};

		itemLayout (PhoneButton, 17, 17);
		// The email icon has an 18:14 shape; the other two are square.
		itemLayout (EmailButton, 18, 14);
		itemLayout (WebButton, 17, 17);

		//APPNAME图标参数布局
		float appNameSize=0.020989506f*Screen.height;
		AppNameText.fontSize=(int)appNameSize;

		float appNameY=-((h-phoneY-itemH+logoY-logoSize)/2+logoSize-logoY);
		AppNameText.rectTransform.anchoredPosition3D = new Vector3(0,appNameY,0);

		StartCoroutine (layoutAppNameText ()); //重设位置

	}

	//在Unity 2018.3.10  版本中 有UI布局已经改变了的问题，需要重新设置App名字标签位置信息，基于unity2018.3.10版本之后的的unity引擎版本中未解决
	//需等待一个Unity的渲染帧后Text的高度才会更新
	IEnumerator layoutAppNameText(){

		yield return new WaitForEndOfFrame ();
		// This raises the label by half its rendered height. Start runs once per component, so
		// re-enabling the panel does not shift it again.
		AppNameText.rectTransform.anchoredPosition3D = new Vector3(0,AppNameText.rectTransform.anchoredPosition3D.y+AppNameText.preferredHeight/2,0);

	}

	//关闭按钮事件监听
	private void events(){
		// Closing hides this panel and shows the panel behind OtherPanelController's static
		// Instance, which must already be set.
		CloseButton.onClick.AddListener (delegate {
			gameObject.SetActive(false);
			OtherPanelController.Instance.gameObject.SetActive(true);
		});
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
}
