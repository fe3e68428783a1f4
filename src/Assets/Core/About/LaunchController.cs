using UnityEngine;
using UnityEngine.UI;

public class LaunchController : MonoBehaviour {

	public Image Img;//背景图片
	public GameObject BgPanel;//背景面板
	private float t;
	public float LaunchTime=1.5f;//启动时间
	public static bool can;//是否可以进入场景，主更新进行控制

	// Use this for initialization
	void Start () {
		uint a = 200 + 5;
		Debug.Log (" ==>"+a);
		layout ();
	}
	//布局
	private void layout(){
		BgPanel.SetActive (false);
		//关联背景图片参数
		float h = Screen.height;
		// Cover fit at 9:16. Start from the full screen height, and if that is narrower than the
		// screen, fill the width instead. For example, 1920x1080 gives 1920x3413.
		float w = h * 9 / 16f;
		if (w < Screen.width) {
			w = Screen.width;
			h = w * 16 / 9f;
		}
			
		Img.rectTransform.sizeDelta = new Vector2 (w, h);
		Img.color = new Color (1, 1, 1, 255f/255f);
	}
	// Update is called once per frame
	void Update () {
		//时间计时，足够后 更换场景
		if (t < LaunchTime) {
			t += Time.deltaTime;
			return;
		}

		// Scene 1 loads only once LaunchTime has passed and can has been set elsewhere. Until then
		// this check runs every frame.
		if (!can) {
			return;
		}

		if (can) {
			UnityEngine.SceneManagement.SceneManager.LoadScene (1);
		}
	}
}
