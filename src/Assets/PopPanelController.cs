/*
 * Shows a popup of two title/info text pairs about a selected object, and blinks that object.
 * StartPopInfoAnimation stops any earlier blink, then starts a coroutine chain that moves the
 * object's material alpha up or down each frame, bouncing between 0 and 1. stopPopInfoAniamtion
 * ends the chain and restores full alpha; disabling the panel also calls it. ReLayout stacks the
 * texts vertically from their preferred heights and keeps the panel height between
 * MeridianController's min and max.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopPanelController : MonoBehaviour
{
    private static PopPanelController instance;

    public static PopPanelController Instance { get { return instance; } }

    public Text Title_1;
    public Text Title_2;
    public Text Info_1;
    public Text Info_2;
    public RectTransform InfoPanelRt;
    public Button CloseButton;

    /// <summary>
    /// Holds the newest coroutine in the blink chain. Each step starts the next one, so stopping
    /// this one breaks the chain.
    /// </summary>
    public Coroutine popInfoCoroutine;

    private GameObject popObj;
    private bool isPopAnimationAdd;

    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        CloseButton.onClick.AddListener(() =>
        {
            // Deactivation waits until end of frame. Disabling then runs OnDisable, which stops
            // the blink.
            StartCoroutine(close());
        });
    }

    private IEnumerator close()
    {
        yield return new WaitForEndOfFrame();
        this.gameObject.SetActive(false);
    }

    public void StartPopInfoAnimation(GameObject obj)
    {
        stopPopInfoAniamtion();
        popObj = obj;
        popInfoCoroutine = StartCoroutine(popObjInfoAnimation(obj));
    }

    private IEnumerator popObjInfoAnimation(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        var mr = obj.GetComponent<MeshRenderer>();
        Color c = mr.material.GetColor("_Color");
        // The direction flips only at the bounds: at alpha 1 or more it starts falling, at 0 or
        // less it starts rising, and otherwise it keeps the previous direction. A step is
        // 10*deltaTime, about 0.17 at 60 fps, so one sweep takes about six frames.
        if (c.a >= 1)
        {
            isPopAnimationAdd = false;
        }
        else if (c.a <= 0)
        {
            isPopAnimationAdd = true;
        }
        if (isPopAnimationAdd)
        {
            mr.material.SetColor("_Color", new Color(c.r, c.g, c.b, c.a + 10 * Time.deltaTime));
        }
        else
        {
            mr.material.SetColor("_Color", new Color(c.r, c.g, c.b, c.a - 10 * Time.deltaTime));
        }
        // Each step waits for end of frame, so the blink advances once per frame. popInfoCoroutine
        // is updated so that stopping reaches the latest step.
        popInfoCoroutine = StartCoroutine(popObjInfoAnimation(obj));
    }

    public void stopPopInfoAniamtion()
    {
        if (popInfoCoroutine != null)
        {
            StopCoroutine(popInfoCoroutine);
            popInfoCoroutine = null;
        }
        // Puts alpha back to 1 so the object is not left partly transparent, then forgets it.
        if (popObj)
        {
            var popMr = popObj.GetComponent<MeshRenderer>();
            Color popc = popMr.material.GetColor("_Color");
            popMr.material.SetColor("_Color", new Color(popc.r, popc.g, popc.b, 1));
            popObj = null;
        }
    }

    private void OnDisable()
    {
        stopPopInfoAniamtion();
    }

    public void ReLayout()
    {
        StartCoroutine(layout());
    }
    IEnumerator layout()
    {
        // Runs at end of frame, after the frame's other updates, before reading the
        // preferredHeight values.
        yield return new WaitForEndOfFrame();
        var title_d = 0.03748126f * Screen.height;
        var info_d = 0.010494753f * Screen.height;
        if (Title_1.rectTransform.anchoredPosition3D.y != -title_d)
        {
            Title_1.rectTransform.anchoredPosition3D = new Vector3(0, -title_d, 0);
        }
        // Blocks stack downward from the top: a title gap (title_d) comes before each title and an
        // info gap (info_d) before each info text. With title_d 25, info_d 7, title height 30 and
        // info height 100, Info_1 is at -62 and Title_2 at -187.
        float info_1_posy = -(title_d + info_d + Title_1.preferredHeight);
        float title_2_posy = -(title_d * 2 + info_d + Title_1.preferredHeight + Info_1.preferredHeight);
        float info_2_posy = -(2 * title_d + 2 * info_d + Info_1.preferredHeight + Title_1.preferredHeight * 2);
        if (Info_1.rectTransform.anchoredPosition3D.y != info_1_posy)
        {
            Info_1.rectTransform.anchoredPosition3D = new Vector3(0, info_1_posy, 0);
        }
        if (Info_2.rectTransform.anchoredPosition3D.y != info_2_posy)
        {
            Info_2.rectTransform.anchoredPosition3D = new Vector3(0, info_2_posy, 0);
        }
        if (Title_2.rectTransform.anchoredPosition3D.y != title_2_posy)
        {
            Title_2.rectTransform.anchoredPosition3D = new Vector3(0, title_2_posy, 0);
        }
        // InfoPanelRt gets the full content height. The popup itself is clamped between
        // MeridianController.PopMinHeight and PopMaxHeight.
        var totalHeight = 3 * title_d + 2 * info_d + Title_1.preferredHeight * 2 + Info_1.preferredHeight + Info_2.preferredHeight;
        if (InfoPanelRt.rect.height != totalHeight)
        {
            InfoPanelRt.sizeDelta = new Vector2(InfoPanelRt.rect.width, totalHeight);
        }
        var rt = GetComponent<RectTransform>();
        if (totalHeight > MeridianController.PopMaxHeight)
        {
            rt.sizeDelta = new Vector2(rt.rect.width, MeridianController.PopMaxHeight);
        }
        else if (totalHeight < MeridianController.PopMinHeight)
        {
            rt.sizeDelta = new Vector2(rt.rect.width, MeridianController.PopMinHeight);
        }
        else
        {
            rt.sizeDelta = new Vector2(rt.rect.width, totalHeight);
        }
    }
    void Update()
    {

    }
}
