/*
 * Shows a short exit message that sizes itself to its first child's Text, parks just below its
 * anchor, then slides upward and hides itself after TotalTime seconds. Update keeps adjusting
 * width, height and position until all three match the computed values, and only then starts the
 * slide. OnDisable clears that state, so the next activation runs the whole sequence again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 退出时提示面板
/// </summary>
public class ExitPromptPanelController : MonoBehaviour
{
    private Text Text;
    public float TotalTime = 1f; //播放时间
    private float t;
    private bool canAnimation;
    // Use this for initialization
    void Start()
    {
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -Screen.height);
        Text = transform.GetChild(0).GetComponent<Text>();//寻找子对象GameObject的指定属性组件
        float size = Screen.height * (14.0f / 667.0f);
        Text.fontSize = (int)size;
        canAnimation = false;
    }

    // Update is called once per frame
    void Update()
    {
        // On a 667-pixel-high screen the padding is 16 units per axis. Outside Android and iPhone
        // the width gets five more paddings (80 units), and it is capped at the screen width.
        float deltaY = Screen.height * (8.0f / 667.0f) * 2;
        float deltaX = Screen.height * (8.0f / 667.0f) * 2;
        RectTransform rect = GetComponent<RectTransform>();
        float width = deltaX + Text.preferredWidth;
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            width += 5 * deltaX;
        }
        if (width > Screen.width)
        {
            width = Screen.width;
        }
        float height = deltaY + Text.preferredHeight;
        float y = -height;
        if (rect.rect.width != width)
        {
            rect.sizeDelta = new Vector2(width, rect.rect.height);
        }

        if (rect.rect.height != height)
        {
            rect.sizeDelta = new Vector2(rect.rect.width, height);
        }
        // The park position is set only before the slide starts; otherwise it would pull the panel
        // back every frame.
        if (rect.anchoredPosition3D.y != y && !canAnimation)
        {
            rect.anchoredPosition3D = new Vector3(0, y);
        }

        if (rect.rect.width == width && rect.rect.height == height && rect.anchoredPosition3D.y == y && !canAnimation)
        {
            canAnimation = true;
        }
        if (canAnimation)
        {
            float ty = Screen.height * (80.0f / 667.0f);
            // A Lerp factor of 10 × deltaTime covers a fixed share of the remaining distance each
            // frame, about a sixth at 60 fps, so the slide eases out toward ty.
            rect.anchoredPosition3D = Vector3.Lerp(rect.anchoredPosition3D, new Vector3(0, ty), 10 * Time.deltaTime);
            // t counts seconds of sliding, and the object deactivates once t reaches TotalTime,
            // wherever the slide has got to.
            if (t < TotalTime)
            {
                t += Time.deltaTime;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        canAnimation = false;
        t = 0f;
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -GetComponent<RectTransform>().rect.height);
    }
}
