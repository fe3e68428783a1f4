/*
 * Lays out a title bar made of a text label followed by a yellow panel sized to a second text, all
 * scaled from the screen size. Start sets the bar's size, position and font sizes once. Each
 * frame, Update recentres the label and panel, resizes the panel to its text, widens the
 * background when needed and picks the label color from the camera background.
 */
using DG.Tweening;
using almevel;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 标题
/// </summary>
public class TitlePanelController : MonoBehaviour {

    static TitlePanelController instance;

    /// <summary>
    /// 无任务的时候的文案
    /// </summary>
    public Text T1;

    /// <summary>
    /// 有任务时的文案
    /// </summary>
    public Text T2;

    /// <summary>
    /// 白色的黄矩形框
    /// </summary>
    public GameObject Panel;

    public static TitlePanelController Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this; 
    }

    void Start() {
        // 初始化黄色矩形框
        float width = Screen.width * 0.76266664f;
        float height = Screen.height * 0.07196402f;
        float postionY = -(Screen.height * 0.059970014f);
        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition3D = new Vector3(0, postionY, 0);

        // 初始化文字
        float fontSize1 = Screen.height * 0.020989506f;
        float fontSize2 = Screen.height * 0.025487257f;

        T1.fontSize = (int)fontSize1;
        T2.fontSize = (int)fontSize2;

    }

    void Update() {
        // 算出预计控件的总长度与屏幕中线对齐
        float offset = Screen.width * 0.016f;
        float total = T1.preferredWidth + Panel.GetComponent<RectTransform>().rect.width + offset;
        // Centres label plus gap plus panel on the midline. With label 200, panel 300 and gap 16,
        // the total is 516, so the label sits at 200 - 258 = -58 and the panel at -42.
        float offsetT1X = T1.preferredWidth - total / 2;

        if (offsetT1X > 0) {
            if (offsetT1X != T1.rectTransform.anchoredPosition3D.x) {
                T1.rectTransform.anchoredPosition3D = new Vector3(offsetT1X, 0, 0);
                Panel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(offsetT1X + offset, 0, 0);
            }
        }
        else if (offsetT1X < 0) {
            if (offsetT1X != T1.rectTransform.anchoredPosition3D.x) {
                T1.rectTransform.anchoredPosition3D = new Vector3(offsetT1X, 0, 0);
                Panel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(offsetT1X + offset, 0, 0);
            }
        }
        else {
            if (T1.rectTransform.anchoredPosition3D.x != -offset / 2) {
                T1.rectTransform.anchoredPosition3D = new Vector3(-offset / 2, 0, 0);
                Panel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-offset / 2, 0, 0);
            }
        }

        // 黄色面板自动大小
        RectTransform rect = Panel.GetComponent<RectTransform>();
        float offset2 = Screen.height * 0.014992503f;
        // Panel width is the text width plus offset2 on each side; its height is the text height
        // plus one offset2.
        if (rect.rect.width != T2.preferredWidth + offset2 * 2 || rect.rect.height != T2.preferredHeight + offset2) {

            rect.sizeDelta = new Vector2(T2.preferredWidth + offset2 * 2, T2.preferredHeight + offset2);
        }

        // 白色底版自动大小
        RectTransform bgrect = GetComponent<RectTransform>();
        float bgwidth = offset + T1.preferredWidth + Panel.GetComponent<RectTransform>().rect.width + 6;

        // The background only grows, so a shorter label later leaves it at its widest size.
        if (bgwidth > bgrect.rect.width) {
            bgrect.sizeDelta = new Vector2(bgwidth, bgrect.rect.height);
        }

        if (!Panel.activeSelf) {
            Panel.SetActive(true);
        }


        textColor(MeridianController.Instance.MyCamera.backgroundColor);
    }

    void textColor(Color cameraBgColor) {
        
        // Only an exactly opaque white camera background gets dark grey label text; any other
        // color gets white.
        if(cameraBgColor != new Color(1,1,1,1)) {
            T1.color = new Color(1, 1, 1, 1);
        }
        else {
            T1.color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }

}
