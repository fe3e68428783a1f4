/*
 * Drives the column of organ buttons for the body system named by Controller.Instance.ShowSystem,
 * and switches the 3D body model to the organ picked. Start caches whether that system is "循环系统"
 * and runs layout, which sizes, labels and shows the child buttons and starts layoutUIs to
 * position them a frame later; Start then wires the click handlers. A click marks its button
 * selected through undoButtons, calls Controller.Instance.undoAllSelectedState, passes its label
 * to switchModel and records switchedName. switchModel calls one per-system method that toggles
 * parts of Controller.Instance.body, resets shaders, refills SwitchedEnabledObjectList and places
 * the model. Update reacts to switchedName, screen resizes and sprite changes.
 */
using System.Collections;
using System.Collections.Generic;
using almevel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Child order matters throughout: layout and layoutUIs treat direct child i as sprite pair i and
/// give it label i, while the handlers test the six Button fields against pairs 0 to 5, so the
/// child order and the field assignments must agree.
/// </summary>
public class LeftPanelController : MonoBehaviour
{

	/// <summary>
	/// Each sprite array holds pairs: index 2k is button k's unselected look and 2k+1 its selected
	/// look. layout and undoButtons assign the even entries and a click assigns the odd one. So
	/// ButtonsSprites needs 6 entries, XiaohuaButtonsSprites 12, FuchankeButtonsSprites 6 and
	/// RenshenButtonsSprites 2. Update indexes all four arrays every frame whatever the system, so
	/// every array must be filled.
	/// </summary>
	public Sprite[] ButtonsSprites;			//心脏 动脉 静脉按钮选择前选择后图片
	public Sprite[] XiaohuaButtonsSprites;	//消化系统按钮选择前选择后图片
	public Sprite[] FuchankeButtonsSprites;	//妇产科按钮选择前选择后图片
	public Sprite[] RenshenButtonsSprites;	//妊娠系统按钮选择前选择后图片

	/// <summary>
	/// Besides receiving clicks, these buttons' current sprites are compared against the arrays
	/// above to tell which system is active and whether a button is already selected.
	/// </summary>
	public Button XinzangButton;	//心脏/肝/盆骨按钮
	public Button DongmaiButton;	//动脉/胆囊/生殖系统按钮
	public Button JingmaiButton;	//静脉/胃/泌尿系统按钮
	public Button YixianButton;		//腺按钮
	public Button DachangButton;	//大肠按钮
	public Button XiaochangButton;	//小肠按钮

    /// <summary>
    /// Set by the click handlers after a switch, and never cleared within this class; while it is
    /// empty Update keeps the search button enabled.
    /// </summary>
    public string switchedName;						//切换到的人体器官的名称
    /// <summary>
    /// Copied from the body transform at the end of each switch method, so these hold the placement
    /// that method chose, or the previous one when the name matched no case.
    /// </summary>
    public Vector3 switchedScale;					//切换到的人体器官的大小
    public Vector3 swithedPosition;					//切换到的人体器官的位置
    /// <summary>
    /// Rebuilt by each switch method: it is cleared, then filled with the objects that method made
    /// visible (switchMai also adds objects it hides). Start creates it, so the switch methods
    /// never see null.
    /// </summary>
    public List<GameObject> SwitchedEnabledObjectList;		//切换到的人体器官的集合
    /// <summary>
    /// Cached once in Start. The click handlers, switchModel and undoButtons branch on it, while
    /// layout and Update read ShowSystem directly.
    /// </summary>
    private bool isXunhuan;			//是否循环系统


    #region 动态布局UI

    /// <summary>
    /// The screen size that layout last ran for; Update compares the live size against these and
    /// reruns layout when either changes.
    /// </summary>
    float width = Screen.width;
    float height = Screen.height;

    /// <summary>
    /// isXunhuan must be set before buttons wires the handlers that read it, and the list must
    /// exist before any click reaches a switch method.
    /// </summary>
    void Start()
    {
        //自动布局UI			动态适应

        isXunhuan = Controller.Instance.ShowSystem == "循环系统";

        SwitchedEnabledObjectList = new List<GameObject>();

        layout();

        buttons();

    }

    private void layout()
    {
        // Scaled from screen height: at 1080 pixels the size is (int)(20 × 0.00104166666 × 1080) =
        // (int)22.49… = 22.
        int fontSize = (int)(20 * 0.00104166666f * Screen.height);	//按钮的字体大小
        float buttonHeight = 0.07865732f * Screen.height;		//按钮的高度
        // Default size: at 1080 pixels the height is 0.07865732 × 1080 ≈ 84.9. Below about 636
        // pixels of screen height the formula drops under 50, and the clamp holds it at 50.
        if (buttonHeight < 50)
        {
            buttonHeight = 50;
        }

        // Width follows height at a fixed ratio, about 50.9 for a height of 84.9. This applies to
        // "循环系统" and to any ShowSystem value not matched below.
        float buttonWidth = 0.5990991f * buttonHeight;	//按钮的宽度

        // The other three systems use square buttons. For "消化系统" and "妇产科讲解" the height is
        // 0.08566978 × 1080 ≈ 92.5, clamped to at least 55 (below about 642 pixels of screen). For
        // "妊娠系统讲解" it is 0.07788162 × 1080 ≈ 84.1, clamped to at least 50.
        if (Controller.Instance.ShowSystem == "消化系统")
        {
            buttonHeight = 0.08566978f * Screen.height;
            if (buttonHeight < 55)
            {
                buttonHeight = 55f;
            }
            buttonWidth = buttonHeight;
        }
        else if (Controller.Instance.ShowSystem == "妇产科讲解")
        {
            buttonHeight = 0.08566978f * Screen.height;
            if (buttonHeight < 55)
            {
                buttonHeight = 55;
            }
            buttonWidth = buttonHeight;
        }
        else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
            buttonHeight = 0.07788162f * Screen.height;
            if (buttonHeight < 50)
            {
                buttonHeight = 50;
            }
            buttonWidth = buttonHeight;
        }


