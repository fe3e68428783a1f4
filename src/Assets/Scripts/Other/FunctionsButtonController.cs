/*
 * Runs a collapsible menu button whose child buttons are function entries, plus a separate search
 * toggle. A click flips canShow, and Update turns that flag into an arrow rotation, a header text
 * colour and hide() calls. The search button switches search mode on and off. Turning it on clears
 * point-finding state on MeridianController and opens the sibling InputField. Turning it off
 * restores shaders and colours across the whole model and restores the other buttons. layout()
 * sizes everything from Screen.height, and Layout() stacks the child buttons. Update re-runs both
 * whenever the computed height stops matching the rect, which covers screen resizes.
 */
using UnityEngine;
using UnityEngine.UI;
using almevel;

// 功能按钮
public class FuncButtonController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    private static FuncButtonController instance = null;
    public static FuncButtonController Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Looked up by child name in Start, before layout() uses it.
    /// </summary>
    private Image arrowImage;
    /// <summary>
    /// White at start. CameraBgColorChange switches it to dark grey for a white background, and the
    /// child buttons are recoloured to it.
    /// </summary>
    private Color TextNormalColor;
    public Button SearchButton;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// When false, the accuratePositioningButton and pointFindingTestButton children are left out
    /// of Layout and kept hidden by hide().
    /// </summary>
    private bool isAllFunc = false;
    /// <summary>
    /// Expanded flag read every frame by Update. It is toggled by a click and forced false by
    /// Layout and by BtsjButtonChangeState(false).
    /// </summary>
    private bool canShow = false;
    // Start is called before the first frame update
    void Start()
    {
        TextNormalColor = new Color(1, 1, 1);
        arrowImage = transform.Find("arrowImage").GetComponent<Image>();

        // 初始化大小
        layout();
        // Starts collapsed without the two extra buttons. Layout also sets canShow false, so the
        // first Update rotates the arrow and hides the children.
        Layout(false);

        // 点击骨骼按钮
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clicks are ignored while MeridianController has tapping disabled.
            if (!MeridianController.Instance.EnableTap) return;

            canShow = !canShow;
        });

        // 查穴位
        SearchButton.onClick.AddListener(() =>
        {
            if (!MeridianController.Instance.EnableTap) return;

            var meridianController = MeridianController.Instance;
            var searchButtonText = SearchButton.GetComponentInChildren<Text>();
            // A normal-coloured search label means search is off, so this branch turns it on. The
            // compared colour is MeridianController's, not this class's own TextNormalColor.
            if (searchButtonText.color == MeridianController.Instance.TextNormalColor)
            {
                MeridianController.Instance.AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = MeridianController.Instance.TextNormalColor;
                MeridianController.Instance.FixedPointsTestButton.GetComponentInChildren<Text>().color = MeridianController.Instance.TextNormalColor;
                MeridianController.Instance.EnableFindPointTest = false;
                MeridianController.Instance.EnabelFindPoint = false;
                MeridianController.Instance.pointTestName = string.Empty;
                MeridianController.Instance.findedPointsList.Clear();

                MeridianController.Instance.TitlePanel.SetActive(false);
                if (MeridianController.Instance.InfoImage.gameObject.activeSelf)
                {
                    MeridianController.Instance.InfoImage.gameObject.SetActive(false);
                }

                if (!MeridianController.Instance.EnableTap)
                {
                    MeridianController.Instance.EnableTap = true;
                }

                // This orange marks the active state. The same value is the header's collapsed
                // colour, and it is the red value CameraBgColorChange checks in order to leave
                // active buttons alone.
                searchButtonText.color = new Color(0.929f, 0.5686f, 0.062745f);

                var searchInput =
                    transform.parent.Find("InputField").GetComponent<InputField>();

                searchInput.gameObject.SetActive(true);
                searchInput.transform.Find("Panel").gameObject.SetActive(false);
                // Focuses the field so typing can start at once.
                searchInput.ActivateInputField();

                // For models other than 全身, the two point buttons are dimmed to alpha 0.4 while
                // their RGB is kept. The off branch restores alpha to 1.
                if (meridianController.modelObject.name != "全身")
                {
                    // 精准定位按钮
                    var text = MeridianController.Instance.AccuraeFixedPointsButton.GetComponentInChildren<Text>();
                    var img =
                        MeridianController.Instance.AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                    text.color = new Color(text.color.r, text.color.g, text.color.b,0.4f);
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0.4f);

                    // 找穴位按钮
                    text = MeridianController.Instance.FixedPointsTestButton.GetComponentInChildren<Text>();
                    img =
                        MeridianController.Instance.FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                    text.color = new Color(text.color.r, text.color.g, text.color.b, 0.4f);
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0.4f);
                }
            }
            else
            {
                // Turning search off marks the show-meridians and show-points buttons with the
                // active orange.
                MeridianController.Instance.ShowMeridiansButton.GetComponentInChildren<Text>().color =
                    new Color(0.929f, 0.5686f, 0.062745f);
                MeridianController.Instance.ShowPointsButton.GetComponentInChildren<Text>().color =
                    new Color(0.929f, 0.5686f, 0.062745f);

                searchButtonText.color = MeridianController.Instance.TextNormalColor;
                transform.parent.Find("InputField").gameObject.SetActive(false);

                // Clears the search target and stops any running selection coroutine before the
                // model materials are reset.
                SearchButtonController.Instance.isTransparent = false;
                SearchController.Instance.Target = null;
                if(MeridianController.Instance.startSelected != null)
                    MeridianController.Instance.StopCoroutine(MeridianController.Instance.startSelected);
                if (MeridianController.Instance.ps)
                {
                    // Destroys the object held in ps and clears the reference, so the next check
                    // sees null.
                    GameObject.Destroy(MeridianController.Instance.ps);
                    MeridianController.Instance.ps = null;
                }

                // Shader names come from MeridianController constants. The standard shader is for
                // opaque parts, the transparent one for the others.
                var stdshder = Shader.Find(MeridianController.StdShaderName);
                var tshder = Shader.Find(MeridianController.TransparentShareName);

                // The callback sorts each visited item by name and parent. Order matters: a mesh
                // named Body… takes the first branch even if its parent would match a later one.
                AlmeVel.Each(MeridianController.Instance.modelObject, true, (er) =>
                {
                    var meshrender = er.item.GetComponent<MeshRenderer>();

                    if (meshrender && er.item.name.StartsWith("Body"))
                    {
                        // Body meshes go back to the standard shader with full alpha, keeping
                        // their RGB.
                        foreach (var mat in meshrender.materials)
                        {
                            var col = mat.GetColor("_Color");

                            mat.shader = stdshder;
                            mat.SetColor("_Color", new Color(col.r, col.g, col.b, 1));
                        }
                    }
                    else if (meshrender && meshrender.transform.parent && meshrender.transform.parent.name.EndsWith("穴位名称"))
                    {
                        // Meshes whose parent name ends with 穴位名称 get the transparent shader at
                        // alpha 1, and both the mesh and its parent are reactivated.
                        foreach (var mat in meshrender.materials)
                        {
                            var col = mat.GetColor("_Color");

                            mat.shader = tshder;
                            mat.SetColor("_Color", new Color(col.r, col.g, col.b, 1));
                        }

                        if (!meshrender.transform.parent.gameObject.activeSelf)
                        {
                            meshrender.transform.parent.gameObject.SetActive(true);
                        }

                        if (!er.item.gameObject.activeSelf)
                        {
                            er.item.gameObject.SetActive(true);
                        }
                    }
                    else if (meshrender && meshrender.transform.parent)
                    {
                        // Other meshes with a parent get the transparent shader, and a red channel
                        // at or below 0.8 is forced to 1. For example, (0.3, 0.6, 0.2) becomes (1,
                        // 0.6, 0.2, 1), while (0.9, 0.6, 0.2) keeps its red.
                        foreach (var mat in meshrender.materials)
                        {
                            var col = mat.GetColor("_Color");

                            mat.shader = tshder;

                            if (col.r > 0.8f)
                            {
                                mat.SetColor("_Color", new Color(col.r, col.g, col.b, 1));
                            }
                            else
                            {
                                mat.SetColor("_Color", new Color(1, col.g, col.b, 1));
                            }

                        }

                        if (!meshrender.transform.parent.gameObject.activeSelf)
                        {
                            meshrender.transform.parent.gameObject.SetActive(true);
                        }

                        if (!er.item.gameObject.activeSelf)
                        {
                            er.item.gameObject.SetActive(true);
                        }
                    }
                    else if (meshrender)
                    {
                        // For meshes without a parent, only materials not already on the standard
                        // shader are touched. Their RGB is kept and alpha set to 1.
                        foreach (var mat in meshrender.materials)
                        {
                            if (mat.shader != stdshder)
                            {
                                var col = mat.GetColor("_Color");

                                mat.shader = stdshder;
                                mat.SetColor("_Color", new Color(col.r, col.g, col.b, 1));
                            }

                        }
                    }
                });

                // 精准定位按钮
                var text1 = MeridianController.Instance.AccuraeFixedPointsButton.GetComponentInChildren<Text>();
                var img1 =
                    MeridianController.Instance.AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                // Restores the full alpha that the on branch dimmed to 0.4 for both point buttons.
                text1.color = new Color(text1.color.r, text1.color.g, text1.color.b, 1f);
                img1.color = new Color(img1.color.r, img1.color.g, img1.color.b, 1f);

                // 找穴位按钮
                text1 = MeridianController.Instance.FixedPointsTestButton.GetComponentInChildren<Text>();
                img1 =
                    MeridianController.Instance.FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                text1.color = new Color(text1.color.r, text1.color.g, text1.color.b, 1f);
                img1.color = new Color(img1.color.r, img1.color.g, img1.color.b, 1f);



                // Outside Android and iPhone, the background logo is shown again if it was hidden.
                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer &&
                    !BgLogoController.Instance.gameObject.activeSelf)
                {
                    BgLogoController.Instance.gameObject.SetActive(true);
                }

                // For the 头颈 and 全身 models, the first two children of "body" are re-enabled.
                // GetChild throws if "body" has fewer than two children.
                if (MeridianController.Instance.modelObject.name == "头颈" ||
                    MeridianController.Instance.modelObject.name == "全身")
                {
                    MeridianController.Instance.modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(
                        true);

                    MeridianController.Instance.modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(
                        true);
                }
            }
        });

      
    }

    private void layout()
    {
        // Row height is 7.946% of the screen height, with a floor of 50 (reached below about 629
        // px). At 1080 px this gives 85.8 high by 121.4 wide.
        float height = Screen.height * 0.07946027f;
        if (height < 50)
        {
            height = 50;
        }

        float width = height * 1.4150944f;

        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        // At 1080 px the font size is (int)21.05 = 21 and the label is moved down by 17.8.
        int fontSize = (int)(Screen.height * 0.0194902552f);
        float textPosY = -(Screen.height * 0.016491754f);

        GetComponentInChildren<Text>().rectTransform.anchoredPosition3D = new Vector3(0, textPosY);
        GetComponentInChildren<Text>().fontSize = fontSize;

        // At 1080 px the arrow sits 23.5 up and measures 22.7 × 12.95, keeping a 1.75:1 ratio.
        float arrowPosY = Screen.height * 0.02173913f;
        float imageHeight = Screen.height * 0.011994003f;
        float imageWidth = imageHeight * 1.75f;

        arrowImage.rectTransform.sizeDelta = new Vector2(imageWidth, imageHeight);
        arrowImage.rectTransform.anchoredPosition3D = new Vector3(0, arrowPosY);

        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.GetComponent<Button>())
            {
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);


                // 操纵按钮图片大小
                var f = item.GetComponentInChildren<FuncItemButtonController>();
                var h = (f.StdIcoHeight / 667) * Screen.height;
                var w = (f.StdIcoWidth / f.StdIcoHeight) * h;
                f.Img.rectTransform.sizeDelta = new Vector2(w,h);

                item.GetComponentInChildren<Text>().fontSize = fontSize;
            }
        }
    }

    public void Layout(bool isAll, bool isResize = false)
    {
        // Stored so that hide() applies the same inclusion rule.
        isAllFunc = isAll;

        float height = Screen.height * 0.07946027f;
        int itemCount = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.GetComponent<Button>())
            {
                if (!isAllFunc && (item.name == "accuratePositioningButton" || item.name == "pointFindingTestButton"))
                    continue;
                // 设置位置
                item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -(++itemCount) * (height * 1.5f), 0);

                // 更新状态
                Color c = new Color(TextNormalColor.r, TextNormalColor.g, TextNormalColor.b, item.GetComponentInChildren<Text>().color.a);
                Color buttonT = item.GetComponentInChildren<Text>().color;

                if (isResize)
                {
                    c = buttonT;
                }

                item.GetComponentInChildren<Text>().color = buttonT;
            }
        }

        // 固定状态
        canShow = false;
    }
    // 切换背景
    public void CameraBgColorChange(Color color)
    {
        // Only exact white switches to dark grey. Any other colour sets white.
        if (color == new Color(1f, 1f, 1f))
        {
            TextNormalColor = new Color(0.15f, 0.15f, 0.15f);
            // 功能按钮
            for (int i = 0; i < transform.childCount; i++)
            {
                var item = transform.GetChild(i);
                if (item.GetComponent<Button>())
                {
                    var text = item.GetComponentInChildren<Text>();
                    // Buttons whose red channel equals the active orange's 0.929 keep their
                    // highlight. All others take the new normal colour.
                    if (text.color.r != 0.929f)
                    {
                        text.color = TextNormalColor;
                    }

                }
            }
        }
        else
        {
            TextNormalColor = new Color(1f, 1f, 1f);
            for (int i = 0; i < transform.childCount; i++)
            {
                var item = transform.GetChild(i);
                if (item.GetComponent<Button>())
                {
                    var text = item.GetComponentInChildren<Text>();
                    if (text.color.r != 0.929f)
                    {
                        text.color = TextNormalColor;
                    }

                }
            }
        }
    }

    // 功能按钮显示隐藏
    private void hide(bool isHide)
    {
        // 功能按钮
        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.GetComponent<Button>())
            {
                // While isAllFunc is false, the two point buttons are kept hidden whatever isHide
                // says. Every other button child is set to !isHide.
                if (!isAllFunc)
                {
                    
                    if (item.name == "accuratePositioningButton" ||
                        item.name == "pointFindingTestButton")
                    {
                        if (item.gameObject.activeSelf)
                        {
                            item.gameObject.SetActive(false);
                        }
                        continue;
                    }
                }
                item.gameObject.SetActive(!isHide);
            }
        }
    }

    public void BtsjButtonChangeState( bool isShow)
    {
        // Only closing is applied here. Passing true leaves canShow unchanged.
        if (!isShow)
        {
            canShow = isShow;
        }
    }

    void Update()
    {
        // 箭头动画
        var txt = GetComponentInChildren<Text>();

        if (canShow)
        {
            // The arrow sits at identity rotation when expanded and is flipped 180° once when
            // collapsed. The identity checks keep it from rotating again every frame.
            if (arrowImage.transform.rotation != Quaternion.identity)
            {
                arrowImage.transform.rotation = Quaternion.identity;
            }

            // The header text's red channel records the last applied state: white means expanded,
            // orange means collapsed. Because of this, hide() runs only on a change, not every
            // frame.
            if (txt.color.r != 1)
            {
                txt.color = new Color(1, 1, 1);
                hide(false);
            }
        }
        else
        {
            if (arrowImage.transform.rotation == Quaternion.identity)
            {
                arrowImage.transform.Rotate(new Vector3(0, 0, 180));
            }

            if (txt.color.r == 1)
            {
                txt.color = new Color(0.929f, 0.5686f, 0.062745f);
                hide(true);

            }
        }

        // 改变大小
        float height = Screen.height * 0.07946027f;
        // Uses the same 50 floor as layout(), so this value matches the rect height that layout()
        // set.
        if (height < 50)
        {
            height = 50;
        }

        // A mismatch means the screen height changed. The resize path re-runs layout and Layout,
        // including the two point buttons unless the model is 全身. Because Layout sets canShow
        // false, a resize also collapses the menu.
        if (GetComponent<RectTransform>().rect.height != height)
        {
            layout();
            if (MeridianController.Instance.modelObject.name == "全身")
            {
                Layout(false, true);
            }
            else
            {
                Layout(true, true);
            }
        }
    }
}
