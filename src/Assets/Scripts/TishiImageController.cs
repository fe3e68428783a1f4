/*
 * Sizes a hint image and its text at Start from Panel's current rect: the image is scaled from the
 * panel, the text gets 0.545 of the image height, raised by a ninth of that, and inset by the same
 * offset on both sides.
 */
using UnityEngine;
using UnityEngine.UI;

public class TishiImageController : MonoBehaviour
{
    public Image TishiImage;
    public Text TishiText;
    public GameObject Panel;

    // Use this for initialization
    void Start()
    {

        // Reads Panel's rect once, so it uses whatever layout Panel has when this Start runs.
        float w = 1.6071428f * Panel.GetComponent<RectTransform>().rect.width;
        float h = 1.137931f * Panel.GetComponent<RectTransform>().rect.height;
        float th = 0.54545456f * h;
        float offset = 0.022222223f * w;

        TishiImage.rectTransform.sizeDelta = new Vector2(w, h);
        TishiText.rectTransform.sizeDelta = new Vector2(TishiText.rectTransform.sizeDelta.x, th);
        TishiText.rectTransform.anchoredPosition3D = new Vector3(TishiText.rectTransform.anchoredPosition3D.x, 0.11111111f * th, 0);
        TishiText.rectTransform.offsetMin = new Vector2(offset, TishiText.rectTransform.offsetMin.y);
        TishiText.rectTransform.offsetMax = new Vector2(-offset, TishiText.rectTransform.offsetMax.y);

    }

    // Update is called once per frame
    void Update()
    {
    }
}
