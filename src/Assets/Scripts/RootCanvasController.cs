/*
 * Lays out the title, local-name text and back button in proportion to screen height, and redoes
 * that layout when the back button's width no longer matches its height-based value. Back clicks
 * step out one level at a time: an open video is closed first, then a left-panel switch is
 * cleared, and only then scene 0 is loaded. It can also set a windowed resolution from a
 * width-height string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RootCanvasController : MonoBehaviour {

    public Button BackButton;
    public Text TitleText;
    public Text LocalNameText;

    void Start () {
        layout();
        events();
    }

    private void layout() {
        // Both texts get negative y offsets and the same font size; negating topValue for x moves
        // the back button equally on both axes.
        float topValue = -(0.014880952f * Screen.height);
        float localNameTop = -(0.005952381f * Screen.height);
        float fontSize = 0.029761905f * Screen.height;

        TitleText.rectTransform.anchoredPosition3D = new Vector3(0, topValue, 0);
        TitleText.fontSize = (int)fontSize;

        LocalNameText.rectTransform.anchoredPosition3D = new Vector3(0, localNameTop, 0);
        LocalNameText.fontSize = (int)fontSize;

        float backButtonWidth = 0.04761905f * Screen.height;
        // The width never drops below 32: on a 600-high screen 0.0476*600 is about 28.6, so 32 is
        // used.
        if (backButtonWidth < 32) {
            backButtonWidth = 32;
        }
        BackButton.GetComponent<RectTransform>().sizeDelta = new Vector2(backButtonWidth, backButtonWidth);
        BackButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-topValue, topValue, 0);
    }

    private void events() {
        BackButton.onClick.AddListener(back);

    }

    private void back() {
        Debug.Log("===> 返回按钮！");
        if (Controller.Instance.isVideoPlaying) {
            Controller.Instance.VideoRawImage.GetComponent<VideoController>().closeClick();
        } else {
            LeftPanelController leftPanel = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
            if (leftPanel.switchedName != string.Empty) {
                leftPanel.switchedName = string.Empty;
                Controller.Instance.LeftPanel.GetComponent<LeftPanelController>().SwitchedEnabledObjectList.Clear();
                Controller.Instance.RightPanel.GetComponent<RightPanelControler>().showAll();
            } else {
                GameObject noDestory = GameObject.Find("noDestory");
                if (noDestory) {
                    noDestory.GetComponent<NoDestoryController>().SwitchName = string.Empty;
                }

                SceneManager.LoadScene(0);
            }
        }
    }

    void Update () {
        float backButtonWidth = 0.04761905f * Screen.height;
        if (backButtonWidth < 32) {
            backButtonWidth = 32;
        }

        // Uses the same clamped formula as layout, so any change of screen height triggers a
        // relayout.
        if (BackButton.GetComponent<RectTransform>().rect.width != backButtonWidth) {
            layout();
        }
    }

    public void SetScreenSize(string size) {
        // Expects "width-height", e.g. "1280-720" gives 1280×720 windowed; a string without '-' or
        // with non-numbers throws.
        string[] str = size.Split('-');
        Screen.SetResolution(int.Parse(str[0]), int.Parse(str[1]), false);
    }
}
