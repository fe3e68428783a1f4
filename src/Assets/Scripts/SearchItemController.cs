/*
 * Button for one search result: it sets its font size from screen height and, when clicked with a
 * target, sends that target to SearchController and hides the first two children of the model's
 * "body" for the "头颈" and "全身" models.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SearchItemController : MonoBehaviour
{
    public GameObject TargetObject;

    Button button;
    Text text;

    // Use this for initialization
    void Start()
    {

        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();


        // About 26 px on a 1334-pixel-high screen; the cast drops the fraction.
        int fsize = (int)(0.019490255f * Screen.height);

        text.fontSize = fsize;
        button.onClick.AddListener(() =>
        {
            // The no-result item has no target, so clicking it does nothing.
            if (!TargetObject)
            {
                return;
            }
            Debug.Log("===> 点击了搜索项按钮 " + text.text + " " + TargetObject.name);
            SearchController.Instance.SearchItemClick(TargetObject);
            if (MeridianController.Instance.modelObject.name == "头颈" || MeridianController.Instance.modelObject.name == "全身")
            {
                MeridianController.Instance.modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(false);
                MeridianController.Instance.modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(false);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
