/*
 * Positions and animates a vertical side panel whose Button children are spread evenly, with
 * "line" Image children at the row boundaries. Its size is derived from Screen.height, capped by
 * the space left after MeridianController's BackButton and BtsjButton. On Android and iPhone it
 * drops one button and one line and uses fixed proportions. Layout waits one frame via a
 * coroutine. Update slides the panel in or out, but only after the first BtsjButtonChangeState or
 * ScreenAction call. On desktop, Update re-runs layout whenever the height no longer matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 主面板
public class MainPanelController : MonoBehaviour
{
    private static MainPanelController instance = null;
    public static MainPanelController Instance
    {
        get
        {
            return instance;
        }
    }
    public Button MoreButton;
    public Image LineImage;

    void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {

        // IOS与Android设备上有别的按钮广不同
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // xizuButton takes MoreButton's sprite before MoreButton is destroyed.
            transform.Find("xizuButton").GetComponent<Button>().image.sprite = MoreButton.image.sprite;

            // 删除一个按钮
            GameObject.Destroy(MoreButton.gameObject);

            // 删除一条线
            GameObject.Destroy(LineImage.gameObject);
        }

        StartCoroutine(start());
    }

    IEnumerator start()
    {
        // Waiting for the end of the frame gives the other RectTransforms read by layout() their
        // sizes first.
        yield return new WaitForEndOfFrame();

        layout();
    }

    private void layout(bool isResize = false)
    {
        // Height is 75.5% of the screen, lowered to the space left after the back and Btsj
        // buttons. At 1080 px with those buttons 100 and 86 high, the space left is 894, so 815.7
        // is kept and the width is 114.2.
        float height = Screen.height * 0.755287f;

        // 底部高度
        float footHeight = Screen.height - MeridianController.Instance.BackButton.GetComponent<RectTransform>().rect.height - MeridianController.Instance.BtsjButton.GetComponent<RectTransform>().rect.height;
        if (footHeight < height)
        {
            height = footHeight;
        }
        float width = height * 0.14f;


        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // Position is set only on the first layout. A resize keeps the current x, so a running
        // slide is not reset.
        if (!isResize)
        {
            float X = Screen.height * 0.054380666f;
            float Y = (OtherPanelController.Instance.GetComponent<RectTransform>().rect.height - MeridianController.Instance.BackButton.GetComponent<RectTransform>().rect.height) / 2;
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(X, Y);
            // Mobile overrides the size and position. At 1080 px this gives 509.8 × 80.9 at (19.4,
            // 89.1).
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                height = Screen.height * 0.472263868f;
                width = height * 0.15873016f;
                X = Screen.height * 0.017991005f;
                Y = Screen.height * 0.08245877f;

                GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
                GetComponent<RectTransform>().anchoredPosition3D = new Vector3(X, Y);
            }
        }

        float totalItem = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<Button>())
            {
                totalItem++;
            }
        }

        // The height is split evenly among the buttons. For example, 815.7 over 5 buttons gives
        // rows of 163.1 at y = 0, -163.1, -326.3, and so on.
        float indexHeight = height / totalItem;
        float index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.GetComponent<Button>())
            {
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(width, indexHeight);
                item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -(index++) * indexHeight, 0);
                item.GetComponentInChildren<Text>().fontSize = (int)(Screen.height * 0.025487257f);
                item.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -(Screen.height * 0.018126888f), 0);

                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    item.GetComponentInChildren<Text>().fontSize = (int)(Screen.height * 0.019490255f);
                    item.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
            }
        }

        index = 0;
        // Lines are placed at -k × row height for k from 1, i.e. on the boundary below each row.
        var lineHeight = Screen.height * 0.0022488756f;

        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i).GetComponent<Image>();
            if (item && item.name.StartsWith("line"))
            {
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(0, lineHeight);
                item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -(++index) * indexHeight);
            }
        }
    }



    /// <summary>
    /// While true, Update does not animate, so the panel stays where layout() put it.
    /// </summary>
    private bool isInit = true;

    public bool canShow = false;
    /// <summary>
    /// The first call also ends the initial state, letting Update start the slide.
    /// </summary>
    public void BtsjButtonChangeState(bool isShow)
    {
        canShow = isShow;

        if (isInit)
        {
            isInit = false;
        }
    }
    // 切换背景
    public void CameraBgColorChange(Color color)
    {

    }

    //更换模型的时候关闭
    public void ScreenAction()
    {
        // Called when the model changes. It closes the panel and, like BtsjButtonChangeState, ends
        // the initial state.
        if (isInit)
        {
            isInit = false;
        }
        canShow = false;
    }

    void Update()
    {
        // 主面板出现消失动画
        if (!isInit)
        {
            var r = GetComponent<RectTransform>();
            if (canShow)
            {
                // The open target is 3.2% of the screen width. Lerp with 10 × deltaTime covers
                // about 16% of the remaining distance at 60 fps, and the position snaps once
                // within 0.01 so the movement stops.
                float x = 0.032f * Screen.width;
                if (r.anchoredPosition3D.x != x)
                {
                    r.anchoredPosition3D = Vector3.Lerp(r.anchoredPosition3D, new Vector3(x, r.anchoredPosition3D.y, 0), 10 * Time.deltaTime);
                    if (r.anchoredPosition3D.x > x - 0.01f)
                    {
                        r.anchoredPosition3D = new Vector3(x, r.anchoredPosition3D.y, 0);
                    }
                }
            }
            else
            {
                // The closed target is minus the panel's own width, which puts it just off the
                // left edge.
                if (r.anchoredPosition3D.x != -r.rect.width)
                {
                    r.anchoredPosition3D = Vector3.Lerp(r.anchoredPosition3D, new Vector3(-r.rect.width, r.anchoredPosition3D.y, 0), 10 * Time.deltaTime);
                    if (r.anchoredPosition3D.x < -r.rect.width + 0.01f)
                    {
                        r.anchoredPosition3D = new Vector3(-r.rect.width, r.anchoredPosition3D.y, 0);
                    }

                    // While the panel is closing, BtsjButtonController.isClicked is cleared.
                    if (MeridianController.Instance.BtsjButton.GetComponent<BtsjButtonController>().isClicked)
                    {
                        MeridianController.Instance.BtsjButton.GetComponent<BtsjButtonController>().isClicked = false;
                    }
                }
            }
        }

        // 改变大小
        // IOS与Android底部位置是固定的
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // Repeats layout()'s height rule on desktop only. Mobile keeps its fixed size, so it
            // never re-lays out here.
            float height = Screen.height * 0.755287f;

            // 底部高度
            float footHeight = Screen.height - MeridianController.Instance.BackButton.GetComponent<RectTransform>().rect.height - MeridianController.Instance.BtsjButton.GetComponent<RectTransform>().rect.height;
            if (footHeight < height)
            {
                height = footHeight;
            }
            if (GetComponent<RectTransform>().rect.height != height)
            {
                layout(true);
            }
        }
    }
}
