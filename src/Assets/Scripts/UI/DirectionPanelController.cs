/*
 * Lays out a circular direction pad in proportion to screen height and turns each arrow click into
 * a 45-degree turn of MeridianController's model object. At the same time, a DirButton knob inside
 * the pad moves a quarter of r per click to track that turn. Start must run layout before events,
 * because the click handlers read r, which only layout sets. Update copies
 * MeridianController.EnableTap onto every button's enabled flag and reruns layout whenever the
 * panel's rect height stops matching the size derived from the current screen height.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 方向选择控制器脚本
/// </summary>
public class DirectionPanelController : MonoBehaviour
{
    private static DirectionPanelController instance;

    public Image BgImage;
    public Button Up;
    public Button Down;
    public Button Left;
    public Button Right;
    public Button LookAtButton;
    public Button DirButton;

    public Vector2 DrugDeltaMove;
    /// <summary>
    /// Radius the DirButton knob may travel from the pad centre, set by layout and read by every
    /// arrow handler; it stays 0 until layout runs.
    /// </summary>
    public float r;

    public bool isleft;
    public bool isright;
    public bool isup;
    public bool isdown;

    public static DirectionPanelController Instance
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

    // Use this for initialization
    void Start()
    {
        layout();
        events();
    }

    /// <summary>
    /// All sizes are fractions of Screen.height, and the pad itself is held to at least 100 units.
    /// For Screen.height 1334: y = 10, size ≈ 201.5, bs1 ≈ 22.2 and r ≈ 100.8 − 28.2 ≈ 72.5. On a
    /// 600-pixel screen size would be 90.6 and is raised to 100.
    /// </summary>
    private void layout()
    {
        float y = Screen.height * (10.0f / 1334.0f);
        float size = Screen.height * (100.0f / 662.0f);
        if (size < 100)
        {
            size = 100;
        }

        RectTransform rt = GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(-y, y);
        rt.sizeDelta = new Vector2(size, size);

        float bs = Screen.height * (15.0f / 662.0f);
        Up.GetComponent<RectTransform>().sizeDelta = new Vector2(bs * (100 / 150.0f), bs);
        Down.GetComponent<RectTransform>().sizeDelta = new Vector2(bs * (110 / 150.0f), bs);

        float bs1 = Screen.height * (11.0f / 662.0f);
        Left.GetComponent<RectTransform>().sizeDelta = new Vector2(bs1 * (140 / 110.0f), bs1);
        Right.GetComponent<RectTransform>().sizeDelta = new Vector2(bs1 * (135 / 90.0f), bs1);

        float bs3 = Screen.height * (9.0f / 662.0f);
        DirButton.GetComponent<RectTransform>().sizeDelta = new Vector2(bs, bs);
        LookAtButton.GetComponent<RectTransform>().sizeDelta = new Vector2(bs3, bs3);

        // Subtracting the Left button's width (bs1 × 140 / 110) makes the knob's travel circle
        // smaller than half the pad by that width.
        r = size / 2 - (140 / 110.0f) * bs1;
    }

    private void events()
    {
        // After MeridianController handles the click, the knob is recentred so its offset starts
        // again from zero.
        LookAtButton.onClick.AddListener(() =>
        {
            MeridianController.Instance.LookAtButtonClick(LookAtButton);
            DirButton.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        });
        Up.onClick.AddListener(() =>
        {
            // Clicks are ignored while MeridianController reports brush or pop activity, and
            // nothing happens without a model object; every arrow handler repeats this guard and
            // also hides InfoImage and ErrorPanel.
            if (MeridianController.Instance.IsBrushOrPopActivity()) { return; }
            if (MeridianController.Instance.modelObject)
            {
                MeridianController.Instance.InfoImage.gameObject.SetActive(false);
                MeridianController.Instance.ErrorPanel.SetActive(false);
                //绕着右方向旋转45度
                MeridianController.Instance.modelObject.transform.RotateAround(MeridianController.Instance.modelObject.transform.position, Vector3.right, 45);
                //上下用y旋转半径的 1/4。
                //本地坐标加值
                RectTransform t = DirButton.GetComponent<RectTransform>();
                float x = t.anchoredPosition3D.x;
                float y = t.anchoredPosition3D.y;
                // Each click moves the knob a quarter of r, so eight clicks make one full
                // 360-degree turn and span 2r. Starting from y = 0 the knob goes 0.25r, 0.5r,
                // 0.75r, r, then 1.25r wraps to −0.75r, then −0.5r, −0.25r and back to 0.
                y = y + 0.25f * r;
                // Past the top edge the knob reappears the same distance above the bottom edge,
                // which keeps y within [−r, r].
                if (y > r) { y = -2 * r + y; }
                Vector2 v = new Vector2(x, y);
                // A point that falls outside the circle is pulled back onto it along its own
                // direction. Vector2.Angle gives an unsigned angle to the nearer horizontal axis,
                // so the signs of x and y are restored separately. With r = 80 and (60, 60):
                // distance ≈ 84.9, angle 45°, result ≈ (56.6, 56.6).
                if (Vector2.Distance(v, Vector2.zero) > r)
                {
                    float angle = 0;
                    if (x > 0)
                    {
                        angle = Vector2.Angle(v, Vector2.right) * Mathf.Deg2Rad;
                    }
                    else if (x < 0)
                    {
                        angle = Vector2.Angle(v, Vector2.left) * Mathf.Deg2Rad;
                    }
                    x = x < 0 ? -Mathf.Cos(angle) * r : Mathf.Cos(angle) * r;
                    y = y < 0 ? -Mathf.Sin(angle) * r : Mathf.Sin(angle) * r;
                }
                t.anchoredPosition3D = new Vector3(x, y);
            }
        });
        Down.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity()) { return; }
            if (MeridianController.Instance.modelObject)
            {
                MeridianController.Instance.InfoImage.gameObject.SetActive(false);
                MeridianController.Instance.ErrorPanel.SetActive(false);
                // Mirrors Up: it rotates about Vector3.left and steps the knob down by a quarter
                // of r, wrapping from below −r back toward the top.
                MeridianController.Instance.modelObject.transform.RotateAround(MeridianController.Instance.modelObject.transform.position, Vector3.left, 45);
                RectTransform t = DirButton.GetComponent<RectTransform>();
                float x = t.anchoredPosition3D.x;
                float y = t.anchoredPosition3D.y;
                y = y - 0.25f * r;
                if (y < -r) { y = 2 * r + y; }
                Vector2 v = new Vector2(x, y);
                if (Vector2.Distance(v, Vector2.zero) > r)
                {
                    float angle = 0;
                    if (x > 0)
                    {
                        angle = Vector2.Angle(v, Vector2.right) * Mathf.Deg2Rad;
                    }
                    else if (x < 0)
                    {
                        angle = Vector2.Angle(v, Vector2.left) * Mathf.Deg2Rad;
                    }
                    x = x < 0 ? -Mathf.Cos(angle) * r : Mathf.Cos(angle) * r;
                    y = y < 0 ? -Mathf.Sin(angle) * r : Mathf.Sin(angle) * r;
                }
                t.anchoredPosition3D = new Vector3(x, y);
            }
        });
        Left.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity()) { return; }
            if (MeridianController.Instance.modelObject)
            {
                MeridianController.Instance.InfoImage.gameObject.SetActive(false);
                MeridianController.Instance.ErrorPanel.SetActive(false);
                // Horizontal clicks turn the model about the world vertical axis (Vector3.down for
                // Right) and move the knob along x with the same quarter-r step, wrap and
                // pull-back as the vertical handlers.
                MeridianController.Instance.modelObject.transform.RotateAround(MeridianController.Instance.modelObject.transform.position, Vector3.up, 45);
                RectTransform t = DirButton.GetComponent<RectTransform>();
                float x = t.anchoredPosition3D.x;
                float y = t.anchoredPosition3D.y;
                x = x - 0.25f * r;
                if (x < -r) //如果超出左边
                {
                    x = 2 * r + x;
                }
                Vector2 v = new Vector2(x, y);
                if (Vector2.Distance(v, Vector2.zero) > r)
                {
                    float angle = 0;
                    if (x > 0)
                    {
                        angle = Vector2.Angle(v, Vector2.right) * Mathf.Deg2Rad;
                    }
                    else if (x < 0)
                    {
                        angle = Vector2.Angle(v, Vector2.left) * Mathf.Deg2Rad;
                    }
                    x = x < 0 ? -Mathf.Cos(angle) * r : Mathf.Cos(angle) * r;
                    y = y < 0 ? -Mathf.Sin(angle) * r : Mathf.Sin(angle) * r;
                }
                t.anchoredPosition3D = new Vector3(x, y);
            }
        });
        Right.onClick.AddListener(() =>
        {
            if (MeridianController.Instance.IsBrushOrPopActivity()) { return; }
            if (MeridianController.Instance.modelObject)
            {
                MeridianController.Instance.InfoImage.gameObject.SetActive(false);
                MeridianController.Instance.ErrorPanel.SetActive(false);
                MeridianController.Instance.modelObject.transform.RotateAround(MeridianController.Instance.modelObject.transform.position, Vector3.down, 45);
                RectTransform t = DirButton.GetComponent<RectTransform>();
                float x = t.anchoredPosition3D.x;
                float y = t.anchoredPosition3D.y;
                x = x + 0.25f * r;
                // Past the right edge x wraps to the left side; for example, with r = 80, x = 90
                // becomes −70.
                if (x > r) { x = -2 * r + x; }
                Vector2 v = new Vector2(x, y);
                if (Vector2.Distance(v, Vector2.zero) > r)
                {
                    float angle = 0;
                    if (x > 0)
                    {
                        angle = Vector2.Angle(v, Vector2.right) * Mathf.Deg2Rad;
                    }
                    else if (x < 0)
                    {
                        angle = Vector2.Angle(v, Vector2.left) * Mathf.Deg2Rad;
                    }
                    x = x < 0 ? -Mathf.Cos(angle) * r : Mathf.Cos(angle) * r;
                    y = y < 0 ? -Mathf.Sin(angle) * r : Mathf.Sin(angle) * r;
                }
                t.anchoredPosition3D = new Vector3(x, y);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Each flag is written only when it differs, so a steady EnableTap leaves the buttons
        // untouched from frame to frame. ErrPanelController, for one, sets EnableTap false while
        // it is shown.
        if (MeridianController.Instance.EnableTap)
        {
            if (!Up.enabled) { Up.enabled = true; }
            if (!Down.enabled) { Down.enabled = true; }
            if (!Left.enabled) { Left.enabled = true; }
            if (!Right.enabled) { Right.enabled = true; }
            if (!LookAtButton.enabled) { LookAtButton.enabled = true; }
            if (!DirButton.enabled) { DirButton.enabled = true; }
        }
        else
        {
            if (Up.enabled) { Up.enabled = false; }
            if (Down.enabled) { Down.enabled = false; }
            if (Left.enabled) { Left.enabled = false; }
            if (Right.enabled) { Right.enabled = false; }
            if (LookAtButton.enabled) { LookAtButton.enabled = false; }
            if (DirButton.enabled) { DirButton.enabled = false; }
        }
        // Recomputes the same clamped size as layout; a mismatch with the current rect height,
        // such as after a screen-size change, triggers a full relayout.
        float size = Screen.height * (100.0f / 662.0f);
        if (size < 100)
        {
            size = 100;
        }
        if (GetComponent<RectTransform>().rect.height != size)
        {
            layout();
        }
    }
}
