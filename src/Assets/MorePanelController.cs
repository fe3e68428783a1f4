/*
 * Runs a full-screen panel that slides in from the right edge when it is enabled, and slides back
 * out when its close button is pressed before deactivating itself. Start sizes the text and parks
 * the panel one screen width to the right. Update keeps the panel screen-sized and eases it toward
 * x=0, or toward x=Screen.width once the close flag is set. OnDisable resets the position and the
 * flag, so the next activation slides in again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MorePanelController : MonoBehaviour
{
    /// <summary>
    /// Set by the close button. It switches Update from the slide-in branch to the slide-out branch
    /// until OnDisable clears it.
    /// </summary>
    bool close = false;
    private void Start()
    {
        var fontSize = (int)(0.022488756f * Screen.height);
        transform.Find("Text").GetComponent<Text>().fontSize = fontSize;

        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Screen.width, 0, 0);

        var btn = transform.Find("closeButton").GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            this.close = true;
        });
    }

    private void Update()
    {
        var rt = GetComponent<RectTransform>();
        if (rt.rect.width != Screen.width || rt.rect.height != Screen.height)
        {
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        var closeRt = transform.Find("closeButton").GetComponent<RectTransform>();
        var size = 0.047976013f * Screen.height * 0.7f;
        if (closeRt.rect.height != size)
        {
            closeRt.sizeDelta = new Vector2(size, size);
        }

        // Lerp with a factor of 10*deltaTime closes a share of the remaining gap each frame, so x
        // never lands exactly on 0 by itself; the 0.1 snap ends the approach. At 60 fps the factor
        // is about 0.167, so x goes from 375 to about 312 in one frame.
        if (rt.anchoredPosition3D.x != 0 && !close)
        {
            rt.anchoredPosition3D = Vector3.Lerp(rt.anchoredPosition3D, new Vector3(0, 0, 0), 10 * Time.deltaTime);
            if (rt.anchoredPosition3D.x < 0.1f)
            {
                rt.anchoredPosition3D = new Vector3(0, 0, 0);
            }
        }
        if (close)
        {
            if (rt.anchoredPosition3D.x != Screen.width)
            {
                rt.anchoredPosition3D = Vector3.Lerp(rt.anchoredPosition3D, new Vector3(Screen.width, 0, 0), 10 * Time.deltaTime);
                if (rt.anchoredPosition3D.x > Screen.width - 0.1f)
                {
                    rt.anchoredPosition3D = new Vector3(Screen.width, 0, 0);
                    // Deactivating triggers OnDisable, which moves the panel back off-screen and
                    // clears close.
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
    private void OnDisable()
    {
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Screen.width, 0, 0);
        close = false;
    }
}
