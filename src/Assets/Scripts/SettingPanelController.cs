/*
 * A settings panel with three background-colour buttons and a close button, sized from screen
 * height. layout must run first because it finds the buttons the rest of Start uses; events then
 * wires them. Each colour button acts as one of a radio group: selecting it passes a colour to
 * MeridianController.SettingBgColor and clears the other two buttons' isSelected, and
 * SetiingItemButtonController redraws them on its next Update. While the panel is active,
 * MeridianController's EnableTap is turned off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;

public class SettingPanelController : MonoBehaviour
{
    Button grayButton;
    Button blackButton;
    Button whiteButton;

    Button closeButton;

    Color blackButtonColor;
    Color whiteButtonColor;

    void OnEnable()
    {
        // Stops taps from reaching MeridianController while the panel is open; OnDisable turns
        // them back on.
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

        // On phones the black button starts selected and each button's first child is destroyed;
        // once gone, SetiingItemButtonController skips its background child.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            blackButtonColor = new Color(0.14f, 0.14f, 0.14f);
            whiteButtonColor = new Color(1, 1, 1);

            grayButton.GetComponent<SetiingItemButtonController>().isSelected = false;
            blackButton.GetComponent<SetiingItemButtonController>().isSelected = true;
            whiteButton.GetComponent<SetiingItemButtonController>().isSelected = false;

            Destroy(grayButton.transform.GetChild(0).gameObject);
            Destroy(blackButton.transform.GetChild(0).gameObject);
            Destroy(whiteButton.transform.GetChild(0).gameObject);
        }
        else
        {
            // On desktop the "black" button is shown blue and the "white" one black, matching the
            // colours their clicks send.
            blackButtonColor = Color.blue;
            whiteButtonColor = new Color(0, 0, 0);
        }

        blackButton.image.color = blackButtonColor;
        whiteButton.image.color = whiteButtonColor;

        //绑定事件
        events();
    }

    //按照手机界面分辩率调节界面
    void layout()
    {
        // On a 1334-pixel-high screen the panel is about 414 by 514.
        float h = 0.31034482f * Screen.height;
        float w = 1.2415459f * h;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

        float exitHeight = 0.026986506f * Screen.height;
        float exitPosY = 0.025487257f * Screen.height;
        float exitFontSize = 0.019490255f * Screen.height;

        RectTransform rect = transform.Find("exitButton").GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(0, exitHeight);
        rect.anchoredPosition3D = new Vector3(0, exitPosY, 0);
        rect.gameObject.GetComponentInChildren<Text>().fontSize = (int)exitFontSize;

        float wh = 0.032983508f * Screen.height;
        float posy = -0.004497751f * Screen.height;

        closeButton = transform.Find("closeButton").GetComponent<Button>();
        closeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(wh, wh);
        closeButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(posy, posy, 0);

        //设置灰色、黑色、白色按钮位置
        //黑色间距
        float dx = 0.061284047f * w;

        //灰色和白色间距
        float ddx = 0.15564202f * w;

        RectTransform buttonRect = transform.Find("grayButton").GetComponent<RectTransform>();
        grayButton = buttonRect.gameObject.GetComponent<Button>();
        buttonRect.anchoredPosition3D = new Vector3(-(3 * dx + 2 * ddx), buttonRect.anchoredPosition3D.y, 0);
        Debug.Log("===> posy:" + buttonRect.anchoredPosition3D.y);

        buttonRect = transform.Find("blackButton").GetComponent<RectTransform>();
        blackButton = buttonRect.gameObject.GetComponent<Button>();
        buttonRect.anchoredPosition3D = new Vector3(-(2 * dx + ddx), buttonRect.anchoredPosition3D.y, 0);
        Debug.Log("===> posy:" + buttonRect.anchoredPosition3D.y);

        buttonRect = transform.Find("whiteButton").GetComponent<RectTransform>();
        whiteButton = buttonRect.gameObject.GetComponent<Button>();
        buttonRect.anchoredPosition3D = new Vector3(-(1 * dx), buttonRect.anchoredPosition3D.y, 0);
        Debug.Log("===> posy:" + buttonRect.anchoredPosition3D.y);

        float poffsetx = 0.07003891f * w;
        float poffsety = -0.13193403f * Screen.height;
        float fsize = 0.019490255f * Screen.height;

        Text te = transform.Find("Text").GetComponent<Text>();
        te.rectTransform.anchoredPosition3D = new Vector3(poffsetx, poffsety, 0);
        te.fontSize = (int)fsize;

        float titley = -0.029985007f * Screen.height;
        float titlefSize = 0.025487257f * Screen.height;

        transform.Find("titleText").GetComponent<Text>().fontSize = (int)titlefSize;
        transform.Find("titleText").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, titley, 0);
    }

    //绑定界面事件
    void events()
    {
        // A click on a button that is already selected does nothing; otherwise it becomes
        // selected, sends its colour and deselects the other two.
        grayButton.onClick.AddListener(() =>
        {
            SetiingItemButtonController bc = grayButton.gameObject.GetComponent<SetiingItemButtonController>();

            if (bc.isSelected == false)
            {
                bc.isSelected = true;
                MeridianController.Instance.SettingBgColor(new Color(0.25f, 0.25f, 0.25f));

                //灰色按钮被点中后，其他两个按钮不选中
                blackButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
                whiteButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
            }


        });
        blackButton.onClick.AddListener(() =>
        {
            SetiingItemButtonController bc = blackButton.gameObject.GetComponent<SetiingItemButtonController>();
            if (bc.isSelected == false)
            {
                bc.isSelected = true;

                // The phone colour here equals the black button's own phone colour set in Start.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    MeridianController.Instance.SettingBgColor(new Color(0.14f, 0.14f, 0.14f));
                }
                else
                {
                    MeridianController.Instance.SettingBgColor(new Color(0.05490196f, 0.22352941f, 0.44313726f));
                }

                //黑色按钮被点中后，其他两个按钮不选中
                grayButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
                whiteButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
            }
        });

        whiteButton.onClick.AddListener(() =>
        {
            SetiingItemButtonController bc = whiteButton.gameObject.GetComponent<SetiingItemButtonController>();
            if (bc.isSelected == false)
            {
                bc.isSelected = true;

                // On desktop this button sends black, matching its desktop button colour.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    MeridianController.Instance.SettingBgColor(new Color(1, 1, 1));
                }
                else
                {
                    MeridianController.Instance.SettingBgColor(new Color(0, 0, 0));
                }

                //白色按钮被点中后，其他两个按钮不选中
                grayButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
                blackButton.gameObject.GetComponent<SetiingItemButtonController>().isSelected = false;
            }
        });

        //关闭设置界面的关闭按钮点击事件添加
        closeButton.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
            OtherPanelController.Instance.gameObject.SetActive(true);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
