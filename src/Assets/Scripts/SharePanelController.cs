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
        float x = 0.020989506f * Screen.height;
        float a = -(0.014992503f * Screen.height);
        #endregion

        #region 调节按钮及其文本
        float p = 0.050974514f * Screen.height; //设置分享按钮宽高
        int t1 = (int)(0.016491754f * Screen.height); //设置文本大小
        float k = -(0.0059970017f * Screen.height);
        float q = -(0.01874063f * Screen.height);

        //设置左，右X
        float en = 0.10666667f * Screen.width;
        float r = (Screen.width - 2 * en - 5 * p) / 4 + p / 2;
        #endregion

        #region 调整分享按钮位置
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tran = transform.GetChild(i);
            if (tran.childCount != 0)
            {
                tran.GetComponent<RectTransform>().sizeDelta = new Vector2(p, p);
                tran.GetComponentInChildren<Text>().fontSize = t1;
                tran.GetComponentInChildren<Text>().rectTransform.anchoredPosition3D = new Vector3(0, k, 0);

                if (i == 0 || i == 4)
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i == 0 ? en : -en, q, 0);
                }
                else if (i == 2)
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, q, 0);
                }
                else
                {
                    tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i == 1 ? -r : r, q, 0);
                }
            }
            else
            {
                closeButton = tran.GetComponent<Button>();
                tran.GetComponent<RectTransform>().sizeDelta = new Vector2(x, x);
                tran.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(a, a, 0);
            }
        }
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
    }
}
