/*
 * Scrolls the home grid with the mouse wheel while the pointer is over this object. Pointer enter
 * and exit set isEnter, and Update then shifts ContentPanel's y by the wheel delta times speed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomeMouseScrollController : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler {

	private bool isEnter; //记录鼠标是否在当前物体范围内
	private float speed=20;//滚动速度

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if(isEnter){  //鼠标在当前范围内才起作用
			if(Input.mouseScrollDelta.y!=0){
				RectTransform contentRT= HomeController.Instence.ContentPanel.GetComponent<RectTransform>();
			// A wheel turn of one notch (y = 1) lowers the content's y by 20; no clamp is applied
			// here.
			contentRT.anchoredPosition3D=new Vector3(contentRT.anchoredPosition3D.x,contentRT.anchoredPosition3D.y-Input.mouseScrollDelta.y*speed,0); 
			}

		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		if(!isEnter){
		isEnter=true;
		}

	}

	public void OnPointerExit (PointerEventData eventData)
	{
		if(isEnter){
		isEnter=false;
		}

	}
}
