/*
 * Shows a startup image that pulses in opacity for WaitTime seconds, then loads the meridian
 * scene. Start sizes the image once to a 9:16 box, and Update drives both the timer and the fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 *  启动界面的控制
 */
public class MainController : MonoBehaviour {
	public Text Text;//版本号标签
	public Image Img;

	float t;//进场景计时
	float imgt;
	public float WaitTime=2;//进场景时间
	// Use this for initialization
	void Start () {
		layout ();
	}
	//布局
	private void layout(){
		float h=Screen.height;
		// Only on Android and iOS is the box widened to the screen width when the screen is wider
		// than 9:16 of its height.
		float w = h *9/16f;//不同分辨率设备适配问题解决

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (w < Screen.width) {
				w = Screen.width;
				h = w * 16 / 9f;
			}
		}

		Img.rectTransform.sizeDelta = new Vector2 (w, h);
		Img.color = new Color (1, 1, 1, 0.2f);
	}
	bool isJia = true;

		// Update is called once per frame
		void Update () {
			if (t < WaitTime) {
			t += Time.deltaTime;

			//图片渐变计算
			if (isJia) {
				imgt += Time.deltaTime;
			} else {
				imgt -= Time.deltaTime;
			}
			// The alpha bounces between 0.2 and 1, turning at each bound; each leg takes 0.8 s, so
			// a full pulse lasts 1.6 s.
			if (imgt > 1) {
				imgt = 1;
				isJia = false;
			} else if (imgt < 0.2) {
				imgt = 0.2f;
				isJia = true;
			}
			Img.color = new Color (1, 1, 1, imgt);

			return;
		}

		SceneManager.LoadScene ("meridian");



		}
	}
