/*
 * Opens a fixed web page when the left mouse button is pressed while the pointer is over this
 * object; the enter and exit events keep the hover flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoreController : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler {

    bool isEnter;

    void Start () {
    }
	
	void Update () {

        if(isEnter && Input.GetMouseButtonDown(0)) {
            click();
        }
    }

    void click() {
        Debug.Log("===> 点击了更多...");

        Application.OpenURL("http://www.vendor.example");

    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (!isEnter) {
            isEnter = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (isEnter) {
            isEnter = false;
        }
    }
}
