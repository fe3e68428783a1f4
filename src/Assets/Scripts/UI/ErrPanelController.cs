/*
 * Shows an error banner sized from screen height, and switches MeridianController.EnableTap off
 * while it is active, which the direction pad's Update turns into disabled buttons. Closing goes
 * through a coroutine that deactivates the object at the end of the frame. Update keeps the banner
 * no wider than the space left after FuncButtonController's panel and the BtsjButton.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 识别错误
/// </summary>
public class ErrPanelController : MonoBehaviour
{
    private static ErrPanelController instance;

    public Text T;
    public Image Img;
    public Button CloseButton;

    public static ErrPanelController Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Paired with OnDisable, so taps are blocked exactly while this panel is active.
    /// </summary>
    void OnEnable()
    {
        MeridianController.Instance.EnableTap = false;
    }

    void OnDisable()
    {
        MeridianController.Instance.EnableTap = true;
    }

    // Use this for initialization
    void Start()
    {
        float height = Screen.height * (35.7f / 667.0f);
        // Width is 5.7 times the height; the 0.1754386 in Update is 1 / 5.7, so shrinking keeps
        // this shape.
        float width = height * 5.7f;
        float y = -Screen.height * (191.0f / 667.0f);
        RectTransform rect = GetComponent<RectTransform>();
        float tx = -width * (14.0f / 143.0f);
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition3D = new Vector3(0, y);
        T.rectTransform.anchoredPosition3D = new Vector3(tx, 0);
        float size = Screen.height * (14.0f / 667.0f);
        T.fontSize = (int)size;
        float imgs = Screen.height * (21.0f / 667.0f);
        float imgx = width * (7.5f / 143.0f);
        Img.rectTransform.sizeDelta = new Vector2(imgs, imgs);
        Img.rectTransform.anchoredPosition3D = new Vector3(imgx, 0);

        float bs = Screen.height * (22.0f / 667.0f);
        float bs1 = Screen.height * (6.0f / 667.0f);
        RectTransform rt = CloseButton.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(bs, bs);
        rt.anchoredPosition3D = new Vector3(-bs1, -bs1);
        CloseButton.onClick.AddListener(() =>
        {
            StartCoroutine(close());
        });
    }
    IEnumerator close()
    {
        // Deactivation, and with it OnDisable's EnableTap reset, waits until the end of the
        // current frame.
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }
    void Update()
    {
        RectTransform rect = GetComponent<RectTransform>();
        float fb = Screen.width - FuncButtonController.Instance.GetComponent<RectTransform>().rect.width;
        float sb= MeridianController.Instance.BtsjButton.GetComponent<RectTransform>().rect.width;  
        float width =fb-sb;
        // This only shrinks the banner: once narrowed, it is not widened again when more space
        // appears.
        if (width < rect.rect.width)
        {
            rect.sizeDelta = new Vector2(width, width * 0.1754386f);
        }
    }
}
