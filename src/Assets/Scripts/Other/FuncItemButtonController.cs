/*
 * Each frame, swaps this item's Image between two sprites based on the colour of its child Text.
 * Sprite 0 is used while the text RGB matches MeridianController's normal text colour, and sprite
 * 1 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class FuncItemButtonController : MonoBehaviour
{
    public Sprite[] ButtonSprites;
    public float StdIcoWidth;// 标准的宽度
    public float StdIcoHeight;// 标准高度
 
    public Image Img;

    void Start()
    {
       
    }

    void Update()
    {
        if (Img)
        {
            var txt = GetComponentInChildren<Text>();
            var c = txt.color;
            var normalColor = MeridianController.Instance.TextNormalColor;

            // Only RGB is compared, so dimming the text alpha to 0.4 does not change the sprite.
            if (c.r == normalColor.r && c.g == normalColor.g && c.b == normalColor.b)
            {
                if (Img.sprite == ButtonSprites[1])
                {
                    Img.sprite = ButtonSprites[0];
                }
            }
            else
            {
                if (Img.sprite == ButtonSprites[0])
                {
                    Img.sprite = ButtonSprites[1];
                }
            }
        }

    }
}
