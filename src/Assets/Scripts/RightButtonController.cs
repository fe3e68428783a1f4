using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//由于Button本身没有长按事件和长按松开事件，这里只能自己实现

public class RightButtonController : MonoBehaviour,IPointerUpHandler, IPointerDownHandler
{
    private Color white = new Color(1, 1, 1);
    /// <summary>
    /// The 0–255 components are divided by 255, e.g. 239/255 ≈ 0.937, 167/255 ≈ 0.655, 65/255 ≈
    /// 0.255.
    /// </summary>
    private Color yellow = new Color(239f / 255, 167f / 255, 65f / 255);
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
   
    }

    //按下色值改变 标志
    //合适的时机 自动取消效果就行了
    public void OnPointerDown(PointerEventData eventData) {
        // Only the first Text among the children changes colour. It is yellow while pressed and
        // white again on release.
        GetComponentInChildren<Text>().color = yellow;
    }

    public void OnPointerUp(PointerEventData eventData) {
        GetComponentInChildren<Text>().color = white;
    }
}
