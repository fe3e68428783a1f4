/*
 * Lays out a bottom toolbar of About, Setting, Share and LookAt buttons, and opens the matching
 * sibling panel when one is clicked. Awake publishes the instance. Start sets the bar's insets,
 * chooses which buttons show on mobile versus other platforms, and wires the click handlers. Every
 * frame, Update resizes each active button from the screen height, places the buttons left to
 * right, and sizes the bar to end at the last visible one. Clicks do nothing while
 * MeridianController reports a brush or pop activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPanelController : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so with several instances, Instance refers to the last one
    /// awakened.
    /// </summary>
    private static OtherPanelController instance;

    public static OtherPanelController Instance { get { return instance; } }

    public Button AboutButton;
    public Button SettingButton;
    public Button ShareButton;
    public Button LookAtButton;

    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        layout();
        events();
    }

    void layout()
    {
        var btnHeight = 0.10044978f * Screen.height;

        var left = 0.9402985f * btnHeight;
        var bottom = 0.06896552f * Screen.height;
        var right = 135f;
        // On iPhone and Android the side insets are zeroed. Elsewhere the bar is inset by left on
        // the left and by a fixed 135 on the right.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            right = 0;
            left = 0;
        }
        var rt = GetComponent<RectTransform>();
        // The bar height is a fraction of the screen height. offsetMax x is negated so that a
        // positive right value pulls the right edge inward.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, bottom);
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
        // Share is hidden on every platform, and LookAt is shown only on mobile.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            ShareButton.gameObject.SetActive(false);
            LookAtButton.gameObject.SetActive(true);
        }
        else
        {
            ShareButton.gameObject.SetActive(false);
            LookAtButton.gameObject.SetActive(false);
        }
    }

    void layoutButton(Button button)
    {
        var cont = button.GetComponent<FuncItemButtonController>();
        // Icon height scales with screen height relative to 667: at Screen.height 1334, a
        // StdIcoHeight of 40 becomes 80. Width keeps the standard aspect ratio, and neither
        // dimension drops below its standard size on short screens.
        float height = cont.StdIcoHeight / 667f * Screen.height;
        float width = cont.StdIcoWidth / cont.StdIcoHeight * height;
        if (width < cont.StdIcoWidth)
            width = cont.StdIcoWidth;
        if (height < cont.StdIcoHeight)
            height = cont.StdIcoHeight;
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // The gaps also scale with screen height, with floors of 12 for the left inset and 20
        // between buttons.
        var left = 0.017991005f * Screen.height;
        var margin = 0.029985007f * Screen.height;
        if (left < 12) left = 12;
        if (margin < 20) margin = 20;
        if (button == AboutButton)
        {
            AboutButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(left, 0, 0);
        }
        else if (button == SettingButton)
        {
            var aboutcont = AboutButton.GetComponent<FuncItemButtonController>();
            // Setting sits after the left inset, About's scaled width and one margin. About's
            // width is recomputed from the scaling formula without the lower bound used above.
            float aboutWidth = aboutcont.StdIcoWidth / aboutcont.StdIcoHeight * (aboutcont.StdIcoHeight / 667f * Screen.height);

            SettingButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(left + aboutWidth + margin, 0, 0);
        }
        else if (button == ShareButton)
        {
            var aboutcont = AboutButton.GetComponent<FuncItemButtonController>();
            float aboutWidth = aboutcont.StdIcoWidth / aboutcont.StdIcoHeight * (aboutcont.StdIcoHeight / 667f * Screen.height);
            var settcont = SettingButton.GetComponent<FuncItemButtonController>();
            float settWidth = settcont.StdIcoWidth / settcont.StdIcoHeight * (settcont.StdIcoHeight / 667f * Screen.height);

            // Share and LookAt take the same slot after About and Setting, with two margins.
            ShareButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(left + aboutWidth + settWidth + 2 * margin, 0, 0);
        }
        else if (button == LookAtButton)
        {
            var aboutcont = AboutButton.GetComponent<FuncItemButtonController>();
            float aboutWidth = aboutcont.StdIcoWidth / aboutcont.StdIcoHeight * (aboutcont.StdIcoHeight / 667f * Screen.height);
            var settcont = SettingButton.GetComponent<FuncItemButtonController>();
            float settWidth = settcont.StdIcoWidth / settcont.StdIcoHeight * (settcont.StdIcoHeight / 667f * Screen.height);

            LookAtButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(left + aboutWidth + settWidth + 2 * margin, 0, 0);
        }
    }

    void events()
    {
        ShareButton.onClick.AddListener(() =>
        {
            // Each handler returns early while a brush or pop activity is running, leaving the
            // current panels unchanged.
            if (MeridianController.Instance.IsBrushOrPopActivity())
            {
                return;
            }
            // Opens the sibling panel found by name under the same parent, then hides this bar.
            this.transform.parent.Find("sharePanel").gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        });
        SettingButton.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity())
            {
                return;
            }
            this.transform.parent.Find("settingPanel").gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        });
        AboutButton.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity())
            {
                return;
            }
            this.transform.parent.Find("aboutPanel").gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        });
        LookAtButton.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity())
            {
                return;
            }
            // LookAt leaves this bar open and hands the click to MeridianController.
            MeridianController.Instance.LookAtButtonClick(LookAtButton);
        });
    }

    public void BtsjButtonChangeState(bool isShow)
    {

    }

    private void Update()
    {
        // Layout runs every frame, so screen size changes are picked up. Only active buttons are
        // sized and positioned.
        if (AboutButton.gameObject.activeSelf)
            layoutButton(AboutButton);
        if (SettingButton.gameObject.activeSelf)
            layoutButton(SettingButton);
        if (ShareButton.gameObject.activeSelf)
            layoutButton(ShareButton);
        if (LookAtButton.gameObject.activeSelf)
            layoutButton(LookAtButton);
        float btsjW;
        var allwidth = 0f;
        // The bar width is the right edge of the last visible button: LookAt if it is active,
        // otherwise Setting.
        if (LookAtButton.gameObject.activeSelf)
            allwidth += LookAtButton.GetComponent<RectTransform>().rect.width + LookAtButton.GetComponent<RectTransform>().anchoredPosition3D.x;
        else
            allwidth += SettingButton.GetComponent<RectTransform>().rect.width + SettingButton.GetComponent<RectTransform>().anchoredPosition3D.x;

        var canTransRt = GetComponent<RectTransform>();
        // The value is compared before assigning, so the RectTransform is written only when the
        // width changes.
        if (canTransRt.rect.width != allwidth)
        {
            canTransRt.sizeDelta = new Vector2(allwidth, canTransRt.sizeDelta.y);
        }

        // On mobile the bar sits at x 0. Elsewhere it is shifted right by a fraction of the screen
        // height.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            btsjW = 0;
        }
        else
        {
            btsjW = 0.04531722f * Screen.height;
        }
        if (canTransRt.anchoredPosition3D.x != btsjW)
        {
            canTransRt.anchoredPosition3D = new Vector3(btsjW, 0);
        }
    }
}