        // Every direct child gets the same size and must carry a RectTransform, a Text among its
        // children and a Button, or the lookups below throw. The child index i picks its label and
        // its sprite pair i × 2.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject item = transform.GetChild(i).gameObject;

            RectTransform itemRect = item.GetComponent<RectTransform>();
            itemRect.sizeDelta = new Vector2(buttonWidth, buttonHeight);	//设置按钮的宽高

            Text text = item.GetComponentInChildren<Text>();
            text.fontSize = fontSize;										//设置按钮的字体大小

            Image image = item.GetComponent<Button>().image;
            // Both three-button systems show children 0 to 2 and hide the rest; the sprite array
            // is chosen per system, and the labels come from the switch below.
            if (Controller.Instance.ShowSystem == "循环系统" || Controller.Instance.ShowSystem == "妇产科讲解")
            {
                if (i > 2)
                {
                    item.SetActive(false);						//隐藏多余按钮
                }
                else
                {
                    item.SetActive(true);								//显示按钮

                    if (Controller.Instance.ShowSystem == "妇产科讲解" && switchedName == string.Empty)	//已切换器官时（改变窗口大小后重新布局）保留选择后图片
                    {
                        image.sprite = FuchankeButtonsSprites[i * 2];   //妇产科按钮选择前图片
                    }
                    else if(Controller.Instance.ShowSystem == "循环系统" && switchedName == string.Empty)
                    {
                        image.sprite = ButtonsSprites[i * 2];		//选择前
                    }
                    // These labels are what the click handlers pass to switchModel, so they must
                    // match the names switchModel and the switch methods look for.
                    switch (i)
                    {											//设置按钮的名称
                        case 0:
                            if (Controller.Instance.ShowSystem == "循环系统")
                            {
                                text.text = "心脏";
                            }
                            else if (Controller.Instance.ShowSystem == "妇产科讲解")
                            {
                                text.text = "盆骨";
                            }
                            else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
                            {
                                text.text = "胎儿";
                            }
                            break;
                        case 1:
                            if (Controller.Instance.ShowSystem == "循环系统")
                            {
                                text.text = "动脉";
                            }
                            else if (Controller.Instance.ShowSystem == "妇产科讲解")
                            {
                                text.text = "生殖系统";
                            }
                            else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
                            {
                                text.text = "脐带";
                            }
                            break;
                        case 2:
                            if (Controller.Instance.ShowSystem == "循环系统")
                            {
                                text.text = "静脉";
                            }
                            else if (Controller.Instance.ShowSystem == "妇产科讲解")
                            {
                                text.text = "泌尿系统";
                            }
                            else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
                            {
                                text.text = "胎盘";
                            }
                            break;
                    }
                }
            }
            else if (Controller.Instance.ShowSystem == "消化系统")
            {
                // Every child is shown for the digestive system. Labels exist only for indices 0
                // to 5, so any further child keeps its existing text.
                item.SetActive(true);									//显示消化系统相关按钮
                if (switchedName == string.Empty)
                {
                    image.sprite = XiaohuaButtonsSprites[i * 2];
                }
                switch (i)
                {												//设置按钮的名称
                    case 0:
                        text.text = "肝";
                        break;
                    case 1:
                        text.text = "胆囊";
                        break;
                    case 2:
                        text.text = "胃";
                        break;
                    case 3:
                        text.text = "消化腺";
                        break;
                    case 4:
                        text.text = "大肠";
                        break;
                    case 5:
                        text.text = "小肠";
                        break;
                }
            }
            else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                // Only child 0 is shown for the pregnancy system. It is always labelled "胎儿",
                // matching the one name the Xinzang handler records for this system.
                if (i > 0)
                {
                    item.SetActive(false);           //隐藏多余按钮
                }
                else
                {
                    item.SetActive(true);           //显示按钮
                    text.text = "胎儿";
                    if (switchedName == string.Empty)
                    {
                        image.sprite = RenshenButtonsSprites[0];
                    }
                }
            }
        }

        // Positioning waits for the coroutine, so for one frame the buttons have their new sizes
        // but their old positions.
        StartCoroutine(layoutUIs());      //调整以下3个物体的摆放位置；人体器官按钮、视频按钮、返回按钮

    }

    /// <summary>
    /// Stacks the active buttons vertically, then sizes and places this panel. It measures at the
    /// end of the frame, after layout has set sizes, font sizes and labels, and it takes child 0's
    /// size as the size of every button.
    /// </summary>
    IEnumerator layoutUIs()
    {
        yield return new WaitForEndOfFrame();

        // Gap between neighbouring buttons, about 33.6 at a screen height of 1080.
        float padding = 0.031152649f * Screen.height;	//相邻两个按钮的间隔
        if (padding < 0)
        {
            padding = 20;
        }
        int count = 0;

        //1.设置激活的人体器官主面板位置
        float dh = transform.GetChild(0).GetComponent<RectTransform>().rect.height + transform.GetChild(0).GetComponentInChildren<Text>().preferredHeight + padding;
        // Each active child is placed at -dh × i, where dh is one button height plus child 0's
        // label preferred height plus padding. The child index is used rather than the running
        // count; this still gives a gap-free column because each of layout's four system branches
        // activates only a leading run of children. Example: height 85, label 30 and padding 33.6
        // give dh = 148.6 and rows at 0, -148.6 and -297.2.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject item = transform.GetChild(i).gameObject;
            if (item.activeSelf)
            {
                count += 1;
                item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -dh * i, 0);			//设置激活的按钮位置
            }
        }
        //2.设置人体器官按钮的位置（此物体得插在视频按钮和返回按钮的中间）
        float posx = 0.014880952f * Screen.height;
        // posx is a small left margin, about 16.1 at a height of 1080. posy offsets the panel by
        // half the height difference between Controller.Instance.VideodataButton and BackButton.
        float posy = (Controller.Instance.VideodataButton.GetComponent<RectTransform>().rect.height - Controller.Instance.BackButton.GetComponent<RectTransform>().rect.height) / 2;
        // Total column height is count rows plus count - 1 gaps. With 3 buttons of height 85,
        // label height 30 and padding 33.6: 3 × 85 + 3 × 30 + 2 × 33.6 = 412.2.
        float panelHeight = ((count - 1) * padding + count * transform.GetChild(0).GetComponent<RectTransform>().rect.height + count * transform.GetChild(0).GetComponentInChildren<Text>().preferredHeight);
        // When the column is taller than the screen height left after the video and back buttons,
        // posy is recomputed as half the screen height minus the back button height minus half the
        // panel height.
        if (panelHeight > Screen.height - Controller.Instance.VideodataButton.GetComponent<RectTransform>().rect.height - Controller.Instance.BackButton.GetComponent<RectTransform>().rect.height)
        {
            posy = Screen.height / 2f - Controller.Instance.BackButton.GetComponent<RectTransform>().rect.height - panelHeight / 2;
        }
        // The panel takes child 0's width and the computed column height, so its rect matches the
        // stacked buttons.
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().rect.width, panelHeight);
        this.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(posx, posy, 0);

    }


    #endregion

    #region 按钮事件

    /// <summary>
    /// Wires the six click handlers. Each acts only while its button shows its unselected sprite,
    /// so clicking the button that is already selected does nothing. Otherwise it marks the button
    /// selected via undoButtons, calls undoAllSelectedState, switches the model using the button's
    /// current label, and records switchedName last.
    /// </summary>
    void buttons()
    {
        XinzangButton.onClick.AddListener(() =>		//心脏/盆骨/胎儿按钮事件
        {
            // In the circulatory system the handler stops here when the sprite does not match and
            // never tests the other systems' sprites. In the other systems, the sprite comparison
            // alone picks the system, so the same click records "肝", "盆骨" or "胎儿".
            if (isXunhuan)
            {
                if (XinzangButton.image.sprite == ButtonsSprites[0])
                {
                    // Index 1 is the selected sprite of pair 0. For example, ButtonsSprites[1]
                    // replaces ButtonsSprites[0] on this button, while the other two buttons go
                    // back to indices 2 and 4.
                    undoButtons(XinzangButton, 1);
                    Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                    switchModel(XinzangButton.GetComponentInChildren<Text>().text);	//切换模型
                    switchedName = "心脏";
                }
            }
            else if (XinzangButton.image.sprite == XiaohuaButtonsSprites[0])
            {
                undoButtons(XinzangButton, 1);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(XinzangButton.GetComponentInChildren<Text>().text);	//切换模型
                switchedName = "肝";
            }
            else if(XinzangButton.image.sprite==FuchankeButtonsSprites[0])
            {
                undoButtons(XinzangButton, 1);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(XinzangButton.GetComponentInChildren<Text>().text);	//切换模型
                switchedName = "盆骨";
            }
            else if (XinzangButton.image.sprite == RenshenButtonsSprites[0])
            {
                undoButtons(XinzangButton, 1);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(XinzangButton.GetComponentInChildren<Text>().text);	//切换模型
                switchedName = "胎儿";
            }
        });



        // Same pattern for pair 1: the unselected sprite is at index 2 and undoButtons gives this
        // button index 3. There is no pregnancy branch, because that system shows only child 0.
        DongmaiButton.onClick.AddListener(() =>		//动脉/胆囊/生殖系统按钮事件
        {
            if (isXunhuan)
            {
                if (DongmaiButton.image.sprite == ButtonsSprites[2])
                {
                    undoButtons(DongmaiButton, 3);
                    Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                    switchModel(DongmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                    switchedName = "动脉";
                }
            }
            else if (DongmaiButton.image.sprite == XiaohuaButtonsSprites[2])
            {
                undoButtons(DongmaiButton, 3);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(DongmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "胆囊";
            }
            else if (DongmaiButton.image.sprite == FuchankeButtonsSprites[2])
            {
                undoButtons(DongmaiButton,3);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(DongmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "生殖系统";
            }
        });


        JingmaiButton.onClick.AddListener(() =>		//静脉/胃/泌尿系统按钮事件
        {
            if (isXunhuan)
            {
                if (JingmaiButton.image.sprite == ButtonsSprites[4])
                {
                    undoButtons(JingmaiButton, 5);
                    Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                    switchModel(JingmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                    switchedName = "静脉";
                }
            }
            else if(JingmaiButton.image.sprite==XiaohuaButtonsSprites[4])
            {
                undoButtons(JingmaiButton, 5);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(JingmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "胃";
            }
            else if (JingmaiButton.image.sprite == FuchankeButtonsSprites[4])
            {
                undoButtons(JingmaiButton,5);
                Controller.Instance.undoAllSelectedState();			//恢复生理对象的选择状态
                switchModel(JingmaiButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "泌尿系统";
            }
        });


        // The last three handlers check only XiaohuaButtonsSprites, since only the digestive
        // system shows these buttons; their pairs are 6/7, 8/9 and 10/11.
        YixianButton.onClick.AddListener(() =>		//腺按钮事件
        {
            if (YixianButton.image.sprite == XiaohuaButtonsSprites[6])
            {
                undoButtons(YixianButton, 7);
                Controller.Instance.undoAllSelectedState();		//恢复生理对象的选择状态
                switchModel(YixianButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "消化腺";
            }
        });


        DachangButton.onClick.AddListener(() =>		//大肠按钮事件
        {
            if (DachangButton.image.sprite == XiaohuaButtonsSprites[8])
            {
                undoButtons(DachangButton, 9);
                Controller.Instance.undoAllSelectedState();		//恢复生理对象的选择状态
                switchModel(DachangButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "大肠";
            }
        });


        XiaochangButton.onClick.AddListener(() =>		//小肠按钮事件
        {
            if (XiaochangButton.image.sprite == XiaohuaButtonsSprites[10])
            {
                undoButtons(XiaochangButton, 11);
                Controller.Instance.undoAllSelectedState();		//恢复生理对象的选择状态
                switchModel(XiaochangButton.GetComponentInChildren<Text>().text);		//切换模型
                switchedName = "小肠";
            }
        });

    }

    #region 切换人体模型

    /// <summary>
    /// Called with a button label. It sets the right panel's canReShowModel to true and hides the
    /// popup panel before dispatching on isXunhuan or ShowSystem, so even a label that no case
    /// handles still does those two things.
    /// </summary>
    public void switchModel(string name)
    {
        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)		//如果右边的模块还没有显示过，则显示
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }


        if (Controller.Instance.PopupPanel.activeSelf)			//隐藏弹出面板
        {
            Controller.Instance.PopupPanel.SetActive(false);
        }


        if (isXunhuan)
        {
            // The circulatory names match the labels layout gives children 0 to 2; any other name
            // leaves the model unchanged.
            switch (name)
            {
                case "心脏"://1.显示心脏
                    switchXinzangModel();
                    break;
                case "动脉":	//动脉
                    switchMai(true);
                    break;
                case "静脉":	//静脉
                    switchMai(false);
                    break;
            }
        }
        else if (Controller.Instance.ShowSystem == "消化系统")
        {
            switchXiaohuaModel(name);
        }
        else if (Controller.Instance.ShowSystem == "妇产科讲解")
        {
            switchFuchankeModel(name);
        }
        else if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
            switchRenshen(name);
        }
        
        
    }


    /// <summary>
    /// 显示心脏模型
    /// </summary>
    private void switchXinzangModel()
    {
        // Does nothing when body is null. Otherwise it requires body to have at least three direct
        // children, with child 0 holding at least two children of its own.
        GameObject model = Controller.Instance.body;
        if (model)
        {
            if (Controller.Instance.PopupPanel.activeSelf)      //如果有弹出面板显示，则隐藏
            {
                Controller.Instance.PopupPanel.SetActive(false);
            }

            model.transform.GetChild(0).gameObject.SetActive(true);					//激活循环系统  心血管总物体
            model.transform.GetChild(1).gameObject.SetActive(false);				//隐藏骨骼
            model.transform.GetChild(2).gameObject.SetActive(false);				//隐藏消化系统

            //设置心脏物体和动脉静脉物体的显示与隐藏（清除时需要激活的物体重新刷新）
            GameObject circulatory = model.transform.GetChild(0).gameObject;
            circulatory.transform.GetChild(0).gameObject.SetActive(false);

            // Every sibling after index 0 is hidden, so only the heart object stays visible in
            // this group.
            GameObject xinxueguanzong = circulatory.transform.GetChild(1).gameObject;    //心血管总系统
            xinxueguanzong.SetActive(true);
            for (int i = 1; i < xinxueguanzong.transform.childCount; i++)
            {
                xinxueguanzong.transform.GetChild(i).gameObject.SetActive(false);
            }

            GameObject xinzang = xinxueguanzong.transform.GetChild(0).gameObject;    //心血管总系统下的心脏物体（心脏）
            PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();

            xinzang.SetActive(true);
            SwitchedEnabledObjectList.Clear();

            // Each object AlmeVel.Each passes back under the heart is activated. Those with a
            // MeshRenderer are recorded and have every material's shader set back to
            // Controller.Instance.std. Reading renderer.materials gives the renderer its own
            // material instances, so the shader change stays on that renderer.
            AlmeVel.Each(xinzang, true, (er) => {
                if (!(er.item.activeSelf))
                {
                    er.item.SetActive(true);        //激活所有物体
                }
                MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
                if (renderer)
                {
                    SwitchedEnabledObjectList.Add(er.item);

                    foreach (Material mat in renderer.materials)
                    {
                        if (mat.shader != Controller.Instance.std)
                        {
                            mat.shader = Controller.Instance.std;   //恢复初始的shader
                        }
                    }
                }
            });


            // The heart view sets the whole body as the current model and resets rotation,
            // position and scale (scale 11 at (0, -4.5, -8)) before recording them.
            Controller.Instance.CurrentModelObject = Controller.Instance.body;              //更新当前的人体模型
            model.transform.rotation = Quaternion.identity;
            model.transform.position = new Vector3(0, -4.5f, -8);
            model.transform.localScale = new Vector3(11, 11, 11);

            switchedScale = model.transform.localScale;
            swithedPosition = model.transform.position;
            // The popup's three object lists are emptied after each switch, so entries from the
            // previous view are not reused.
            popupController.bofangHidedObjectList.Clear();                //清除播放视频时，需要隐藏物体的集合
            popupController.hidedObjectsList.Clear();                   //清除视频解说隐藏物体的集合
            popupController.TransparentObjectsList.Clear();				//清除视频解说透明物体的集合
        }
    }


    /// <summary>
    /// 动脉静脉的显示与隐藏
    /// </summary>
    /// <param name="isDongmai">true时为动脉的显示与隐藏；false时为静脉</param>
    private void switchMai(bool isDongmai)
    {
        // Same null check and hierarchy precondition as switchXinzangModel. The group under
        // circulatory child 1 is walked once, and each object is sorted into heart, matching
        // vessel or other.
        GameObject model = Controller.Instance.body;
        if (model)
        {
            if (Controller.Instance.PopupPanel.activeSelf)	//如果有弹出面板显示，则隐藏
            {
                Controller.Instance.PopupPanel.SetActive(false);
            }

            model.transform.GetChild(0).gameObject.SetActive(true);					//激活循环系统  心血管总物体
            model.transform.GetChild(1).gameObject.SetActive(false);				//隐藏骨骼
            model.transform.GetChild(2).gameObject.SetActive(false);				//隐藏消化系统

            //1.设置心脏物体和动脉静脉物体的显示与隐藏（清除时需要激活的物体重新刷新）
            GameObject circulatory = model.transform.GetChild(0).gameObject;
            circulatory.transform.GetChild(0).gameObject.SetActive(false);

            GameObject xinxueguanzong = circulatory.transform.GetChild(1).gameObject;    //心血管总系统
            SwitchedEnabledObjectList.Clear();
            xinxueguanzong.SetActive(true);
            AlmeVel.Each(xinxueguanzong, true, (er) =>
            {
                // Objects named "xinzang" or "心脏" are activated but neither recorded nor
                // shader-reset.
                if (er.item.name == "xinzang" || er.item.name == "心脏")			//显示心脏
                {
                    er.item.SetActive(true);
                }
                else if (er.item.name.Contains(isDongmai ? "动脉" : "静脉"))
                {
                    // A name counts as a match when it contains "动脉" (isDongmai true) or "静脉"
                    // (isDongmai false). Matches are activated, recorded and reset to the std
                    // shader.
                    if (!(er.item.activeSelf))
                    {
                        er.item.SetActive(true);        //激活所有物体
                    }

                    MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
                    if (renderer)
                    {
                        SwitchedEnabledObjectList.Add(er.item);

                        foreach (Material mat in renderer.materials)
                        {
                            if (mat.shader != Controller.Instance.std)
                            {
                                mat.shader = Controller.Instance.std;   //恢复初始的shader
                            }
                        }
                    }
                }
                else
                {
                    // Everything else that is active gets hidden. Those with a MeshRenderer are
                    // still added to SwitchedEnabledObjectList and shader-reset, so after this
                    // method the list holds hidden objects as well.
                    if (er.item.activeSelf)
                    {
                        er.item.SetActive(false);				//隐藏非心脏和动静脉物体
                        MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
                        if (renderer)
                        {
                            SwitchedEnabledObjectList.Add(er.item);
                            foreach (Material mat in renderer.materials)
                            {
                                if (mat.shader != Controller.Instance.std)
                                {
                                    mat.shader = Controller.Instance.std;   //恢复初始的shader
                                }
                            }
                        }
                    }
                }
            });

            // Unlike the heart view, the vessel group becomes the current model object, and the
            // body is reset to scale 1 at (0, 1, -8).
            Controller.Instance.CurrentModelObject = xinxueguanzong;          //更新当前的人体模型

            //2.调整人体模型的大小和位置
            model.transform.localScale = Vector3.one;
            model.transform.position = new Vector3(0, 1, -8);
            model.transform.rotation = Quaternion.identity;

            switchedScale = model.transform.localScale;
            swithedPosition = model.transform.position;
            PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
            popupController.bofangHidedObjectList.Clear();                //清除播放视频时，需要隐藏物体的集合
            popupController.hidedObjectsList.Clear();                   //清除视频解说隐藏物体的集合
            popupController.TransparentObjectsList.Clear();				//清除视频解说透明物体的集合
        }
    }

    /// <summary>
    /// 消化系统的器官显示与隐藏
    /// </summary>
    /// <param name="name">需要切换物体的名称</param>
    private void switchXiaohuaModel(string name)
    {
        // Requires body to have direct children named "消化系统" and "人体"; Find returns null
        // otherwise, and the next use throws. Only the digestive group's direct children are
        // toggled below.
        Transform xiaohuaModel = Controller.Instance.body.transform.Find("消化系统");
        Controller.Instance.body.transform.Find("人体").gameObject.SetActive(false);

        SwitchedEnabledObjectList.Clear();
        //1.重置器官的显示与隐藏
        for (int i = 0; i < xiaohuaModel.childCount; i++)
        {
            Transform child = xiaohuaModel.GetChild(i);
            // For "肝" and "胆囊", a child matches when its name contains "肝" or "胆", so several
            // children can be shown and recorded. Every other name needs an exact match.
            if (name != "消化腺")
            {
                if (name == "肝" || name == "胆囊")
                {
                    string tempname = name == "肝" ? "肝" : "胆";
                    if (child.name.Contains(tempname))
                    {
                        child.gameObject.SetActive(true);
                        SwitchedEnabledObjectList.Add(child.gameObject);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (child.name == name)
                    {
                        child.gameObject.SetActive(true);
                        // For "胃", the children of the matching object are activated and recorded
                        // instead of the object itself.
                        if (name != "胃")
                        {
                            SwitchedEnabledObjectList.Add(child.gameObject);
                        }
                        else
                        {
                            for (int j = 0; j < child.childCount; j++)
                            {
                                GameObject tempchild = child.GetChild(j).gameObject;
                                tempchild.SetActive(true);
                                SwitchedEnabledObjectList.Add(tempchild);
                            }
                        }

                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // For "消化腺", the matching child is shown and its children, not the child itself,
                // are recorded; all other children are hidden.
                if (child.name == "消化腺")
                {
                    child.gameObject.SetActive(true);
                    for (int j = 0; j < child.childCount; j++)
                    {
                        Transform tempchild = child.GetChild(j);
                        tempchild.gameObject.SetActive(true);
                        SwitchedEnabledObjectList.Add(tempchild.gameObject);
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        //2.去除selected（与选择相关的）那几个shader
        PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();

        // Shaders are reset over the whole digestive group, hidden parts included, so no organ
        // keeps a non-std shader.
        AlmeVel.Each(xiaohuaModel.gameObject, true, er =>
        {
            MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
            if (renderer)
            {
                foreach (Material mat in renderer.materials)
                {
                    if (mat.shader != Controller.Instance.std)
                    {
                        mat.shader = Controller.Instance.std;   //恢复初始的shader
                    }
                }
            }
        });

        popupController.bofangHidedObjectList.Clear();                //清除播放视频时，需要隐藏物体的集合
        popupController.hidedObjectsList.Clear();                   //清除视频解说隐藏物体的集合
        popupController.TransparentObjectsList.Clear();				//清除视频解说透明物体的集合

        //3.重设模型的位置和大小
        GameObject model = Controller.Instance.body;
        // The body becomes the current model and its rotation is reset here. Position and scale
        // come from the switch below, which leaves them unchanged for a name it does not list.
        Controller.Instance.CurrentModelObject = model;
        model.transform.rotation = Quaternion.identity;

        switch (name)
        {
            case "肝":
                model.transform.position = new Vector3(0, -1.5f, -8);
                model.transform.localScale = new Vector3(7, 7, 7);
                break;
            case "胆囊":
                model.transform.position = new Vector3(1f, -5f, -8);
                model.transform.localScale = new Vector3(20, 20, 20);
                break;
            case "胃":
                model.transform.position = new Vector3(-0.4f, -2.5f, -8);
                model.transform.localScale = new Vector3(11, 11, 11);
                break;
            case "消化腺":
                model.transform.position = new Vector3(0, -0.5f, -8);
                model.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                break;
            case "大肠":
                model.transform.position = new Vector3(0, 0, -8);
                model.transform.localScale = new Vector3(5f, 5f, 5f);
                break;
            case "小肠":
                model.transform.position = new Vector3(0, -0.5f, -8);
                model.transform.localScale = new Vector3(7, 7, 7);
                break;
        }

        switchedScale = model.transform.localScale;
        swithedPosition = model.transform.position;
    }

    /// <summary>
    /// 妇产科模型的器官显示与隐藏
    /// </summary>
    /// <param name="name">需要切换物体的名称</param>
    private void switchFuchankeModel(string name)
    {
        // Rotation is reset to identity, and then switchFuchanke turns the body 180 degrees about
        // Y at the end of the frame. Because of the reset, repeated clicks end at the same
        // orientation instead of adding up, as long as nothing else rotates the body in between.
        GameObject model = Controller.Instance.body;
        Controller.Instance.CurrentModelObject = model;
        model.transform.rotation = Quaternion.identity;
        SwitchedEnabledObjectList.Clear();

        StartCoroutine(switchFuchanke());   //调整妇产科生殖系统的方位          方位取反

        PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
        popupController.bofangHidedObjectList.Clear();                //清除播放视频时，需要隐藏物体的集合
        popupController.hidedObjectsList.Clear();                     //清除视频解说隐藏物体的集合
        popupController.TransparentObjectsList.Clear();				  //清除视频解说透明物体的集合


        // Shaders are reset across the whole body before the visibility pass.
        AlmeVel.Each(model, true, er =>
        {
            MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
            if (renderer)
            {
                foreach (Material mat in renderer.materials)
                {
                    if (mat.shader != Controller.Instance.std)
                    {
                        mat.shader = Controller.Instance.std;   //恢复初始的shader
                    }
                }
            }
        });


        for (int i = 0; i < model.transform.childCount; i++)
        {
            Transform child = model.transform.GetChild(i);

            // For any name other than "盆骨", only the direct child with exactly that name stays
            // active, and every other direct child is hidden.
            if (name != "盆骨")              //生殖系统，泌尿系统
            {
                if (child.name == name)
                {
                    child.gameObject.SetActive(true);
                    // "生殖系统" records the child itself. Any other matching name activates what
                    // AlmeVel.Each returns under that child and records only the objects carrying
                    // a MeshCollider.
                    if (name == "生殖系统")
                    {
                        SwitchedEnabledObjectList.Add(child.gameObject);
                    }
                    else
                    {
                        AlmeVel.Each(child.gameObject, true, (er) =>
                        {
                            if (!(er.item.activeSelf))
                            {
                                er.item.SetActive(true);
                            }
                            if (er.item.GetComponent<MeshCollider>())
                            {
                                SwitchedEnabledObjectList.Add(er.item);
                            }
                        });
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            else if (child.name == "骨骼")								//盆骨——盆骨，胫骨
            {
                // For "盆骨", the direct child "骨骼" is shown, and within it only the child named
                // "盆骨" stays active; that child's own children are activated and recorded. Every
                // other direct child of the body is hidden by the else branch.
                child.gameObject.SetActive(true);

                for (int j = 0; j < child.childCount; j++)
                {
                    Transform tempchild = child.GetChild(j);						//盆骨  胫骨
                    if (tempchild.name == name)
                    {
                        tempchild.gameObject.SetActive(true);
                        for (int k = 0; k < tempchild.childCount; k++)
                        {
                            tempchild.GetChild(k).gameObject.SetActive(true);
                            SwitchedEnabledObjectList.Add(tempchild.GetChild(k).gameObject);
                        }
                    }
                    else
                    {
                        tempchild.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }


        //重设模型的位置和大小
        switch (name)
        {
            // Placement per organ. A name not listed keeps the previous position and scale, which
            // are then recorded anyway.
            case "盆骨":
                model.transform.position = new Vector3(0, -2f, -8);
                model.transform.localScale = new Vector3(3f, 3f, 3f);
                break;
            case "生殖系统":
                model.transform.position = new Vector3(0, -13, -8);
                model.transform.localScale = new Vector3(15f, 15f, 15f);
                break;
            case "泌尿系统":
                model.transform.position = new Vector3(0, -5.5f, -8);
                model.transform.localScale = new Vector3(6f, 6f, 6f);
                break;
        }

        switchedScale = model.transform.localScale;
        swithedPosition = model.transform.position;
    }


    /// <summary>
    /// Rotate is relative, so this adds 180 degrees to whatever rotation the body has when the
    /// frame ends.
    /// </summary>
    IEnumerator switchFuchanke()
    {
        yield return new WaitForEndOfFrame();
        Controller.Instance.body.transform.Rotate(new Vector3(0, 180, 0));  //方位取反
    }

    /// <summary>
    /// 胎儿的加载，其他人体器官取消激活
    /// </summary>
    /// <param name="name">需要激活物体的名称</param>
    private void switchRenshen(string name)
    {
        // Pregnancy view: shaders are reset across the body, then a second traversal keeps active
        // only the objects named exactly as the argument.
        GameObject model = Controller.Instance.body;
        Controller.Instance.CurrentModelObject = model;
        model.transform.rotation = Quaternion.identity;
        SwitchedEnabledObjectList.Clear();
        PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
        popupController.bofangHidedObjectList.Clear();                //清除播放视频时，需要隐藏物体的集合
        popupController.hidedObjectsList.Clear();                     //清除视频解说隐藏物体的集合
        popupController.TransparentObjectsList.Clear();				  //清除视频解说透明物体的集合

        //1.颜色重置
        //2.激活胎儿
        AlmeVel.Each(model, true, (er) =>
        {
            MeshRenderer renderer = er.item.GetComponent<MeshRenderer>();
            if (renderer)
            {
                foreach (Material mat in renderer.materials)
                {
                    if (mat.shader != Controller.Instance.std)
                    {
                        mat.shader = Controller.Instance.std;   //恢复初始的shader
                    }
                }
            }
        });
        // Each object visited here whose name differs is deactivated, and each exact match is
        // activated and recorded. The two traversals pass different flags to AlmeVel.Each, so the
        // set visited here can differ from the shader pass.
        AlmeVel.Each(model, false, (er) =>
        {
            if (er.item.name != name)
            {
               er.item.SetActive(false);
            }
            else
            {
                er.item.SetActive(true);
                SwitchedEnabledObjectList.Add(er.item);
            }
        });

        //设置模型的位置和大小
        model.transform.position = new Vector3(0, -6.5f, -8f);
        model.transform.localScale = new Vector3(7f, 7f, 7f);

        switchedScale = model.transform.localScale;
        swithedPosition = model.transform.position;
    }


    #endregion

    /// <summary>
    /// 除了特定按钮选择外，其余按钮全部恢复
    /// </summary>
    /// <param name="button">特定的按钮</param>
    /// <param name="index">特定按钮下标</param>
    public void undoButtons(Button button = null, int index = -1)		//除了特定按钮选择外，其余按钮全部恢复
    {
        // Puts every button of the active system back to its even, unselected sprite, then gives
        // the named button sprites[index]; called with no arguments it only resets. Passing an
        // index with a null button throws. The index must fit the active system's array, for
        // example at most 1 for RenshenButtonsSprites.
        if (isXunhuan)
        {
            XinzangButton.image.sprite = ButtonsSprites[0];
            DongmaiButton.image.sprite = ButtonsSprites[2];
            JingmaiButton.image.sprite = ButtonsSprites[4];
            if (index != -1)
            {
                button.image.sprite = ButtonsSprites[index];
            }
        }
        else if (Controller.Instance.ShowSystem == "消化系统")
        {
            XinzangButton.image.sprite = XiaohuaButtonsSprites[0];
            DongmaiButton.image.sprite = XiaohuaButtonsSprites[2];
            JingmaiButton.image.sprite = XiaohuaButtonsSprites[4];
            YixianButton.image.sprite = XiaohuaButtonsSprites[6];
            DachangButton.image.sprite = XiaohuaButtonsSprites[8];
            XiaochangButton.image.sprite = XiaohuaButtonsSprites[10];

            if (index != -1)
            {
                button.image.sprite = XiaohuaButtonsSprites[index];
            }
        }
        else if (Controller.Instance.ShowSystem == "妇产科讲解")
        {
            XinzangButton.image.sprite = FuchankeButtonsSprites[0];
            DongmaiButton.image.sprite = FuchankeButtonsSprites[2];
            JingmaiButton.image.sprite = FuchankeButtonsSprites[4];
            if (index != -1)
            {
                button.image.sprite = FuchankeButtonsSprites[index];
            }
        }
        else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
        {
            XinzangButton.image.sprite = RenshenButtonsSprites[0];
            if (index != -1)
            {
                button.image.sprite = RenshenButtonsSprites[index];
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs three checks every frame: the search button state from switchedName, a relayout on
    /// resize, and label colours from the current sprites.
    /// </summary>
    void Update()
    {
        //1.检测右边切换盒子按钮
        Button searchButton = Controller.Instance.RightPanel.GetComponent<RightPanelControler>().SearchButton;
        // The search button is toggled only when its enabled state disagrees with switchedName, so
        // colours and panels are not rewritten every frame. Disabling it dims it to alpha 0.2. If
        // the input field is open at that moment, the field and its result panel are hidden and
        // the right panel's searchOnClick is called.
        if (switchedName == string.Empty)
        {
            if (!searchButton.enabled)
            {
                searchButton.enabled = true;
                searchButton.image.color = new Color(1, 1, 1, 1f);
                searchButton.GetComponentInChildren<Text>().color = new Color(1, 1, 1, 1f);
            }
        }
        else
        {
            if (searchButton.enabled)
            {
                searchButton.enabled = false;
                searchButton.image.color = new Color(1, 1, 1, 0.2f);
                searchButton.GetComponentInChildren<Text>().color = new Color(1, 1, 1, 0.2f);
                if (Controller.Instance.InputField.gameObject.activeSelf)							//隐藏输入框和搜索结果面板
                {
                    Controller.Instance.InputField.gameObject.SetActive(false);
                    Controller.Instance.InputField.GetComponent<InputFieldController>().ResultPanel.SetActive(false);
                    Controller.Instance.RightPanel.GetComponent<RightPanelControler>().searchOnClick();
                }
            }
        }

        //2.自适应布局
        if (Screen.width != width || Screen.height != height)
        {
            // The new size is stored before layout runs, so layout runs once per size change
            // rather than on every frame.
            width = Screen.width;
            height = Screen.height;
            layout();
        }

        //3.设置文字颜色---白色或者橘色
        Color white = new Color(255 / 255f, 255 / 255f, 255 / 255f);
        // Labels are white while a button shows an unselected sprite and orange (239, 167, 65 out
        // of 255) once it is selected.
        Color orange = new Color(239 / 255f, 167 / 255f, 65 / 255f);
        // The Xinzang test covers all four arrays because child 0 is shown in every system, and it
        // runs even when the button is inactive. The other buttons are skipped while hidden.
        if (XinzangButton.image.sprite == ButtonsSprites[0] || XinzangButton.image.sprite == XiaohuaButtonsSprites[0]
            || XinzangButton.image.sprite == FuchankeButtonsSprites[0]|| XinzangButton.image.sprite == RenshenButtonsSprites[0])
        {
            setButtonTextColor(XinzangButton, white);
        }
        else
        {
            setButtonTextColor(XinzangButton, orange);
        }
        if (DongmaiButton.gameObject.activeSelf)
        {
            if (DongmaiButton.image.sprite == ButtonsSprites[2] || DongmaiButton.image.sprite == XiaohuaButtonsSprites[2]
                ||DongmaiButton.image.sprite==FuchankeButtonsSprites[2])
            {
                setButtonTextColor(DongmaiButton, white);
            }
            else
            {
                setButtonTextColor(DongmaiButton, orange);
            }
        }
        if (JingmaiButton.gameObject.activeSelf)
        {
            if (JingmaiButton.image.sprite == ButtonsSprites[4] || JingmaiButton.image.sprite == XiaohuaButtonsSprites[4]
                ||JingmaiButton.image.sprite==FuchankeButtonsSprites[4])
            {
                setButtonTextColor(JingmaiButton, white);
            }
            else
            {
                setButtonTextColor(JingmaiButton, orange);
            }
        }
        if (YixianButton.gameObject.activeSelf)
        {
            if (YixianButton.image.sprite == XiaohuaButtonsSprites[6])
            {
                setButtonTextColor(YixianButton, white);
            }
            else
            {
                setButtonTextColor(YixianButton, orange);
            }
        }
        if (DachangButton.gameObject.activeSelf)
        {
            if (DachangButton.image.sprite == XiaohuaButtonsSprites[8])
            {
                setButtonTextColor(DachangButton, white);
            }
            else
            {
                setButtonTextColor(DachangButton, orange);
            }
        }
        if (XiaochangButton.gameObject.activeSelf)
        {
            if (XiaochangButton.image.sprite == XiaohuaButtonsSprites[10])
            {
                setButtonTextColor(XiaochangButton, white);
            }
            else
            {
                setButtonTextColor(XiaochangButton, orange);
            }
        }
    }

    /// <summary>
    /// Assigns only when the colour differs, so the Text is not touched every frame once its colour
    /// is right.
    /// </summary>
    private void setButtonTextColor(Button button, Color color)
    {
        if (button.GetComponentInChildren<Text>().color != color)
        {
            button.GetComponentInChildren<Text>().color = color;
        }
    }
}
