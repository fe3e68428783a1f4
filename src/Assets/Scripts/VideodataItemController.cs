/*
 * Wires a list item's first-child button to open the popup for this item's VideoName. Items whose
 * name equals the list's moreString open nothing. If the first child has no Button, no listener is
 * added.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideodataItemController : MonoBehaviour {

    public string VideoName;

    void Start () {
        Button button = transform.GetChild(0).GetComponent<Button>();
        if (button) {
            button.onClick.AddListener(() => {
                Debug.Log("===> 点击了 " + VideoName);
                if (VideoName != Controller.Instance.VideodataButton.GetComponent<VideosdataControler>().moreString) {
                    PopupPanelController popupPanelController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
                    popupPanelController.tapName = VideoName;
                    popupPanelController.showVideoClick();
                }
            });
        }
    }
    
	void Update () {
		
	}
}
