/*
 * Lets the user drag HomeController's scroll-bar slider and scrolls the content to match. Pointer
 * down records the offset between the mouse and the slider. While the button is held, Update puts
 * the slider at the mouse y minus that offset, zeroes its x, clamps it inside the track, and sets
 * ContentPanel's y in proportion. HomeController.Update also derives the slider position from the
 * content each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderImageController : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
	public ScrollRect ScrollRect;//关联的滚动视图
	private bool isDown;//记录是否按下
	private float dy;//记录Y 轴位置

	private float preMousePosy;//记录上一次鼠标在Y轴的位置
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		//滚动条滚动 执行跟随鼠标滚动Y轴
		if (isDown) {
			RectTransform rt = HomeController.Instence.ScrollBarSliderIamge.rectTransform;
			//设置滚动条的坐标位置为鼠标的Y位置
			HomeController.Instence.ScrollBarSliderIamge.transform.position = new Vector3 (HomeController.Instence.ScrollBarSliderIamge.transform.position.x, Input.mousePosition.y - dy);
				
			//滚动条的上下滚动约束范围
			rt.anchoredPosition3D = new Vector3 (0, rt.anchoredPosition3D.y, 0); 
				
			// The slider's y runs from 0 at the top down to its own height minus the track height
			// at the bottom.
			if (rt.anchoredPosition3D.y > 0) { //限制最上端
				rt.anchoredPosition3D = Vector3.zero;
			} else if (rt.rect.height - HomeController.Instence.ScrollBarPanel.GetComponent<RectTransform> ().rect.height > rt.anchoredPosition3D.y) {//限制最下端
				rt.anchoredPosition3D = new Vector3 (0, rt.rect.height - HomeController.Instence.ScrollBarPanel.GetComponent<RectTransform> ().rect.height, 0);
			}


			//关联滚动内容物体滚动
			RectTransform ContentPanelRt = HomeController.Instence.ContentPanel.GetComponent<RectTransform> ();
			// This is the inverse of HomeController's mapping: the slider offset divided by the
			// viewport height, times the content height. For example, -200 in a 600 viewport with
			// 900 of content gives 300.
			ContentPanelRt.anchoredPosition3D = new Vector3 (0, -rt.anchoredPosition3D.y / HomeController.Instence.ScrollPanel.GetComponent<RectTransform> ().rect.height * ContentPanelRt.rect.height , 0);
		}

	}

	//用于滚动条滚动
	public void OnPointerDown (PointerEventData eventData)
	{
		Debug.Log ("===> 鼠标按下！");
		if (!isDown) {
			isDown = true;
			// Keeping this grab offset stops the slider from jumping so its pivot lands on the
			// cursor when the drag starts.
			dy = Input.mousePosition.y - HomeController.Instence.ScrollBarSliderIamge.transform.position.y;
			preMousePosy = Input.mousePosition.y;
		}

	}
	public void OnPointerUp (PointerEventData eventData)
	{
		Debug.Log ("===> 鼠标抬起！");
		if (isDown) {
			isDown = false;
		}
	}
}
