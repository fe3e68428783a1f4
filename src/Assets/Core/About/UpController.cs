/*
 * Lays out the update panel's buttons every frame once Width has been set from outside. With the
 * no-update button hidden, the update button is centred at 65% of Width. Otherwise both buttons
 * get half of Width minus 60 and sit side by side with a 20-unit gap. Sizes and positions are
 * rewritten only when they differ from the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 * 更新面板
 */
public class UpController : MonoBehaviour
{
	public Button UpdateButton;//更新按钮
	public Button NoUpdateButton;//不更新按钮
	public float Width;//屏幕宽度
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (Width == 0) {//如果宽度没有初始化则跳过
			return;
		}
		//布局更新面板按钮
		RectTransform UpdateRT = UpdateButton.GetComponent<RectTransform> ();
		if (!NoUpdateButton.gameObject.activeSelf) { //刷新按钮总是显示的，所以可以取刷新按钮判断不刷新按钮是否隐藏显示
			float w = 0.65f * Width;
			//设置按钮宽度
			if (UpdateRT.rect.width != w) {
				UpdateRT.sizeDelta = new Vector2 (w, UpdateRT.sizeDelta.y);
			}

			if (UpdateRT.anchoredPosition3D.x != 0) {
				UpdateRT.anchoredPosition3D = new Vector3 (0, UpdateRT.anchoredPosition3D.y, 0);
			}
		} else {
			RectTransform NoUpdateRT = NoUpdateButton.GetComponent<RectTransform> ();
			//设置自动刷新和更新按钮的参数
			float w = (Width - 60) / 2;
			if (NoUpdateRT.rect.width != w) {
				NoUpdateRT.sizeDelta = new Vector2 (w, UpdateRT.rect.height);
				UpdateRT.sizeDelta = new Vector2 (w, UpdateRT.sizeDelta.y);
				NoUpdateRT.GetComponentInChildren<Text> ().rectTransform.sizeDelta = new Vector2 (0, UpdateRT.GetComponentInChildren<Text> ().rectTransform.rect.height);
			}
				
			if (UpdateRT.anchoredPosition3D.x != 10 + w / 2) {
				NoUpdateRT.anchoredPosition3D = new Vector3 (-10 - w / 2,UpdateRT.anchoredPosition3D.y,0);
				UpdateRT.anchoredPosition3D = new Vector3 (10 + w / 2, UpdateRT.anchoredPosition3D.y, 0);
			}
		}
	}
}
