/*
 * Builds and sizes the video-data menu: a button whose height follows the screen height, and a
 * scrollable list filled from the shared clip list according to Controller.Instance.ShowSystem.
 * layout fills the list once from the template Item and then schedules nextFrame, which sizes the
 * grid after UI layout has run. Update calls layout(true) on resize, which redoes only the sizes.
 * click opens the list and hides the left panel, and closes it only while the pointer is within
 * the button's area.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class VideosdataControler : MonoBehaviour {

    public Sprite[] VideosButtonSprites;
    public Button videodataButton;
    public GameObject bgPanel;
    public GameObject contentPanel;
    public GameObject LeftPanel;
    public GameObject Item;
    /// <summary>
    /// Label of the last, non-clip entry; VideodataItemController compares names against it so that
    /// entry opens no video.
    /// </summary>
    public string     moreString = "。。。\n更多";
    public Sprite[]  VideoPngs;
    
    void Start () {
        videodataButton.onClick.AddListener(click);
        layout(); 
    }

    private void layout(bool isResize = false) {

        RectTransform rt = GetComponent<RectTransform>();
        // The height is a fraction of screen height with a minimum of 70; the width keeps a fixed
        // ratio, e.g. 70 high gives about 110.5 wide.
        float itemH = 0.09834483f * Screen.height;
        if (itemH < 70) {
            itemH = 70;
        }
        float width = itemH * 1.5784754f;
        rt.sizeDelta = new Vector2(width, itemH);

        int textSize = (int)(0.018404908f * Screen.height);
        string name = Controller.Instance.VideoClips[0].name;
        if (!isResize) {                //缩放时保留按系统选好的首项名称和图片
            Item.GetComponent<VideodataItemController>().VideoName = name;
            // Here VideoName gets the full name before the cut to 6 characters plus "..", unlike
            // the entries built below.
            if (name.Length > 6) {
                name = name.Substring(0 , 6) + "..";
            }
            Item.transform.GetChild(1).GetComponent<Text>().text = name;
            Item.transform.GetChild(0).GetComponent<Button>().image.sprite = VideoPngs[0];
        }
        Item.transform.GetChild(1).GetComponent<Text>().fontSize = textSize;

        if (!isResize) {
            // The count includes the trailing "more" entry: 3 by default, 2 for the first two
            // ShowSystem values checked, and 5 for the third. E.g. with 5, the template is index
            // 0, clips fill 1–3 and "more" is 4.
            int count = 3;
            if (Controller.Instance.ShowSystem == "消化系统" || Controller.Instance.ShowSystem == "妇产科讲解") {
                count = 2;
            } else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                count = 5;
            }
            // Index 0 reuses the template Item itself; every other index clones it into
            // contentPanel.
            for (int i = 0; i < count; i++) {
                if (i != 0) {
                    GameObject item = Instantiate(Item, contentPanel.transform);
                    if (i < count - 1) {               //视频资料覆盖了妊娠系统讲解的胎儿发育及影响因素
                        Button button = item.transform.GetChild(0).GetComponent<Button>();
                        // By default entry i takes clip i and thumbnail i+1; for the third
                        // ShowSystem value, indices 1–3 map to clips 5–7 with thumbnails 5, 7 and
                        // 8.
                        button.image.sprite = VideoPngs[i + 1];
                        name = Controller.Instance.VideoClips[i].name;
                        if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                            if (i == 1) {
                                name = Controller.Instance.VideoClips[5].name;
                                button.image.sprite = VideoPngs[5];
                            } else if (i == 2) {
                                name = Controller.Instance.VideoClips[6].name;
                                button.image.sprite = VideoPngs[7];
                            } else if (i == 3) {
                                name = Controller.Instance.VideoClips[7].name;
                                button.image.sprite = VideoPngs[8];
                            }
                        }
                        item.transform.GetChild(1).GetComponent<Text>().fontSize = textSize;
                    } else {
                        name = moreString;
                        item.transform.GetChild(1).GetComponent<Text>().fontSize = (int)(textSize * 1.5f);
                        // The "more" entry loses its button child, destroyed at the end of the
                        // frame, and gets a MoreController; its text is 1.5 times larger.
                        Destroy(item.transform.GetChild(0).gameObject);
                        item.AddComponent<MoreController>();
                    }
                    if (name.Length > 6) {
                        name = name.Substring(0 , 6) + "..";
                    }
                    // VideoName stores the truncated name, so clicks pass the shortened name to
                    // the popup.
                    item.GetComponent<VideodataItemController>().VideoName = name;
                    item.transform.GetChild(1).GetComponent<Text>().text = name;

                } else {
                    // Index 0 sets the template's thumbnail and name again, overriding the values
                    // set above. By default it uses clip 0 with thumbnail 1; by ShowSystem it uses
                    // clip 2, 3 or 4 with thumbnail 3, 4 or 6.
                    Sprite menSprite = VideoPngs[1];
                    if (count == 2 && Controller.Instance.ShowSystem == "消化系统") {
                        menSprite = VideoPngs[3];
                    } else if (count == 2 && Controller.Instance.ShowSystem == "妇产科讲解") {
                        menSprite = VideoPngs[4];
                    } else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                        menSprite = VideoPngs[6];
                    }
                    Item.transform.GetChild(0).GetComponent<Button>().image.sprite = menSprite;
                    Item.transform.GetChild(1).GetComponent<Text>().fontSize = textSize;
                    name = Controller.Instance.VideoClips[0].name;
                    if (count == 2 && Controller.Instance.ShowSystem == "消化系统") {
                        name = Controller.Instance.VideoClips[2].name;
                    } else if (count == 2 && Controller.Instance.ShowSystem == "妇产科讲解") {
                        name = Controller.Instance.VideoClips[3].name;
                    } else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                        name = Controller.Instance.VideoClips[4].name;
                    }
                    if (name.Length > 6) {
                        // This path appends three dots, not two.
                        name = name.Substring(0 , 6) + "...";
                    }
                    Item.GetComponent<VideodataItemController>().VideoName = name;
                    Item.transform.GetChild(1).GetComponent<Text>().text = name;
                }
            }

            // Resets scrolling to normalized (1,1), the top of the list vertically.
            bgPanel.GetComponent<ScrollRect>().normalizedPosition = Vector2.one;
        }

        // Sizing waits until the end of the frame so the new items and the resized button report
        // laid-out rects.
        StartCoroutine(nextFrame());
    }

    /// <summary>
    /// The cell width is 80% of the button width and the thumbnail height 0.827 of that. The cell
    /// height adds the thumbnail, two 5-unit spaces and the label height. All children but the last
    /// get that thumbnail height and a raised label. The last is the "more" entry, whose button is
    /// gone by now, so its label is child 0 and is placed from the cell height minus its own
    /// preferred height.
    /// </summary>
    IEnumerator nextFrame() {
        yield return new WaitForEndOfFrame();

        RectTransform rt = GetComponent<RectTransform>();
        float bgWidth = rt.rect.width * 0.8f;
        float itemButtonh = 0.8268698f * bgWidth;
        int space = 5;
        float itemh = itemButtonh + space * 2 + Item.transform.GetChild(1).GetComponent<Text>().rectTransform.rect.height;
        for (int i = 0; i < contentPanel.transform.childCount; i++) {
            if (i != contentPanel.transform.childCount - 1) {
                contentPanel.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(0, itemButtonh);

                contentPanel.transform.GetChild(i).GetChild(1).GetComponent<Text>().rectTransform.anchoredPosition3D = new Vector3(0, space * 2, 0);
            } else {

                Text t = contentPanel.transform.GetChild(i).GetChild(0).GetComponent<Text>();
                t.rectTransform.anchoredPosition3D = new Vector3(0, itemh - t.preferredHeight, 0);
            }
        }
        contentPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(bgWidth, itemh);

        // Counts full cells for all children but the last, plus 1.5 times the "more" text height.
        // The visible background is capped at the screen height minus the button height and offset
        // upward by that same height.
        float height = itemh * (contentPanel.transform.childCount - 1) + contentPanel.transform.GetChild(contentPanel.transform.childCount - 1).GetChild(0).GetComponent<Text>().preferredHeight * 1.5f;
        contentPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        if (height > Screen.height - rt.rect.height ) {
            height = Screen.height - rt.rect.height;

        }
        bgPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(bgWidth, height);
        bgPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, height, 0);
    }

    /// <summary>
    /// Sprite 0 means closed: opening flags the video controller, shows the list (first child) and
    /// hides the left panel. Closing needs the pointer within 0..width and 0..height from the
    /// screen's bottom-left, compared with the button's rect size; otherwise the list stays open.
    /// </summary>
    private void click() {
        if (videodataButton.image.sprite == VideosButtonSprites[0]) {
            Debug.Log("===> 视频资料按钮打开！");
            // While this is set, closing a video leaves the left panel hidden.
            Controller.Instance.VideoRawImage.GetComponent<VideoController>().isVideodataClick = true;
            videodataButton.image.sprite = VideosButtonSprites[1];
            transform.GetChild(0).gameObject.SetActive(true);
            LeftPanel.SetActive(false);
        } else {
            Vector2 size = GetComponent<RectTransform>().rect.size;
            bool canback = true;
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > size.x) {
                canback = false;
            }

            if (Input.mousePosition.y < 0 || Input.mousePosition.y > size.y) {
                canback = false;
            }
            if (canback) {
                Debug.Log("===> 视频资料按钮返回！");
                Controller.Instance.VideoRawImage.GetComponent<VideoController>().isVideodataClick = false;
                transform.GetChild(0).gameObject.SetActive(false);
                videodataButton.image.sprite = VideosButtonSprites[0];
                LeftPanel.SetActive(true);
            }     
        }
    }

    void Update () {
        RectTransform rt = GetComponent<RectTransform>();
        float itemh = 0.09834483f * Screen.height;
        if (itemh < 70) {
            itemh = 70;
        }
        // Compares against the clamped value, so a small screen whose button already sits at the
        // 70 minimum does not relayout every frame.
        if (rt.rect.height != itemh) {
            layout(true);
        }
    }
}
