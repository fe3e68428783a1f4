/*
 * Lays out a share panel at Start: five share buttons spread across the screen width and one close
 * button that hides the panel and reactivates OtherPanelController. Children with children of
 * their own are treated as share buttons, placed by their index, and the single childless child is
 * taken as the close button. Like the settings panel, it turns off MeridianController's EnableTap
 * while active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SharePanelController : MonoBehaviour
{
    private static SharePanelController instance;
    Button closeButton;

    public static SharePanelController Instance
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
        layout();

        // closeButton is found in layout, so this needs a childless child among the panel's
        // children.
        closeButton.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
            OtherPanelController.Instance.gameObject.SetActive(true);
        });
    }

    //按照手机界面调整
    void layout()
    {
        float h = 0.115442276f * Screen.height;
        GetComponent<RectTransform>().sizeDelta = new Vector2(0, h);

        #region 调整关闭按钮
        float closeSize = 0.020989506f * Screen.height;
        float closePos = -(0.014992503f * Screen.height);
        #endregion

        #region 调节按钮及其文本
        float buttonSize = 0.050974514f * Screen.height; //设置分享按钮宽高
        int fontSize = (int)(0.016491754f * Screen.height); //设置文本大小
        float textPosY = -(0.0059970017f * Screen.height);
        float buttonPosY = -(0.01874063f * Screen.height);

        //设置左，右X
        float sideX = 0.10666667f * Screen.width;
        // Even spacing between the five buttons: on a 750 by 1334 screen sideX is 80, buttonSize
        // about 68, the gap (750 - 160 - 340) / 4 = 62.5, and innerX 96.5.
        float innerX = (Screen.width - 2 * sideX - 5 * buttonSize) / 4 + buttonSize / 2;
        #endregion

        #region 调整分享按钮位置
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tran = transform.GetChild(i);
            if (tran.childCount != 0)
            {
                tran.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonSize, buttonSize);
                tran.GetComponentInChildren<Text>().fontSize = fontSize;
                tran.GetComponentInChildren<Text>().rectTransform.anchoredPosition3D = new Vector3(0, textPosY, 0);

                // Index 0 sits at sideX and 4 at -sideX, 2 at the centre, and 1 and 3 at -innerX
                // and innerX; the index counts all children, the close button included.
                if (i == 0 || i == 4)
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i == 0 ? sideX : -sideX, buttonPosY, 0);
                }
                else if (i == 2)
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, buttonPosY, 0);
                }
                else
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i == 1 ? -innerX : innerX, buttonPosY, 0);
                }
            }
            else
            {
                closeButton = tran.GetComponent<Button>();
                tran.GetComponent<RectTransform>().sizeDelta = new Vector2(closeSize, closeSize);
                tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(closePos, closePos, 0);
            }
        }
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
    }
}
