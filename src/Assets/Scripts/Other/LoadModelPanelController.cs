using UnityEngine;
using UnityEngine.UI;

public class LoadModelPanelController : MonoBehaviour
{
    public Image Img;
    public Text Text;

    // Start is called before the first frame update
    void Start()
    {
        // Spinner is a third of 10.64% of the screen height, about 38.3 × 36.2 at 1080 px. The
        // text sits above it.
        float img_h = Screen.height * 0.10644678f / 3;
        float img_w = img_h * 0.943662f;

        Img.rectTransform.sizeDelta = new Vector2(img_w, img_h);
        float img_y = Screen.height * 0.014992503f + img_h / 2;

        Text.rectTransform.anchoredPosition3D = new Vector3(0, img_y);
        Text.fontSize = (int)(Screen.height * 0.023988007f);
    }

    // Update is called once per frame
    void Update()
    {
        // Spins 200° per second regardless of frame rate.
        Img.transform.Rotate(new Vector3(0, 0, -200 * Time.deltaTime));
    }
}
