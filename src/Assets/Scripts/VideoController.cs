/*
 * Drives the video panel. Play sizes the panel to the clip's aspect and starts playback, and the
 * play/pause and close buttons pause or tear it down. The full-screen button switches between a
 * half-screen panel inset 20 units from the left and one fitted to the whole screen. Update chains
 * the special clip into a follow-up clip at its end, fills in the total-duration text once per
 * Play, and redoes the layout on resize. Much of the state it reads and writes, such as the back
 * button, flags and panels, lives on the shared Controller instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;
using System.Runtime.InteropServices;

public class VideoController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public VideoPlayer VideoPlayer;
    public Image TopBgImage;
    public Image BottonBgImage;
    public Image ProgressImage;
    public Image ValueImage;
    public Image CurrentValueImage;
    public Button QuanPingButton;
    public Button CloseButton;
    public Button PlayStopButton;
    public Text CurrentValueText;
    public Text TotalValueText;

    public Sprite[] QuanpingSprites;

    /// <summary>
    /// Set by the video-data button while its list is open; closeClick then leaves the object named
    /// "leftPanel" hidden.
    /// </summary>
    public bool isVideodataClick;

    /// <summary>
    /// Layout mode chosen by the full-screen button; layout reads it, so Play and resizes keep that
    /// mode.
    /// </summary>
    bool isFullScreen;
    /// <summary>
    /// Raised one frame after Play of the special clip and arms Update's switch to the follow-up
    /// clip; while it is set, a later Play resumes rather than rewinding to frame 0.
    /// </summary>
    bool canPlayTaier2;
    /// <summary>
    /// Requests one update of the total-duration text after Play; Update clears it on the first
    /// frame the player reports playing.
    /// </summary>
    bool cantotalTime;

    /// <summary>
    /// Last seen screen size, compared in each Update to detect a resize.
    /// </summary>
    float Width;
    float Height;

    /// <summary>
    /// Native function supplied by the WebGL page; closeClick calls it only on the WebGL player.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void VideoStop();

    void Start () {
        Width = Screen.width;
        Height = Screen.height;
        buttons();
    }

    private void buttons() {
        QuanPingButton.onClick.AddListener(() => {
            Debug.Log("===> 全屏按钮！");
            RectTransform rt = GetComponent<RectTransform>();
            // The current sprite encodes the mode: sprite 0 means windowed, so this branch enters
            // full screen and swaps to sprite 1.
            if (QuanPingButton.image.sprite == QuanpingSprites[0]) {
                isFullScreen = true;
                Controller.Instance.BackButton.gameObject.SetActive(false);
                QuanPingButton.image.sprite = QuanpingSprites[1];
                // Fits the clip to the screen width, or to the height if that is too tall; e.g. a
                // 1920×1080 clip on a 1280×1024 screen gives h=720, which fits, so w=1280.
                float h = VideoPlayer.clip.height / (float)VideoPlayer.clip.width * Screen.width;
                float w = Screen.width;
                if (h > Screen.height) {
                    h = Screen.height;
                    w = VideoPlayer.clip.width / (float)VideoPlayer.clip.height * h;
                }
                rt.sizeDelta = new Vector2(w , h);
                rt.anchoredPosition3D = new Vector3(-w / 2, 0, 0);

                //适配
                float itemh = h / 10;          
                // Bars are a tenth of the video height, buttons half a bar and the play button 1.5
                // times that; e.g. h=720 gives 72-unit bars and 36-unit buttons.
                TopBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);
                BottonBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);

                float containerHeight = itemh / 2;
                Vector2 containerSize = new Vector2(containerHeight, containerHeight);
                CloseButton.GetComponent<RectTransform>().sizeDelta = containerSize;
                PlayStopButton.GetComponent<RectTransform>().sizeDelta = containerSize * 1.5f;
                QuanPingButton.GetComponent<RectTransform>().sizeDelta = containerSize;

                // The x offset is 20/600 of panel width, e.g. 48 for a 1440-wide panel; it reads
                // rt.rect after sizeDelta was set.
                float buttonX = -(20 / 600f) * rt.rect.width;
                CloseButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
                QuanPingButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
            } else {
                isFullScreen = false;
                Controller.Instance.BackButton.gameObject.SetActive(true);
                QuanPingButton.image.sprite = QuanpingSprites[0];
                float space = 20f;
                rt.anchoredPosition3D = new Vector3(space, 0, 0);

                // Half the screen width minus a 20-unit margin on each side, e.g. 960-40=920 on a
                // 1920-wide screen; the height follows the clip aspect.
                float width = Screen.width / 2f - space * 2;
                float height = VideoPlayer.clip.height / (float)VideoPlayer.clip.width * width;
                rt.sizeDelta = new Vector2(width, height);
                rt.anchoredPosition3D = new Vector3(space, 0, 0);

                //适配
                float itemh = height / 10;
                TopBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);
                BottonBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);

                float containerHeight = itemh / 2;
                Vector2 containerSize = new Vector2(containerHeight, containerHeight);
                CloseButton.GetComponent<RectTransform>().sizeDelta = containerSize;
                PlayStopButton.GetComponent<RectTransform>().sizeDelta = containerSize * 1.5f;
                QuanPingButton.GetComponent<RectTransform>().sizeDelta = containerSize;

                float buttonX = -(20 / 600f) * rt.rect.width;
                CloseButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
                QuanPingButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
            }
        });

        CloseButton.onClick.AddListener(closeClick);

        PlayStopButton.onClick.AddListener(() => {
            Debug.Log("===> 播放或停止按钮！");
            // Sprite 0 of the shared play/pause pair means playing, so this click pauses and shows
            // sprite 1.
            if (PlayStopButton.image.sprite == Controller.Instance.BofangZantingSprites[0]) {
                PlayStopButton.image.sprite = Controller.Instance.BofangZantingSprites[1];
                Stop();
            } else {
                Play();
                PlayStopButton.image.sprite = Controller.Instance.BofangZantingSprites[0];
            }
        });
    }

    /// <summary>
    /// Undoes what opening a video hid. It stops playback, hides the video image and shows the back
    /// button again. It re-shows the popup's hidden UI and the objects in bofangHidedObjectList,
    /// then clears that list so the next video starts a fresh one. Also restores the title and
    /// calls the right panel's look-at handler; the root canvas back button calls this as well.
    /// </summary>
    public void closeClick() {
        Debug.Log("===> 关闭按钮！");
        isFullScreen = false;
        Controller.Instance.isVideoPlaying = false;
        if (!Controller.Instance.BackButton.gameObject.activeSelf) {
            Controller.Instance.BackButton.gameObject.SetActive(true);
        }
        VideoPlayer.Stop();
        Controller.Instance.VideoRawImage.gameObject.SetActive(false);
        // Only inactive items are switched on.
        foreach (GameObject g in Controller.Instance.PopupPanel.GetComponent<PopupPanelController>().NeedHideUIs) {
            if (!g.activeSelf) {
                if (!isVideodataClick) {
                    g.SetActive(true);
                } else {
                    if (g.name != "leftPanel") {
                        g.SetActive(true);
                    }
                }
            }
        }
        Controller.Instance.TitleText.text = Controller.Instance.TitleName;
        Controller.Instance.RightPanel.GetComponent<RightPanelControler>().lookAtOnClick();

        foreach (GameObject g in Controller.Instance.PopupPanel.GetComponent<PopupPanelController>().bofangHidedObjectList) {
            g.SetActive(true);
        }
        Controller.Instance.PopupPanel.GetComponent<PopupPanelController>().bofangHidedObjectList.Clear();

        // The search input comes back only if a search was in progress.
        if (Controller.Instance.isSearching) {
            Controller.Instance.InputField.gameObject.SetActive(true);
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer) {
            VideoStop();
        }
    }

    /// <summary>
    /// For the special clip, the first Play rewinds, and the flag is armed a frame later by taire2.
    /// A clip of any other name clears the flag so Update's chaining cannot fire. The layout is
    /// redone for the current clip before playback starts.
    /// </summary>
    public void Play() {
        if (VideoPlayer.clip.name == "胎儿发育_1") {
            if (!canPlayTaier2) {   //暂停后再播时接着播
                VideoPlayer.frame = 0; //第一次从第一帧开始播 后面从第117帧播 调用这个比较费时间 所以要分开写
            }
            StartCoroutine(taire2());
        } else {
            canPlayTaier2 = false;
        }
        cantotalTime = true;
        layout(new Vector2(VideoPlayer.clip.width, VideoPlayer.clip.height));

        VideoPlayer.Play();
    }

    /// <summary>
    /// Formats seconds as HH:MM:SS with zero padding; e.g. 3725 gives h=1 "01:", the remaining 125
    /// gives m=2 "01:02:", and the last 5 gives "01:02:05"; 45 gives "00:00:45". Hours above 99
    /// print in full.
    /// </summary>
    public string getTimeString(int second) {
        string str = string.Empty;

        if (second >= 3600) {
            int h = second / 3600;
            if (h < 10) {
                str = "0" + h + ":";
            } else {
                str = h + ":";
            }
            second -= h * 3600;
        }
        if (str == string.Empty) {
            str = "00:";
        }

        if (second >= 60) {
            int m = second / 60;
            if (m < 10) {
                str = str + "0" + m + ":";
            } else {
                str = str + m + ":";
            }
            second -= m  * 60;
        } else {
            str = str + "00:";
        }
        if (second < 10) {
            str = str + "0" + second;
        } else {
            str += second;
        }
        return str;
    }

    /// <summary>
    /// Arms the end-of-clip check only at the end of the frame in which Play ran.
    /// </summary>
    IEnumerator taire2() {
        yield return new WaitForEndOfFrame();
        canPlayTaier2 = true;
    }

    public void Stop() {
        VideoPlayer.Pause();
    }

    /// <summary>
    /// Creates a render texture of the given pixel size with a 16-bit depth buffer, destroys the
    /// previous target, and points both the player and this RawImage at the new one. The panel
    /// keeps its width and takes the aspect height; if that exceeds the screen, it keeps its height
    /// and narrows instead. Bars, buttons and fonts then follow as in layout.
    /// </summary>
    public void SetSize(Vector2 size) {
        RenderTexture renderTexture = new RenderTexture((int)size.x, (int)size.y, 16);
        Destroy(VideoPlayer.targetTexture);
        VideoPlayer.targetTexture = null;
        VideoPlayer.targetTexture = renderTexture;
        GetComponent<RawImage>().texture = renderTexture;
        RectTransform rt = GetComponent<RectTransform>();
        // E.g. size 1920×1080 on an 800-wide panel gives height 450.
        float height = size.y / size.x * rt.rect.width;
        if (height > Screen.height) {
            rt.sizeDelta = new Vector2(size.x / size.y * rt.rect.height, rt.rect.height);
            height = rt.rect.height;
        } else {
            rt.sizeDelta = new Vector2(rt.rect.width, height);
        }

        //适配
        float itemh = height / 10;                     
        TopBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);
        BottonBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);

        float containerHeight = itemh / 2;
        Vector2 containerSize = new Vector2(containerHeight, containerHeight);
        CloseButton.GetComponent<RectTransform>().sizeDelta = containerSize;
        PlayStopButton.GetComponent<RectTransform>().sizeDelta = containerSize * 1.5f;
        QuanPingButton.GetComponent<RectTransform>().sizeDelta = containerSize;

        float buttonX = -(20 / 600f) * rt.rect.width;
        CloseButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
        QuanPingButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);

        // The progress bar is 8/600 of panel width capped at 4, so any panel 300 or wider gets 4.
        float progressHeight = (8 / 600f) * rt.rect.width;
        if (progressHeight > 4) {
            progressHeight = 4;
        }
        ProgressImage.rectTransform.sizeDelta = new Vector2(0, progressHeight);

        // The knob is 20/600 of width capped at 10 (reached at 300 wide), and 1.5 times as wide as
        // it is high.
        float valueHeight = (20 / 600f) * rt.rect.width;
        if (valueHeight > 10) {
            valueHeight = 10;
        }
        CurrentValueImage.rectTransform.sizeDelta = new Vector2(1.5f * valueHeight, valueHeight);

        // Text is 4% of panel height capped at 12; e.g. height 200 gives 8, and height 450 gives
        // 18, which is capped to 12.
        int fontSize = (int)(0.04 * rt.rect.height);
        if (fontSize > 12) {
            fontSize = 12;
        }
        CurrentValueText.fontSize = fontSize;
        TotalValueText.fontSize = fontSize;
    }

    /// <summary>
    /// Sizes the panel from the clip's pixel size for the current mode, with the same formulas as
    /// the full-screen button, then sizes the bars, buttons, progress bar, knob and fonts.
    /// </summary>
    private void layout(Vector2 size) {
        RectTransform rt = GetComponent<RectTransform>();

        float width = 0;
        float height = 0;
        float space = 20;
        if (isFullScreen) {
            width = Screen.width;
            height = size.y / size.x * width;
            if (height > Screen.height) {
                height = Screen.height;
                width = size.x / size.y * height;
            }
            rt.anchoredPosition3D = new Vector3(-width / 2, 0, 0);
        } else {
            rt.anchoredPosition3D = new Vector3(space, 0, 0);
            width = Screen.width / 2f - space * 2;
            height = size.y / size.x * width;
        }

        rt.sizeDelta = new Vector2(width, height);

        //适配
        float itemh = height / 10;
        TopBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);
        BottonBgImage.rectTransform.sizeDelta = new Vector2(0, itemh);

        float containerHeight = itemh / 2;
        Vector2 containerSize = new Vector2(containerHeight, containerHeight);
        CloseButton.GetComponent<RectTransform>().sizeDelta = containerSize;
        PlayStopButton.GetComponent<RectTransform>().sizeDelta = containerSize * 1.5f;
        QuanPingButton.GetComponent<RectTransform>().sizeDelta = containerSize;

        float buttonX = -(20 / 600f) * rt.rect.width;
        CloseButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);
        QuanPingButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(buttonX, 0, 0);

        float progressHeight = (8 / 600f) * rt.rect.width;
        if (progressHeight > 4) {
            progressHeight = 4;
        }
        ProgressImage.rectTransform.sizeDelta = new Vector2(0, progressHeight);

        float valueHeight = (20 / 600f) * rt.rect.width;
        if (valueHeight > 10) {
            valueHeight = 10;
        }
        CurrentValueImage.rectTransform.sizeDelta = new Vector2(1.5f * valueHeight, valueHeight);

        int fontSize = (int)(0.04 * rt.rect.height);
        if (fontSize > 12) {
            fontSize = 12;
        }
        CurrentValueText.fontSize = fontSize;
        TotalValueText.fontSize = fontSize;
    }


    void Update () {
        // frameCount != 0 keeps this from firing when no count is known, since frame >= 0 would
        // then always hold. canPlayTaier2 limits it to the special clip.
        if (VideoPlayer.frame >= (long)VideoPlayer.frameCount && VideoPlayer.frameCount != 0 && canPlayTaier2) {
            VideoPlayer.Stop();
            // Index 7 of the shared clip list is the follow-up clip, and the title shows its name.
            VideoPlayer.clip = Controller.Instance.VideoClips[7];
            Controller.Instance.TitleText.text = VideoPlayer.clip.name;
            VideoPlayer.frame = 116;            //让胎儿发育的第二帧视频从下表116开始 调用这个比较费时间 所以要分开写
            // Audio track 0 is routed to the player's AudioSource again after the clip change.
            VideoPlayer.SetTargetAudioSource(0, VideoPlayer.GetComponent<AudioSource>());
            Play();
        }
        if (VideoPlayer.isPlaying && cantotalTime) {
            cantotalTime = false;
            // Duration is frames over frame rate; e.g. 3000 frames at 25 fps gives 120 seconds,
            // shown as "00:02:00".
            float time = VideoPlayer.frameCount / VideoPlayer.frameRate;
            TotalValueText.text = getTimeString((int)time);
        }
        // The stored size updates even when paused, so a paused panel keeps its old layout until
        // the next Play, which redoes the layout anyway.
        if (Width != Screen.width || Height != Screen.height) {
            if (VideoPlayer.isPlaying) {
                layout(new Vector2(VideoPlayer.clip.width, VideoPlayer.clip.height));
            }
            Width = Screen.width;
            Height = Screen.height;
        }
    }

    /// <summary>
    /// The control bars show only while the pointer is over the panel.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        TopBgImage.gameObject.SetActive(true);
        BottonBgImage.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        TopBgImage.gameObject.SetActive(false);
        BottonBgImage.gameObject.SetActive(false);
    }
}
