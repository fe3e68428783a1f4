/*
 * Sizes and places a setting toggle from screen height and, each frame, swaps its sprite to show
 * isSelected, also showing or hiding its first child as a background.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetiingItemButtonController : MonoBehaviour
{
    public bool isSelected;

    /// <summary>
    /// Must hold at least two sprites, and a third when the button has a child.
    /// </summary>
    public Sprite[] Sprites;//================1_否 1_是 1_是背景

    Button bt;

    // Use this for initialization
    void Start()
    {
        bt = GetComponent<Button>();

        float h = 0.056971513f * Screen.height;
        float w = 1.0526316f * h;
        float py = 0.11694153f * Screen.height;

        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(w, h);
        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, -py, 0);

    }

    // Update is called once per frame
    void Update()
    {
        if (isSelected)
        {
            // The sprite is swapped only on a change of state, detected by comparing the current
            // sprite; a sprite that matches neither entry is left alone.
            if (bt.image.sprite == Sprites[0])
            {
                bt.image.sprite = Sprites[1];
                if (transform.childCount != 0)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(0).GetComponent<Image>().sprite = Sprites[2];
                }
            }
        }
        else
        {
            if (bt.image.sprite == Sprites[1])
            {
                bt.image.sprite = Sprites[0];
                if (transform.childCount != 0)
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
