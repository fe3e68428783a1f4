/*
 * Lets the user scrub a video by pressing and dragging on the progress bar, and otherwise keeps
 * the bar and time label in step with playback. OnPointerDown records the press and the starting
 * x. While the press is held, Update maps the pointer x onto a frame and pauses playback once the
 * pointer has moved more than 2 px. OnPointerUp or OnDisable clears the press and resumes playback
 * only if the drag paused it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProgressImageController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Holds the pointer x at the press, which Update compares against for the 2 px drag threshold.
    /// </summary>
    private float preX;
    private float t = 0f;
    private bool canP = false;
    /// <summary>
    /// Records that the pause came from dragging, so a release resumes playback only in that case.
    /// </summary>
    private bool isDragPaused = false;
    public bool isDown = false;
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        if (isDown)
        {
            if (Mathf.Abs(Input.mousePosition.x - preX) > 2 && !isDragPaused)
            {
                isDragPaused = true;
                Controller.Instance.VideoRawImage.GetComponent<VideoController>().VideoPlayer.Pause();
            }
            // The pointer is measured from the video image's position and taken as a fraction of
            // its width. With the image at x=100, width 800 and the pointer at 500, sizeX is 400,
            // so frame 1500 of 3000.
            float sizeX = Input.mousePosition.x - Controller.Instance.VideoRawImage.transform.position.x;
            Controller.Instance.VideoRawImage.GetComponent<VideoController>().ValueImage.rectTransform.sizeDelta = new Vector2(sizeX, 0);
            VideoController controller = Controller.Instance.VideoRawImage.GetComponent<VideoController>();

            controller.VideoPlayer.frame = (long)((sizeX / Controller.Instance.VideoRawImage.rectTransform.rect.width) * controller.VideoPlayer.frameCount);
            // The bar is then redrawn from the frame actually set, scaled to the progress image's
            // width.
            controller.ValueImage.rectTransform.sizeDelta = new Vector2((controller.VideoPlayer.frame / (float)controller.VideoPlayer.frameCount) * controller.ProgressImage.rectTransform.rect.width, 0);
            // At frame 1500 and 30 fps this is 50 seconds, which is passed to getTimeString.
            float seconds = controller.VideoPlayer.frame / controller.VideoPlayer.frameRate;
            controller.CurrentValueText.text = controller.getTimeString((int)seconds);

        }
        else if (!isDown)
        {
            VideoController controller = Controller.Instance.VideoRawImage.GetComponent<VideoController>();
            controller.ValueImage.rectTransform.sizeDelta = new Vector2((controller.VideoPlayer.frame / (float)controller.VideoPlayer.frameCount) * controller.ProgressImage.rectTransform.rect.width, 0);
            float seconds = controller.VideoPlayer.frame / controller.VideoPlayer.frameRate;
            controller.CurrentValueText.text = controller.getTimeString((int)seconds);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Only a left-button press in this frame starts scrubbing.
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("===> 按下");
            if (!isDown)
            {
                isDown = true;
                preX = Input.mousePosition.x;
            }
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isDown)
        {
            isDown = false;
        }
        if (isDragPaused)
        {
            isDragPaused = false;
            Controller.Instance.VideoRawImage.GetComponent<VideoController>().VideoPlayer.Play();
        }
    }

    /// <summary>
    /// If the object is disabled mid-drag, no pointer-up arrives, so the press is cleared here and
    /// playback is resumed if the drag had paused it.
    /// </summary>
    private void OnDisable()
    {
        if (isDown)
        {
            isDown = false;
            if (isDragPaused)
            {
                isDragPaused = false;
                Controller.Instance.VideoRawImage.GetComponent<VideoController>().VideoPlayer.Play();
            }
        }
    }
}
