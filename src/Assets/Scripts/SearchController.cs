/*
 * Sizes a search InputField and its result list from the screen size, searches the current model's
 * point objects by name prefix, and fills a scrolling list of result buttons whose clicks come
 * back to SearchItemClick. The onValueChanged and onEndEdit events both feed one debounced
 * coroutine, and each new value stops the pending one, so only the last value held for 0.7 s is
 * searched. The first child of ContentPanel is the template: it is cloned or trimmed to match the
 * result count, and the list is filled a frame later. canHandelSearchValue is cleared when a
 * result is picked, so writing the picked name into the field starts no new search, and Update
 * sets it again once the field has focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//搜索框控制脚本
public class SearchController : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has woken; if several exist, the
    /// last to wake wins.
    /// </summary>
    private static SearchController instance; //本脚本单例访问变量
    /// <summary>
    /// Set in Start; OnEnable checks it for null because on first activation OnEnable runs before
    /// Start.
    /// </summary>
    private InputField inputField; //输入框

    //界面控制相关的外部变量
    public GameObject ScrollPanel;
    public GameObject ContentPanel;

    //搜索结果项界面控制相关的内部变量
    private float scorllMaxHeight = 90f;//滚动ScrollView界面时最大高度
    /// <summary>
    /// Cleared by SearchItemClick and set again by Update when the field is focused; while false,
    /// both text events are ignored.
    /// </summary>
    private bool canHandelSearchValue = true;

    /// <summary>
    /// The pending handleValue coroutine, kept so a newer value can stop it before it runs.
    /// </summary>
    private Coroutine handle;
    /// <summary>
    /// The value last scheduled; an equal value from either event is skipped, so typing then ending
    /// the edit on the same text searches once.
    /// </summary>
    private string lastHandleSearchValue;

    public GameObject Target;//搜索问题的穴位

    //本脚本单例访问属性
    public static SearchController Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        inputField = GetComponent<InputField>();

        // Gives the field keyboard focus, which in turn lets Update re-enable searching.
        inputField.ActivateInputField();
        // TextColor is static and may already have been changed by SettingBgColor before this
        // object started.
        transform.Find("Text").GetComponent<Text>().color = TextColor;
        transform.Find("Placeholder").GetComponent<Text>().color = TextColor;

        // layout also registers the text listeners, and it runs only from Start, so they are added
        // once.
        layout();
    }

    void OnEnable()
    {
        if (inputField)
        {
            // Clears the text each time the panel is shown; if this raises onValueChanged, the
            // empty value hides the result list after the delay.
            inputField.text = string.Empty;
        }
    }

    //按照手机界面调整搜索输入框界面布局
    void layout()
    {

        // Desktop sizing from screen height; for a 1334-pixel-high screen h is about 75.4, w about
        // 872 and px about -54.5.
        float h = 0.056537103f * Screen.height;
        float w = 11.5625f * h;
        float px = -0.0625f * w;
        float py = -0.089955024f * Screen.height;

        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(w, h);
        rect.anchoredPosition3D = new Vector3(px, py, 0);

        // On phones the width comes from screen width and overrides the values above; for a
        // 750-pixel-wide screen w is 480 and h 41.25. These w and h also set the result cell size
        // below.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            w = 0.64f * Screen.width;
            h = 0.0859375f * w;
            px = -(0.042666666f * Screen.width);
            py = -0.112443775f * Screen.height;
            rect.sizeDelta = new Vector2(w, h);
            rect.anchoredPosition3D = new Vector3(px, py, 0);
        }

        //按照手机界面调节搜索结果界面的布局
        inputField.onEndEdit.AddListener(endEdit);
        inputField.onValueChanged.AddListener(valueChanged);

        // Initial scroll height only; Update resizes ScrollPanel whenever the content height
        // changes.
        scorllMaxHeight = 0.13493253f * Screen.height;
        ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, scorllMaxHeight);
        // Result cells use the field's own size so each item lines up under the input.
        ContentPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(w, h);

        // Text and placeholder are inset from the field; both insets scale with screen height, the
        // width one included.
        float textH = h - 0.022488756f * Screen.height;
        float textW = w - 0.03748126f * Screen.height;
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            textH = h - 0.0074962517f * Screen.height;
            textW = w - 0.026666667f * Screen.height;
        }

        rect = transform.Find("Text").GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(textW, textH);

        rect = transform.Find("Placeholder").GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(textW, textH);
    }

    //当编辑结束时根据情况展示或隐藏搜素结果界面
    void endEdit(string value)
    {
        if (!canHandelSearchValue || lastHandleSearchValue == value)
        {
            return;
        }
        Debug.Log("===> 编辑结束" + value);

        // Recorded before the coroutine starts so a repeat event with the same text is dropped by
        // the guard above.
        lastHandleSearchValue = value;

        if (handle != null)
        {
            StopCoroutine(handle);
        }
        handle = StartCoroutine(handleValue(value));

    }

    //当搜素框文本变化时开始处理逻辑
    void valueChanged(string value)
    {
        if (!canHandelSearchValue || lastHandleSearchValue == value)
        {
            return;
        }
        Debug.Log("===> 文本变化为" + value);

        lastHandleSearchValue = value;

        if (handle != null)
        {
            StopCoroutine(handle);
        }
        handle = StartCoroutine(handleValue(value));
    }

    //搜索框文本处理:1.查找文本含有搜索框文本的项 2. 展示搜索结果item
    IEnumerator handleValue(string value)
    {
        // Debounce delay; because any earlier coroutine was stopped, only the most recent value
        // reaches the search.
        yield return new WaitForSeconds(0.7f);

        Debug.Log("===> 处理“" + value + "”中");

        if (value == string.Empty)
        {
            ScrollPanel.SetActive(false);
            Debug.Log("===> 处理结果：隐藏界面");
            yield break;
        }

        List<GameObject> list = new List<GameObject>();
        // Searches whatever model MeridianController currently holds.
        GameObject model = MeridianController.Instance.modelObject;
        //查找搜索项
        Transform tran = model.transform.Find("经络");
        for (int i = 0; tran && i < tran.childCount; i++)
        {
            Transform parent = model.transform.Find(tran.GetChild(i).name);
            for (int j = 0; parent && j < parent.childCount; j++)
            {
                Transform point = parent.GetChild(j);
                // A point matches when its name starts with the typed text; the empty case never
                // gets here because it returned above.
                if (point.name == value || point.name.StartsWith(value))
                {
                    addSearchItem(list, point.gameObject);
                }
            }
        }

        tran = model.transform.Find("奇穴");
        for (int i = 0; tran && i < tran.childCount; i++)
        {
            Transform point = tran.GetChild(i);
            if (point.name == value || point.name.StartsWith(value))
            {
                addSearchItem(list, point.gameObject);
            }
        }


        //处理搜索项，搜索项包括文本和点击事件
        GameObject item = ContentPanel.transform.GetChild(0).gameObject;
        ScrollPanel.SetActive(true);

        if (list.Count == 0)
        {
            item.SetActive(true);
            item.GetComponentInChildren<Text>().text = "无此穴位";
            // A null target makes the item's click handler return without doing anything.
            item.GetComponent<SearchItemController>().TargetObject = null;

            for (int i = 1; i < ContentPanel.transform.childCount; i++)
            {
                Destroy(ContentPanel.transform.GetChild(i).gameObject);
            }
            Debug.Log("===> 处理结果：无此穴位");
        }
        else
        {
            // Example: 5 results and 2 children clone 3 items; 1 result and 4 children destroy
            // children 1 to 3.
            int dif = list.Count - ContentPanel.transform.childCount;
            if (dif > 0)//克隆多个搜索结果项
            {
                for (int i = 0; i < dif; i++)
                {
                    Instantiate(item, ContentPanel.transform);
                }
            }
            else if (dif < 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs; that is why handSearchItem waits a frame.
                for (int i = list.Count; i < ContentPanel.transform.childCount; i++)
                {
                    Destroy(ContentPanel.transform.GetChild(i).gameObject);
                }
            }

            Debug.Log("===> 处理搜索结果项...");
            StartCoroutine(handSearchItem(list));
        }
    }

    //增加搜索到的穴位
    void addSearchItem(List<GameObject> list, GameObject point)
    {
        // Keeps the list free of names that prefix one another, preferring the shorter: with "AB"
        // present, adding "A" replaces it, while adding "AB" or "ABC" is dropped.
        bool add = true;
        GameObject handledObject = null;
        // Incremented before each test, so after a break it is the index of the item that matched.
        int handledIndex = -1;
        foreach (GameObject item in list)
        {
            handledIndex++;
            if (item.name == point.name)
            {
                add = false;
                break;
            }
            else if (item.name.StartsWith(point.name))
            {
                handledObject = point;
                add = false;
                break;
            }
            else if (point.name.StartsWith(item.name))
            {
                add = false;
                break;
            }
        }

        if (add)
        {
            list.Add(point);
        }
        else if (handledObject)
        {
            list[handledIndex] = handledObject;
        }
    }

    IEnumerator handSearchItem(List<GameObject> list)
    {
        // Waits for this frame's clones and deletions to apply; if the counts still differ, the
        // list is left as it is.
        yield return new WaitForEndOfFrame();

        if (list.Count != ContentPanel.transform.childCount)
        {
            Debug.Log("===> 处理结果：搜索项数量与结果数目不同");
        }
        else
        {

            for (int i = 0; i < ContentPanel.transform.childCount; i++)
            {
                Transform tran = ContentPanel.transform.GetChild(i);
                tran.gameObject.SetActive(true);
                tran.GetComponent<SearchItemController>().TargetObject = list[i];
                tran.GetComponentInChildren<Text>().text = list[i].name;
            }

            // Vertical 1 scrolls the list back to its top for the new results.
            ScrollPanel.GetComponent<ScrollRect>().normalizedPosition = Vector2.one;
            Debug.Log("===> 处理结果：" + list.Count + "个结果项");
        }
    }

    //外部调用处理当内部搜索框文本改变时穴位模型的显示状态
    public void SearchItemClick(GameObject target)
    {
        MeridianController.Instance.SearchButton.GetComponent<SearchButtonController>().isTransparent = true;
        // Stops the text assignment below from starting a search, and clears the last value so the
        // next typed text is not taken as a repeat.
        canHandelSearchValue = false;
        lastHandleSearchValue = string.Empty;
        inputField.text = target.name;
        ScrollPanel.SetActive(false);

        //启用新选定的目标
        if (Target)
        {
            if (MeridianController.Instance.startSelected != null)
            {
                MeridianController.Instance.StopCoroutine(MeridianController.Instance.startSelected);
            }

            MeshRenderer mh = Target.GetComponent<MeshRenderer>();
            if (mh)
            {
                foreach (Material m in mh.materials)
                {
                    Color selecteColor = m.GetColor("_Color");
                    if (selecteColor.r < 0.8f)
                        m.SetColor("_Color", new Color(1, 0, 0, selecteColor.a));
                }
            }

            if (MeridianController.Instance.ps)
            {
                Destroy(MeridianController.Instance.ps);
                MeridianController.Instance.ps = null;
            }
        }
        Target = target;

        MeridianController.Instance.SearchItemClick(target);
    }

    /// <summary>
    /// Projects the bounds' top-left and bottom-right corners at the centre depth and flips y,
    /// giving a rect with a top-left screen origin.
    /// </summary>
    Rect boundsToScreenRect(Bounds bounds)
    {
        Vector3 p1 = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, bounds.center.z));
        Vector3 p2 = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, bounds.center.z));
        return new Rect(p1.x, Screen.height - p1.y, p2.x - p1.x, p1.y - p2.y);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Shared by all instances and changed by SettingBgColor even when no instance exists yet;
    /// Start applies it.
    /// </summary>
    private static Color TextColor = new Color(1, 1, 1);

    // Update is called once per frame
    void Update()
    {

        // The list shows at most three rows and scrolls beyond that; on a 1334-pixel-high screen
        // itemHeight is about 60, so 5 children give a 300 content height in a 180 viewport.
        float itemHeight = 0.044977512f * Screen.height;

        float scrollHeight = 0;
        if (ContentPanel.transform.childCount > 3)// 最多三个搜素项
        {
            scrollHeight = 3 * itemHeight;
        }
        else
        {
            scrollHeight = ContentPanel.transform.childCount * itemHeight;
        }

        float contentHeight = ContentPanel.transform.childCount * itemHeight;
        RectTransform contentRect = ContentPanel.GetComponent<RectTransform>();
        // Sizes are written only when the content height differs, not every frame; the count
        // includes the template child.
        if (contentRect.rect.height != contentHeight)
        {
            ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, scrollHeight);
            contentRect.sizeDelta = new Vector2(0, contentHeight);
        }

        Text placeholder = transform.Find("Placeholder").GetComponent<Text>();
        // Focus turns searching back on and clears the placeholder; losing focus puts the prompt
        // text back.
        if (inputField.isFocused)
        {
            if (!canHandelSearchValue)
            {
                canHandelSearchValue = true;
            }

            if (placeholder.text != string.Empty)
            {
                placeholder.text = string.Empty;
            }
        }
        else
        {
            if (placeholder.text == string.Empty)
            {
                placeholder.text = "请输入穴位名称...";
            }
        }
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Only exact white gives black text; any other colour gives white. An existing instance is
    /// recoloured at once, otherwise Start applies TextColor.
    /// </summary>
    public static void SettingBgColor(Color color)
    {
        Color white = new Color(1, 1, 1);
        if(color == white)
        {
            TextColor = new Color(0, 0, 0);
            if(Instance)
            {
                Instance.transform.Find("Text").GetComponent<Text>().color = TextColor;
                Instance.transform.Find("Placeholder").GetComponent<Text>().color = TextColor;
            }
        }
        else
        {
            TextColor = white;
            if(Instance)
            {
                Instance.transform.Find("Text").GetComponent<Text>().color = TextColor;
                Instance.transform.Find("Placeholder").GetComponent<Text>().color = TextColor;
            }
        }
    }
}
