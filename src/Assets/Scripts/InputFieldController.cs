/*
 * Runs a search box for scene objects and video clips by name. When editing ends, a restartable
 * coroutine waits 0.3 seconds and then matches the text against allSearchItemsLsit. It fills
 * ContentPanel with one row per hit, reusing, instantiating or destroying child rows as needed,
 * then sizes ResultPanel and shows it. ShowResultObject runs a separate per-frame loop that moves
 * and scales Controller.Instance.body until the chosen object's screen rectangle is centred and
 * near minSize, or until about one second has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using almevel;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class InputFieldController : MonoBehaviour {
    private InputField InputField;
    public Text TitleText;
    public GameObject ResultPanel;
    public GameObject ContentPanel;
    public GameObject ResultItem;
    /// <summary>
    /// Candidates for the search; an item with type 0 is matched by obj.name, any other type by
    /// VideoClip.name.
    /// </summary>
    public List<searchItem> allSearchItemsLsit;
    public class searchItem
    {
        public int type;
        public GameObject obj;
		public UnityEngine.Video.VideoClip VideoClip;
    }
    public class searchResult
    {
        /// <summary>
        /// Sums of every match position and every match length in the item's name, filled in by
        /// handleValue.
        /// </summary>
        public float index;
        public float lenght;
        public int type;
        public GameObject obj;
		public UnityEngine.Video.VideoClip VideoClip;
    }
    /// <summary>
    /// Last text handed to handleSearch; a repeat of the same text starts no new search.
    /// </summary>
    public string prevalue;
    Coroutine handleValueCoroutine;
    float focusTime;
    /// <summary>
    /// maxHeight and screenHeight are reference pixel sizes; each size is scaled by Screen.height /
    /// screenHeight, so 480 and 672 give 960 when Screen.height is 1344.
    /// </summary>
    float maxHeight = 480;
    float screenHeight = 672;
	float speed = 3;
	/// <summary>
	/// Target on-screen size for the focused object; the focus loop treats 10 pixels either side as
	/// close enough.
	/// </summary>
	Vector2 minSize = new Vector2(200, 200);
	
    // Use this for initialization
    void Start () {
        if (allSearchItemsLsit == null)
        {
            allSearchItemsLsit = new List<searchItem>();
        }
        ResultPanel.SetActive(false);
        // InputField must be fetched before the listener is attached to it.
        InputField = GetComponent<InputField>();
        InputField.onEndEdit.AddListener(inputFieldEndEdit);
        layout();
    }

    public void layout()
    {
        RectTransform rt = GetComponent<RectTransform>();
        // Height follows screen height and width follows height, so at Screen.height 1000 the
        // field is about 47.3 by 551.3.
        float h = 0.047331084f * Screen.height;
        float w = 11.64668158f * h;
        // Places the field below the controller's title and local texts, using their preferred
        // heights and anchored y positions.
        float y = -(Controller.Instance.TitleText.preferredHeight + Controller.Instance.LocalText.preferredHeight) + Controller.Instance.TitleText.rectTransform.anchoredPosition3D.y + Controller.Instance.LocalText.rectTransform.anchoredPosition3D.y * 2;
        rt.anchoredPosition3D = new Vector3(0, y, 0);
        rt.sizeDelta = new Vector2(w, h);

        float left, top, bottom;
        top = 0.011824325f * Screen.height;
        bottom = 0.010135135f * Screen.height;
        left = 0.016891891f * Screen.height;

        // Text and Placeholder get the same insets so typed text lines up with the hint.
        RectTransform childRT = transform.Find("Text").GetComponent<RectTransform>();
        childRT.offsetMin = new Vector2(left, bottom);
        childRT.offsetMax = new Vector2(-left, -top);

        childRT = transform.Find("Placeholder").GetComponent<RectTransform>();
        childRT.offsetMin = new Vector2(left, bottom);
        childRT.offsetMax = new Vector2(-left, -top);
    }

    void inputFieldEndEdit(string value)
    {
        Debug.Log("===> 编辑完成：" + value);
        // Clearing prevalue makes every end-edit start a fresh search, even for unchanged text.
        prevalue = null;
        handleSearch(value);
    }

    void inputFieldValueChanged(string value)
    {
        Debug.Log("===> 编辑内容已经改变：" + value);
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
        }
    }

    void handleSearch(string value)
    {
        if(value!= prevalue)
        {
            prevalue = value;
            // 如果字符串内容不同，根据情况，判断是清空搜索过程，还是重新搜索
            if (handleValueCoroutine != null)
            {
                // Only the latest search may finish, so a pending one is cancelled before its
                // delay ends.
                StopCoroutine(handleValueCoroutine);//如果字符串有变化了，说明还在编辑中，则删除当前工作的协程。
            }
            ResultPanel.SetActive(false);
            handleValueCoroutine = StartCoroutine(handleValue(value));
        }
    }

    IEnumerator handleValue(string value)
    {
        // This delay is where a restart in handleSearch can cancel the search.
        yield return (new WaitForSeconds(0.3f));// 进入协程开始，等待0.3秒。

        Debug.Log("===> " + value);//打印需要处理的字符串内容
        //开始在列表中搜索
        List<searchResult> resultList = new List<searchResult>();
        if (value == string.Empty)
        {
            ResultItem.transform.GetChild(0).GetComponent<Text>().text = "   " + "输入为空！";
            ResultItem.GetComponent<ResultItemController>().searchResult = null;
            //重置列表
            if(ContentPanel.transform.childCount >1)
            {
                // Destroy takes effect after the frame, so childCount and the indexes stay fixed
                // while the loop runs; child 0 is kept.
                for(int i = 1;  i < ContentPanel.transform.childCount; i++)
                {
                    Destroy(ContentPanel.transform.GetChild(i).gameObject);
                }
            }
        }
        else
        {
            // Regex.Escape leaves ] and - unescaped, and both are special inside a character
            // class, so they are escaped here.
            string escaped = Regex.Escape(value).Replace("]", "\\]").Replace("-", "\\-");
            // A character class, not a phrase: any run of the input's characters matches. For
            // input "ab", the name "cab" matches once at index 1 with length 2.
            Regex regex = new Regex("[" + escaped + "]+");//创建正则表达式
            foreach (searchItem item in allSearchItemsLsit)
            {
                bool isMatch = (item.type == 0 ? regex.IsMatch(item.obj.name) : regex.IsMatch(item.VideoClip.name));//通过正则表达式匹配字符串
                if (isMatch)
                {
                    searchResult sr = new searchResult();
                    sr.type = item.type;
                    if (sr.type == 0)
                    {
                        sr.obj = item.obj;
                    }
                    else
                    {
                        sr.VideoClip = item.VideoClip;
                    }
                    resultList.Add(sr);
                    for (Match m = (item.type == 0? regex.Match(item.obj.name): regex.Match(item.VideoClip.name)); m.Success; m = m.NextMatch())
                    {
                        sr.index += m.Index;
                        sr.lenght += m.Length;
                    }

                }
            }
            if (resultList.Count == 0)
            {
                ResultItem.transform.GetChild(0).GetComponent<Text>().text = "   " + "无结果!";
                ResultItem.GetComponent<ResultItemController>().searchResult = null;
            }
            else
            {
                // With 2 existing rows and 5 results, rows 0 and 1 are rewritten and 3 rows are
                // instantiated from ResultItem.
                if(resultList.Count>= ContentPanel.transform.childCount)
                {
                    //对已有的物体重新赋值
                    for(int i = 0;i<ContentPanel.transform.childCount;i++)
                    {
                        ContentPanel.transform.GetChild(i).GetComponent<ResultItemController>().searchResult = resultList[i];
                        ContentPanel.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "   "+(resultList[i].type == 0 ? resultList[i].obj.name : resultList[i].VideoClip.name);
                    }
                    //添加新的物体
                    int addindex = ContentPanel.transform.childCount;
                    for (int i = addindex; i < resultList.Count; i++)
                    {
                        GameObject obj = GameObject.Instantiate(ResultItem, ContentPanel.transform);
                        obj.GetComponentInChildren<Text>().text = "   " + (resultList[i].type==0? resultList[i].obj.name: resultList[i].VideoClip.name);
                        obj.GetComponent<ResultItemController>().searchResult = resultList[i];
                    }
                }
                else
                {
                    //对已有的物体重新赋值
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        ContentPanel.transform.GetChild(i).GetComponent<ResultItemController>().searchResult = resultList[i];
                        ContentPanel.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "   " + (resultList[i].type == 0 ? resultList[i].obj.name : resultList[i].VideoClip.name);
                    }
                    //删除多余的物体
                    int childCount = ContentPanel.transform.childCount;
                    int listCount = resultList.Count;
                    // With 5 rows and 2 results, rows 0 and 1 are rewritten and rows 2 to 4 are
                    // destroyed.
                    for(int i = listCount; i< childCount;i++)
                    {
                        Destroy(ContentPanel.transform.GetChild(i).gameObject);
                    }
                }
            }
        }


        //布局
        float cellH = 30 / screenHeight * Screen.height;
        
        float maxH = maxHeight / screenHeight * Screen.height;
        //设置单元格大小
        ContentPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(GetComponent<RectTransform>().rect.width, cellH);
        //设置大小
        float h = cellH * resultList.Count;
        // An empty input or no hit still shows one row for the message.
        if (value == string.Empty || resultList.Count == 0)
        {
            h = cellH;
        }
        // The content keeps its full height while the visible panel is capped at maxH below.
        ContentPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, h);
        
        if(h> maxH)
        {
            h = maxH;
        }
        ResultPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, h);

        //show
        ResultPanel.SetActive(true);
    }
	

    /// <summary>
    /// Starts the focus loop; it shares focusTime with any loop already running.
    /// </summary>
    public void ShowResultObject(GameObject resultObject)
    {
        StartCoroutine(showResultItem(resultObject));
    }

    IEnumerator showResultItem(GameObject resultObject)
    {
        // Waits for the frame end so the bounds used below reflect this frame's transforms.
        yield return (new WaitForEndOfFrame());
        Rect r = resultObject.GetComponent<MeshRenderer>().bounds.boundsToScreenRect();
		
        Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        if (focusTime<1)
        {
            // Work continues while the rectangle is off centre, smaller than minSize in both
            // sides, or more than 10 pixels over in either side.
            if (r.center!= center || ((r.width < minSize.x && r.height < minSize.y)|| (r.width> minSize.x+10 || r.height > minSize.y + 10)))
            {

                if (r.center!= center)
                {
                    // Shifts body by minus the object's x and by 1 minus its y, keeping body's z.
                    Vector3 targetW = new Vector3(-resultObject.transform.position.x + Controller.Instance.body.transform.position.x,
                        1 - resultObject.transform.position.y + Controller.Instance.body.transform.position.y,
                        Controller.Instance.body.transform.position.z
                        );
                    Controller.Instance.body.transform.position = targetW;
                }

                // Grows only when both sides are under 190 and shrinks when either is over 210, so
                // a 195 by 195 rectangle is only recentred. A 150 by 150 rectangle grows by
                // deltaTime times 3 per frame.
                if (r.width < minSize.x - 10 && r.height < minSize.y - 10)
                {
                    float tempS = Controller.Instance.body.transform.localScale.x + Time.deltaTime * speed;//放大
                    Controller.Instance.body.transform.localScale = new Vector3(tempS, tempS, tempS);

                }
                if (r.width > minSize.x + 10 || r.height > minSize.y + 10)
                {
                    float tempS = Controller.Instance.body.transform.localScale.x - Time.deltaTime * speed;//缩小
                    Controller.Instance.body.transform.localScale = new Vector3(tempS, tempS, tempS);
                }
                focusTime += Time.deltaTime;//秒计算
                // Each step starts a new coroutine, which waits for the next frame end, so one
                // adjustment happens per frame.
                StartCoroutine(showResultItem(resultObject));

            }
            else
            {
                // Reaching the target, or the one-second limit below, resets focusTime so the next
                // call gets a full second.
                focusTime = 0;
            }
        }
        else//时间控制
        {
            focusTime = 0;
        }
    }

    // Update is called once per frame
    void Update () {
		
		
    }
}
