/*
 * Tints the first child Text with a fixed color while the pointer is held on this object, and
 * restores white on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonTextController : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

    void Start() {
        
    }

    void Update() {

    }

    public void OnPointerDown(PointerEventData eventData) {
        transform.GetComponentInChildren<Text>().color = new Color(236f/255,145f/255,16f/255);
    }

    public void OnPointerUp(PointerEventData eventData) {
        transform.GetComponentInChildren<Text>().color = new Color(1,1,1);
    }
}
