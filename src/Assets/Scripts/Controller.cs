/*
 * Drives the interactive anatomy model scene. On Start it picks which system to show from a
 * persistent scene object, prepares the body model (either the one already in the scene or a
 * prefab loaded asynchronously), and adds mesh colliders so parts can be raycast. Each frame,
 * Update hover-highlights the part under the mouse by putting it on layer 9, restores its shader
 * and layer when the pointer leaves, and decides whether drags may rotate the body freely. Tap,
 * drag and pinch handlers select parts (layer 8), rotate, move, scale or split the model, and push
 * undo records onto the right panel's list. Every input path stands down while the pointer is over
 * the GRUI canvas, a brush is active or IsReady is still false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using almevel;

public class Controller : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance, assigned in Awake. It is null until this component has awoken,
    /// and if several exist it refers to the one that awoke last.
    /// </summary>
    private static Controller instance;

    public Shader outLine;
    public Shader std;
    public Shader transparent;

    public GameObject CurrentModelObject;  // 当前整体人体的对象, 可能为身体 或者 具体人体中的某个组件
    /// <summary>
    /// Pivot OnDrag uses when it orbits the whole body with isUseBody false. It starts at the
    /// body's position and is recomputed from PopupPanelController after those rotations and after
    /// two-finger moves.
    /// </summary>
    public Vector3 CurrentRotatePos; // 当前人体的 RotatePos

    /// <summary>
    /// Objects tapped into the selection, each on layer 8 (for the skin, the renderers under "皮肤").
    /// Outside multi-select, OnTap clears the list before adding, so it then holds a single entry.
    /// </summary>
    public List<GameObject> CurrentSelectedObjestsList; // 当前选中的模型对象组件

    public GameObject body;
    public Animator BodyAnimator;
    public Canvas GRUI;
    /// <summary>
    /// Result list of the last GraphicRaycaster query made by CheckGUIRaycastObjects; when touches
    /// exist, it is the list for the last touch checked.
    /// </summary>
    private List<RaycastResult> hitUIResultList;
    public GameObject PopupPanel;
    public GameObject RightPanel;
    public GameObject LeftPanel;
    public Text LocalText;
    public Text TitleText;
    /// <summary>
    /// Stays false until the model and its colliders exist. For the prefab-loaded systems it is set
    /// only inside the load callback, so Update's hover logic and all gesture handlers ignore input
    /// until then.
    /// </summary>
    public bool IsReady = false;

    public float rg = 0.001f;
    /// <summary>
    /// Start can also set this to "妇产科讲解" or "妊娠系统讲解", which switches to a prefab-loaded model.
    /// </summary>
    public string ShowSystem = "循环系统"; // "循环系统", 或 "消化系统"

    public string TitleName = "心血管系统";

    /// <summary>
    /// Chooses the single-finger rotation mode in OnDrag when the body is the current model: true
    /// spins the body about its own pivot, false orbits it around CurrentRotatePos. Update rewrites
    /// this flag every frame.
    /// </summary>
    public bool isUseBody = true;

    public string bodyName = "xunhuanxiaohua";

    /// <summary>
    /// Index 1 is shown while the heart animation is stopped and index 0 while it plays;
    /// bofangClick tells the two states apart by comparing the button sprite against index 1.
    /// </summary>
    public Sprite[] BofangZantingSprites;
    public Button BofangAniamtionButton;
    public Button VideodataButton;
    public Button BackButton;

    /// <summary>
    /// Active while the heart animation plays, and used to place the animation button on screen;
    /// xinzangJing is the object shown while the animation is stopped.
    /// </summary>
    public GameObject xinzangDong;
    public GameObject xinzangJing;

    /// <summary>
    /// Length in seconds of the button fade run by bofangAniamtion.
    /// </summary>
    private float aniamtionTime = 2f;

    public RawImage VideoRawImage;

    public List<VideoClip> VideoClips;

    public InputField InputField;

    public Text MousePosText;

    public bool isVideoPlaying = false;


    /// <summary>
    /// Object currently hover-highlighted on layer 9 by Update, or null. An object that is already
    /// selected is not picked as a new hover target.
    /// </summary>
    public GameObject currentWaitSelectObject = null;

    /// <summary>
    /// True while a mouse button is held, which pauses hover raycasts until release; the flag is
    /// forced false whenever Update's input guard fails.
    /// </summary>
    private bool isMouseButtonDown = false;

    /// <summary>
    /// Seconds elapsed in the button fade. checkRayhitObj resets it to 0 on each frame the heart is
    /// hovered, which keeps the button visible.
    /// </summary>
    private float time = 0f;

    /// <summary>
    /// Handle of the current link in the self-restarting fade coroutine. Null means no fade is
    /// running, which is how checkRayhitObj knows to start one.
    /// </summary>
    private Coroutine anm = null;

    /// <summary>
    /// Records that bofangClick hid the "人体" child when the heart animation started, so stopping
    /// the animation re-shows that child only in that case.
    /// </summary>
    private bool canundorenti = false;

    private bool isBrushing = false; // 是否正在笔刷中..

    public bool isMultipleChoicing = false;

    private bool isSpliting = false; // 是否正在拆分中

    /// <summary>
    /// Exact name of the skin object. Layer changes for it are applied to every renderer under the
    /// body's "皮肤" child instead of to the object itself.
    /// </summary>
    public static string Pifu_skin = "Female_Body_Skin";

    // ==============================  捏捏的时候使用的, 不用管他..  ============================= //
    public bool isSearching = false;
    /// <summary>
    /// During a right-panel search, OnTap accepts a tap only on this object.
    /// </summary>
    public GameObject SearchedObject = null;
    /// <summary>
    /// Anchor OnPinch places at the pinch centre and parents to body, so the anchor scales and
    /// moves with the model.
    /// </summary>
    public GameObject pinchObj;

    /// <summary>
    /// Screen point at the centre of the pinch when it started; used to place pinchObj.
    /// </summary>
    private Vector3 screenPinchCenterPos;

    /// <summary>
    /// Screen position the pinch anchor should keep. It is set once when a pinch starts and
    /// compared with the anchor's current screen position on each update.
    /// </summary>
    private Vector3 preScreenPinchObjectPos;
    // ==========================================        ================================== //

    // 拆分
    private GameObject splitObj;

    /// <summary>
    /// World position splitObj had when the split drag began; it is stored in the type 4 undo
    /// record when the drag ends.
    /// </summary>
    private Vector3 prepos;



    /// <summary>
    /// Global access point; this class itself reads Instance.body in the mouse readout and in
    /// switchFuchanke.
    /// </summary>
    public static Controller Instance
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


        // SwitchName on the persistent "noDestory" object picks the system. Without that object,
        // or with an unlisted name, ShowSystem keeps its Inspector value.
        GameObject noDestoryObj = GameObject.Find("noDestory");
        if (noDestoryObj)
        {
            switch (noDestoryObj.GetComponent<NoDestoryController>().SwitchName)
            {
                case "心血管系统":
                    ShowSystem = "循环系统";
                    break;
                case "消化系统":
                    ShowSystem = "消化系统";
                    break;
                case "妇产科讲解":
                    ShowSystem = "妇产科讲解";
                    break;
                case "妊娠系统讲解":
                    ShowSystem = "妊娠系统讲解";
                    break;
            }
        }

        // TitleName is ShowSystem itself, except for "循环系统", whose title is "心血管系统". Any other
        // ShowSystem value leaves TitleName unchanged.
        if (ShowSystem == "消化系统")
        {
            TitleName = ShowSystem;
        }
        else if (ShowSystem == "循环系统")
        {
            TitleName = "心血管系统";
        }
        else if (ShowSystem == "妇产科讲解")
        {
            TitleName = ShowSystem;
        }
        else if (ShowSystem == "妊娠系统讲解")
        {
            TitleName = ShowSystem;
        }



        TitleText.text = TitleName;
        LocalText.text = string.Empty;

        // A fresh list on every start, so no selection is carried over from the Inspector.
        CurrentSelectedObjestsList = new List<GameObject>();

        // These are the shaders restored on parts when a highlight or selection is removed;
        // transparent is used for parts listed in PopupPanelController.TransparentObjectsList.
        std = Shader.Find("Standard");
        transparent = Shader.Find("Legacy Shaders/Transparent/Diffuse");

        // Played on the Inspector-assigned animator before the scene body may be destroyed below.
        BodyAnimator.Play("stop"); // 停止播放动画...

        PopupPanel.SetActive(false);

        BofangAniamtionButton.onClick.AddListener(delegate { bofangClick(); });

        // The scene body is destroyed at once and a prefab is loaded asynchronously in its place.
        // Until the callback runs, body and CurrentModelObject are null and IsReady stays false.
        if (ShowSystem == "妇产科讲解" || ShowSystem == "妊娠系统讲解") // 妇产科 或 妊娠系统
        {
            DestroyImmediate(body);
            body = null;
            CurrentModelObject = null;

            string resPath = "xitong/yunfu";
            if (ShowSystem == "妇产科讲解")
            {
                resPath = "xitong/nvxing";
            }
            AlmeVel.LoadResourcesAsync<GameObject>(resPath, delegate (float f, Object obj, ResourceRequest rr)
            {
                // If the load yields no object, nothing further happens, so IsReady remains false
                // and input stays disabled.
                if (obj)
                {
                    // 加载成功后 , 才能正常执行下面的代码...
                    GameObject commonModelObj = Instantiate((GameObject)obj);
                    CurrentModelObject = commonModelObj;
                    body = commonModelObj;
                    CurrentRotatePos = body.transform.position;

                    // Female_Body_Skin  皮肤

                    AlmeVel.Each(CurrentModelObject, true, delegate (AlmeVel.EachResult er)
                    {
                        MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                        if (mr)
                        {
                            bool isAddMeshCollider = true;
                            // Objects whose names start with "Female_Body" or contain "左眼" or "右眼"
                            // get no collider. The exception is the object named exactly
                            // Pifu_skin, which gets one when it has a MeshRenderer, so the skin
                            // can still be hovered and tapped.
                            if (er.item.name.StartsWith("Female_Body") || er.item.name.Contains("左眼") || er.item.name.Contains("右眼"))
                            {
                                isAddMeshCollider = false;
                            }
                            if (er.item.name == Pifu_skin) // 给皮肤添加  MeshCollider   MeshCollider
                            {
                                isAddMeshCollider = true;
                            }
                            if (isAddMeshCollider)
                            {
                                er.item.AddComponent<MeshCollider>();
                            }
                        }
                    });

                    IsReady = true;


                }
            });


        }
        else
        {
            // Only the child named after ShowSystem and the "人体" child stay active.
            // CurrentModelObject must already refer to the scene body here, because its children
            // are read directly.
            for (int i = 0; i < CurrentModelObject.transform.childCount; i++)
            {
                Transform child = CurrentModelObject.transform.GetChild(i);
                if (child.name == ShowSystem || child.name == "人体")
                {
                    if (!child.gameObject.activeSelf) child.gameObject.SetActive(true);
                }
                else
                {
                    if (child.gameObject.activeSelf) child.gameObject.SetActive(false);
                }
            }



            // Each item with a MeshRenderer gets a MeshCollider, except one named "皮肤" and those
            // whose names start with "Box".
            AlmeVel.Each(CurrentModelObject, true, delegate (AlmeVel.EachResult er)
            {
                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                if (mr && er.item.transform.name != "皮肤" && !er.item.name.StartsWith("Box")) // 只给 有模型材质的物体 添加一个碰撞器组件
                {
                    er.item.AddComponent<MeshCollider>();
                }
            });


            // In this branch the model is ready synchronously, so input is accepted from the first
            // Update.
            CurrentRotatePos = body.transform.position;
            IsReady = true;
        }



    }

    // Update is called once per frame
    void Update()
    {
        // Hover highlighting runs only when the model is ready, the right panel is not searching,
        // no brush is active and the pointer is off the UI; otherwise the button-held flag is
        // cleared.
        if (IsReady && !RightPanel.GetComponent<RightPanelControler>().isSearching && !isBrushing && !CheckGUIRaycastObjects())
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                isMouseButtonDown = true;
            }
            else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                isMouseButtonDown = false;
            }

            if (!isMouseButtonDown)  // 只有 当　当前没有点击屏幕时才能触发判断射线的选择..
            {
                // Looked up every frame, but used only when the hover object is the skin, whose
                // highlight covers every renderer under "皮肤" rather than only the object that
                // carries the collider.
                Transform skin = body.transform.Find("皮肤");

                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    // Only the "循环系统" view reacts to hovering the heart.
                    if (ShowSystem == "循环系统")
                    {
                        checkRayhitObj(hit.collider.gameObject);
                    }

                    // For a new hover target, the previous one is restored first unless it has
                    // since been selected, and then the hit object is moved to layer 9.
                    if (!CurrentSelectedObjestsList.Contains(hit.collider.gameObject) && hit.collider.gameObject != currentWaitSelectObject)
                    {
                        // 不包含当前被射线击中的物体  ( 如果当前选中物体, 即使射线击中, 暂时不处理 )

                        if (currentWaitSelectObject != null && !CurrentSelectedObjestsList.Contains(currentWaitSelectObject))
                        {
                            MeshRenderer currentWaitSelectObjectMr = currentWaitSelectObject.GetComponent<MeshRenderer>();

                            // Restoring a part gives each material the transparent shader if the
                            // popup lists the part as transparent, otherwise the Standard shader,
                            // and puts it back on layer 0. The same pattern recurs in OnTap and
                            // undoAllSelectedState.
                            if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(currentWaitSelectObject))
                            {
                                foreach (Material m in currentWaitSelectObjectMr.materials)
                                {
                                    if (m.shader != std) m.shader = std;
                                }

                            }
                            else
                            {
                                foreach (Material m in currentWaitSelectObjectMr.materials)
                                {
                                    if (m.shader != transparent)
                                    {
                                        m.shader = transparent;
                                    }
                                }
                            }

                            if (currentWaitSelectObject.name == Pifu_skin)
                            {
                                AlmeVel.Each(skin.gameObject, true, delegate (AlmeVel.EachResult er)
                                {
                                    MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                    if (mr)
                                    {
                                        er.item.layer = 0;
                                    }
                                });
                            }
                            else
                            {
                                currentWaitSelectObject.layer = 0;
                            }

                        }

                        currentWaitSelectObject = hit.collider.gameObject;

                        if (currentWaitSelectObject.name == Pifu_skin)
                        {
                            AlmeVel.Each(skin.gameObject, true, delegate (AlmeVel.EachResult er)
                            {
                                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    er.item.layer = 9;
                                }
                            });
                        }
                        else
                        {
                            currentWaitSelectObject.layer = 9;
                        }

                    }
                    else
                    if (!CurrentSelectedObjestsList.Contains(currentWaitSelectObject) && hit.collider.gameObject != currentWaitSelectObject && currentWaitSelectObject)
                    {
                        // Reached when the ray hits a selected object while a different,
                        // unselected object is hovered: that hover highlight is removed and no new
                        // one is set.
                        MeshRenderer currentWaitSelectObjectMr = currentWaitSelectObject.GetComponent<MeshRenderer>();

                        if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(currentWaitSelectObject))
                        {
                            foreach (Material m in currentWaitSelectObjectMr.materials)
                            {
                                if (m.shader != std) m.shader = std;
                            }

                        }
                        else
                        {
                            foreach (Material m in currentWaitSelectObjectMr.materials)
                            {
                                if (m.shader != transparent)
                                {
                                    m.shader = transparent;
                                }
                            }
                        }

                        if (currentWaitSelectObject.name == Pifu_skin)
                        {
                            AlmeVel.Each(skin.gameObject, true, delegate (AlmeVel.EachResult er)
                            {
                                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    er.item.layer = 0;
                                }
                            });
                        }
                        else
                        {
                            currentWaitSelectObject.layer = 0;
                        }

                        currentWaitSelectObject = null;
                    }

                }
                else
                {
                    // 当鼠标处于 中立状态时.. (没有射线击中对象)
                    if (currentWaitSelectObject != null && !CurrentSelectedObjestsList.Contains(currentWaitSelectObject))
                    {
                        // With nothing under the pointer, the hover object is restored and
                        // forgotten, unless it is selected.
                        MeshRenderer currentWaitSelectObjectMr = currentWaitSelectObject.GetComponent<MeshRenderer>();

                        if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(currentWaitSelectObject))
                        {
                            foreach (Material m in currentWaitSelectObjectMr.materials)
                            {
                                if (m.shader != std) m.shader = std;
                            }

                        }
                        else
                        {
                            foreach (Material m in currentWaitSelectObjectMr.materials)
                            {
                                if (m.shader != transparent)
                                {
                                    m.shader = transparent;
                                }
                            }
                        }
                        if (currentWaitSelectObject.name == Pifu_skin)
                        {
                            AlmeVel.Each(skin.gameObject, true, delegate (AlmeVel.EachResult er)
                            {
                                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    er.item.layer = 0;
                                }
                            });
                        }
                        else
                        {
                            currentWaitSelectObject.layer = 0;
                        }

                        currentWaitSelectObject = null;
                    }
                }
            }


        }
        else
        {
            isMouseButtonDown = false;
        }



        // 文字跟随鼠标 _______________________________________________________
        if (MousePosText.gameObject.activeSelf && MousePosText.transform.position != Input.mousePosition)
        {
            // The debug readout follows the cursor, offset 5 px right and 5 px down. It shows the
            // mouse position, the body position and the mouse projected to the body's depth
            // through AlmeVel.Instance.ScreenzToWorldz.
            MousePosText.transform.position = Input.mousePosition + new Vector3(5, -5, 0);

            // pos => 2d pos, pos2 => 3d pos
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 pos2 = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, Controller.Instance.body.transform.position.z)));

            string str1 = "鼠标位置:" + pos;
            string str2 = "模型位置:" + Controller.Instance.body.transform.position;
            string str3 = "鼠标转换到模型z的位置:" + pos2;

            MousePosText.text = str1 + "\n" + str2 + "\n" + str3;

        }
        // __________________________________________________________________________



        PopupPanelController ppc = PopupPanel.GetComponent<PopupPanelController>();
        // isUseBody becomes true only when bofangHidedObjectList, hidedObjectsList and
        // TransparentObjectsList are all null or empty, CurrentModelObject is null and the left
        // panel's switchedName is empty. Every other frame falls through and sets it false.
        if (ppc.bofangHidedObjectList == null || ppc.bofangHidedObjectList.Count == 0) // 如果有要动画播放的 下表骨骼列表, 禁止使用点击按钮来控制人体旋转..
        {
            if (ppc.hidedObjectsList == null || ppc.hidedObjectsList.Count == 0)
            {
                if (ppc.TransparentObjectsList == null || ppc.TransparentObjectsList.Count == 0)
                {
                    if (CurrentModelObject == null && LeftPanel.GetComponent<LeftPanelController>().switchedName == string.Empty)
                    {
                        if (!isUseBody)
                        {
                            isUseBody = true;
                        }

                        return;
                    }
                }
            }
        }

        // 其它情况就禁止使用按钮..
        if (isUseBody)
        {
            isUseBody = false;
        }
    }

    /// <summary>
    /// Called from Update's hover raycast in the "循环系统" view. When the hit object's parent or
    /// grandparent is named "心脏", it shows the animation button at full opacity and resets the fade
    /// timer. It starts the fade coroutine and places the button only when no fade is already
    /// running.
    /// </summary>
    void checkRayhitObj(GameObject obj)
    {
        string xinzangName = "心脏";
        bool isxinzang = false;
        // The grandparent is checked only when the parent is not named "心脏".
        if (obj.transform.parent.name == xinzangName)
        {
            isxinzang = true;
        }
        else
                    if (obj.transform.parent.parent.name == xinzangName)
        {
            isxinzang = true;
        }



        if (isxinzang)
        {
            if (!BofangAniamtionButton.gameObject.activeSelf) BofangAniamtionButton.gameObject.SetActive(true);

            BofangAniamtionButton.image.color = new Color(1f, 1f, 1f, 1f);



            if (anm == null)
            {
                // The button is placed 50 units above the screen position of xinzangDong only when
                // a new fade starts, so it stays put while the user keeps hovering.
                anm = StartCoroutine(bofangAniamtion());

                Vector3 pos = Camera.main.WorldToScreenPoint(xinzangDong.transform.position);
                BofangAniamtionButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x, pos.y + 50);
            }


            // Resetting time on each hover frame keeps alpha near 1. Once the pointer leaves the
            // heart, the button fades out over aniamtionTime seconds and then hides.
            time = 0f;
        }


    }




    /// <summary>
    /// Fades the animation button out one frame at a time. After waiting for the frame to end, it
    /// adds deltaTime to time, sets alpha to 1 - time / aniamtionTime and starts a fresh copy of
    /// itself. For example, with time at 1.5 of 2 seconds, alpha is 0.25. Once time exceeds
    /// aniamtionTime, the button returns to full alpha, is hidden, and anm becomes null.
    /// </summary>
    IEnumerator bofangAniamtion()
    {
        yield return new WaitForEndOfFrame();

        if (time <= aniamtionTime)
        {
            time += Time.deltaTime;

            float f = 1 - time / aniamtionTime;
            BofangAniamtionButton.image.color = new Color(1f, 1f, 1f, f < 0 ? 0:f);

            // Each frame runs in a new coroutine, so anm must be updated here for
            // StopCoroutine(anm) to stop the chain.
            anm = StartCoroutine(bofangAniamtion());
        }
        else
        {
            BofangAniamtionButton.image.color = new Color(1f, 1f, 1f, 1f);
            BofangAniamtionButton.gameObject.SetActive(false);

            anm = null;
        }
    }



    /// <summary>
    /// Toggles the heart animation. With sprite 1 showing, it swaps to xinzangDong, plays the
    /// animator's "xinzang" state, hides "人体" if it was showing, stops the fade so the button stays
    /// visible and switches to sprite 0. Otherwise it reverses each step, plays "stop" and restarts
    /// the fade.
    /// </summary>
    void bofangClick()
    {
        Debug.Log("===> 播放动画按钮被点击了!!");
        if (BofangAniamtionButton.image.sprite == BofangZantingSprites[1])
        {
            xinzangJing.SetActive(false);
            xinzangDong.SetActive(true);

            body.GetComponent<Animator>().Play("xinzang");

            GameObject renti = body.transform.Find("人体").gameObject;
            if (renti.activeSelf)
            {
                canundorenti = true;

                renti.SetActive(false);
            }

            // anm is left non-null here, so checkRayhitObj starts no other fade while the
            // animation plays; the else branch restarts it.
            StopCoroutine(anm);

            BofangAniamtionButton.image.sprite = BofangZantingSprites[0];
            BofangAniamtionButton.image.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            BofangAniamtionButton.image.sprite = BofangZantingSprites[1];

            xinzangJing.SetActive(true);
            xinzangDong.SetActive(false);

            body.GetComponent<Animator>().Play("stop");

            anm = StartCoroutine(bofangAniamtion());

            if (canundorenti == true) {
                canundorenti = false;
                body.transform.Find("人体").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Stops any running fade. If the animation button is visible, it also hides the button and
    /// resets it to full alpha and the stopped sprite, so the next click starts the animation
    /// again.
    /// </summary>
    public void showAll()
    {
        if (anm != null)
        {
            StopCoroutine(anm);
        }
        anm = null;
        if (BofangAniamtionButton.gameObject.activeSelf)
        {
            BofangAniamtionButton.gameObject.SetActive(false);
            BofangAniamtionButton.image.color = new Color(1f, 1f, 1f, 1f);
            BofangAniamtionButton.image.sprite = BofangZantingSprites[1];
        }
        
    }



    /// <summary>
    /// Clears every selection: each selected object gets its shader restored and its own layer set
    /// to 0, then the list is emptied. No undo record is added here, unlike an empty-space tap in
    /// OnTap.
    /// </summary>
    public void undoAllSelectedState()
    {
        if (CurrentSelectedObjestsList != null && CurrentSelectedObjestsList.Count != 0)
        {
            foreach (GameObject go in CurrentSelectedObjestsList)
            {
                MeshRenderer selectedObjectMr = go.GetComponent<MeshRenderer>();

                if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(go))
                {
                    foreach (Material m in selectedObjectMr.materials)
                    {
                        if (m.shader != std) m.shader = std;
                    }

                }
                else
                {
                    foreach (Material m in selectedObjectMr.materials)
                    {
                        if (m.shader != transparent)
                        {
                            m.shader = transparent;
                        }
                    }
                }

                go.layer = 0;
            }

            CurrentSelectedObjestsList.Clear();
        }
    }

    /// <summary>
    /// While true, Update skips hover highlighting and OnTap, OnDrag and OnPinch return
    /// immediately.
    /// </summary>
    public void OnBrushing(bool isBrush) // 是否正在笔刷工作中..
    {
        isBrushing = isBrush;
    }

    /// <summary>
    /// Read by OnTap: when true, taps add to the selection instead of replacing it.
    /// </summary>
    public void OnMultipleChoicing(bool isMultipleChoice) // 是否多选
    {
        isMultipleChoicing = isMultipleChoice;
    }

    /// <summary>
    /// Switches single-finger drags in OnDrag from rotating the body to moving the touched part.
    /// </summary>
    public void OnSpliting(bool isSplit) // 是否拆分
    {
        isSpliting = isSplit;
    }

    // CheckGUIRaycastObjects   UI没有操作时可以操作模型
    // Gestures  手势
    void OnPinch(PinchGesture gesture)
    {
        // 检查是否 是 UI层被执行... 是的话, 直接return..
        if (CheckGUIRaycastObjects() || isBrushing || !IsReady)
        {
            return;
        }

        // 如果当前 弹出层  存在的话.. 捏的时候隐藏..
        if (PopupPanel.activeSelf)
        {
            PopupPanel.SetActive(false);
        }


        // On start, the anchor pinchObj is placed in world space under the pinch centre at the
        // body's depth; being a child of body, it then follows the model's scale and position.
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // 1.获取手势 触控屏 中心点..
            if (Input.touchCount == 2)
            {
                // Midpoint of the two touches; with any other touch count, the mouse position is
                // used.
                screenPinchCenterPos = new Vector3((Input.touches[0].position.x + Input.touches[1].position.x) / 2, (Input.touches[0].position.y + Input.touches[1].position.y) / 2);
            }
            else 
            {
                // 电脑模式下..
                screenPinchCenterPos = Input.mousePosition;
            }




            // Parented to body only if it has no parent yet.
            if (pinchObj.transform.parent == null)
            {
                pinchObj.transform.SetParent(body.transform);
            }



            // 2. 把屏幕中心点 的2d坐标转换成 world点中心.. 同时设置 正在捏的 点的位置为这个中心位置
            pinchObj.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screenPinchCenterPos.x, screenPinchCenterPos.y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, body.transform.position.z)));



            preScreenPinchObjectPos = screenPinchCenterPos;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {

            // Any pinch update sets the right panel's canReShowModel to true, and OnDrag does the
            // same.
            if (!RightPanel.GetComponent<RightPanelControler>().canReShowModel)
            {
                RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
            }



            // ==> 1.设置 人体 的大小..
            float sc = body.transform.localScale.x;

            // Uniform scale grows by Delta times frame time and is clamped to at least 0.1. For
            // example, scale 1.0 with Delta 30 and deltaTime 0.02 gives 1.6.
            sc += gesture.Delta * Time.deltaTime;

            if (sc < 0.1f)
            {
                sc = 0.1f;
            }

            body.transform.localScale = new Vector3(sc, sc, sc);



            // ==> 2.将 人体 移动到 手指点的正确位置..
            Vector3 curScreenPinchObjectPos = Camera.main.WorldToScreenPoint(pinchObj.transform.position);

            // Scaling moves the child anchor on screen. Shifting the body's screen position by the
            // gap between the anchor's start and its current projection puts the anchor back under
            // the pinch centre: an anchor that started at (400,300) and now projects to (420,310)
            // moves the body by (-20,-10).
            Vector3 deltaScreenPinchObjectPos = preScreenPinchObjectPos - curScreenPinchObjectPos;

            Vector3 posPt = Camera.main.WorldToScreenPoint(body.transform.position);
            Vector3 realpos = posPt + deltaScreenPinchObjectPos;

            // Converting back to world space at the body's own depth keeps the body at the same
            // distance from the camera.
            body.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(realpos.x, realpos.y,AlmeVel.Instance.ScreenzToWorldz(Camera.main, body.transform.position.z))); // (屏幕2d转世界3d)   (3d人体的位置转换为屏幕2d位置之后在z的高度...)
        }



    }


    /// <summary>
    /// Tapping a part shows the popup near the tap. If the part was not already selected, the tap
    /// also highlights it on layer 8, makes it CurrentModelObject and records an undo entry of type
    /// 0. Tapping empty space records a type 1 entry with the old selection, restores every
    /// selected part, returns CurrentModelObject to body, hides the popup and clears the name
    /// label.
    /// </summary>
    void OnTap(TapGesture gesture) // 触摸点击屏幕的操作
    {
        // Only taps whose first finger has Index 0 are handled.
        if (gesture.Fingers[0].Index != 0)
        {
            return;
        }

        // 检查是否 是 UI层被执行... 是的话, 直接return..
        if (CheckGUIRaycastObjects() || isBrushing || !IsReady)
        {
            return;
        }



        if (gesture.Selection)
        {
            // 如果 搜索中 ==> 没有搜索 点击的物体, 信息不显示出来..
            if (RightPanel.GetComponent<RightPanelControler>().isSearching == true && gesture.Selection != SearchedObject)
            {
                // During a right-panel search, only the searched object can be tapped.
                return;
            }

            // 如果点击到一个目标物体后..
            PopupPanelController ppc = PopupPanel.GetComponent<PopupPanelController>();

            // 存不存在当前正在操作的目标模型对象中...
            if (CurrentSelectedObjestsList.Contains(gesture.Selection))
            {
                // Re-tapping a selected part only moves the popup, offset 5 right and 10 down from
                // the tap, and records no undo entry.
                ppc.SetPositionAndShow(new Vector2(gesture.Position.x + 5, gesture.Position.y - 10), gesture.Selection);

            }
            else
            {
                ppc.SetPositionAndShow(new Vector2(gesture.Position.x + 5, gesture.Position.y - 10), gesture.Selection);

                if (!isMultipleChoicing)
                { // 如果是多选的话，不执行，当不是多选，才执行...
                    // In single-select mode, only the first listed object is restored before the
                    // list is cleared.
                    if (CurrentSelectedObjestsList.Count != 0)
                    {
                        MeshRenderer selectedObjectMr = CurrentSelectedObjestsList[0].GetComponent<MeshRenderer>();
                        if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(CurrentSelectedObjestsList[0]))
                        {
                            foreach (Material m in selectedObjectMr.materials)
                            {
                                if (m.shader != std) m.shader = std;
                            }

                        }
                        else
                        {
                            foreach (Material m in selectedObjectMr.materials)
                            {
                                if (m.shader != transparent)
                                {
                                    m.shader = transparent;
                                }
                            }
                        }

                        if (CurrentSelectedObjestsList[0].name == Pifu_skin)
                        {
                            GameObject skin = body.transform.Find("皮肤").gameObject;

                            AlmeVel.Each(skin, true, delegate (AlmeVel.EachResult er)
                            {
                                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    er.item.layer = 0;
                                }
                            });
                        }
                        else
                        {
                            CurrentSelectedObjestsList[0].layer = 0;
                        }
                    }
                }



                if (!isMultipleChoicing)
                {
                    CurrentSelectedObjestsList.Clear();
                }
                CurrentSelectedObjestsList.Add(gesture.Selection);
                CurrentModelObject = gesture.Selection;



                LocalText.text = gesture.Selection.name;

                if (ShowSystem == "妇产科讲解" || ShowSystem == "妊娠系统讲解")
                {
                    // In the two prefab-based systems, parts under these bone groups are labelled
                    // as parent name, "--", then part name, and the Pifu_skin object is labelled
                    // "皮肤".
                    if (gesture.Selection.transform.parent.name == "下肢骨" ||
                        gesture.Selection.transform.parent.name == "右上肢骨" ||
                        gesture.Selection.transform.parent.name == "左上肢骨" ||
                        gesture.Selection.transform.parent.name == "胸廓")
                    {
                        LocalText.text = gesture.Selection.transform.parent.name + "--" + gesture.Selection.name;
                    }

                    if (gesture.Selection.name == Pifu_skin) // 皮肤
                    {
                        LocalText.text = "皮肤";
                    }
                }

                // Selected parts go to layer 8, while hover uses 9; for the skin, every renderer
                // under the "皮肤" child is moved instead.
                if (gesture.Selection.name == Pifu_skin)
                {
                    GameObject skin = body.transform.Find("皮肤").gameObject;

                    AlmeVel.Each(skin, true, delegate (AlmeVel.EachResult er)
                    {
                        MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                        if (mr)
                        {
                            er.item.layer = 8;
                        }
                    });
                }
                else
                {
                    gesture.Selection.layer = 8;
                }



                // The type 0 undo entry holds the one newly selected object and is appended to the
                // right panel's undoActionList.
                RightPanelControler.undoAction ua = new RightPanelControler.undoAction();
                ua.type = 0;
                ua.undoObjectList = new List<GameObject>();
                ua.undoObjectList.Add(gesture.Selection);
                RightPanel.GetComponent<RightPanelControler>().undoActionList.Add(ua);
            }
        }
        else
        {
            if (!CheckGUIRaycastObjects())
            {

                // The type 1 entry copies the whole selection before it is cleared, and it is
                // added even when the selection is empty.
                RightPanelControler.undoAction ua = new RightPanelControler.undoAction();
                ua.type = 1;
                ua.undoObjectList = new List<GameObject>();
                ua.undoObjectList.AddRange(CurrentSelectedObjestsList);
                RightPanel.GetComponent<RightPanelControler>().undoActionList.Add(ua);

                if (CurrentSelectedObjestsList.Count != 0)
                {
                    foreach (GameObject go in CurrentSelectedObjestsList)
                    {
                        MeshRenderer selectedObjectMr = go.GetComponent<MeshRenderer>();

                        if (!PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(go))
                        {
                            foreach (Material m in selectedObjectMr.materials)
                            {
                                if (m.shader != std) m.shader = std;
                            }

                        }
                        else
                        {
                            foreach (Material m in selectedObjectMr.materials)
                            {
                                if (m.shader != transparent)
                                {
                                    m.shader = transparent;
                                }
                            }
                        }
                        if (go.name == Pifu_skin)
                        {
                            GameObject skin = body.transform.Find("皮肤").gameObject;

                            AlmeVel.Each(skin, true, delegate (AlmeVel.EachResult er)
                            {
                                MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    er.item.layer = 0;
                                }
                            });
                        }
                        else
                        {
                            go.layer = 0;
                        }
                    }
                    CurrentSelectedObjestsList.Clear();
                }

                // With nothing selected, single-finger drags rotate the whole body again.
                CurrentModelObject = body;

                if (PopupPanel.activeSelf)
                {
                    PopupPanel.SetActive(false);
                }

                if (LocalText.text != string.Empty)
                {
                    LocalText.text = string.Empty;
                }
            }
        }
    }


    /// <summary>
    /// Applies the same guards as OnTap, then hides the popup. A drag whose first finger has Index
    /// 0 rotates the model, or in split mode moves one part. Index 1 during the update phase moves
    /// the whole body and recomputes CurrentRotatePos.
    /// </summary>
    void OnDrag(DragGesture gesture) // 触摸屏拖动的操作
    {
        // 检查是否 是 UI层被执行... 是的话, 直接return..
        if (CheckGUIRaycastObjects() || isBrushing || !IsReady)
        {
            return;
        }



        // 如果当前 弹出层  存在的话.. 拖动的时候隐藏..
        if (PopupPanel.activeSelf)
        {
            PopupPanel.SetActive(false);
        }


        if (!RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }




        if (gesture.Fingers[0].Index == 0) // 单指拖动
        {
            if (!isSpliting)
            {
                // The rotation angle is DeltaMove times frame time times speed: a DeltaMove.x of
                // 50 at deltaTime 0.02 turns the body -10 degrees about world up.
                float speed = 10f;
                if (CurrentModelObject == body)
                {
                    if (isUseBody)
                    {
                        // Rotate without a point turns the body about its own pivot: vertical
                        // drags turn it around world X and horizontal drags around world Y.
                        body.transform.Rotate(gesture.DeltaMove.y * Time.deltaTime * speed, -gesture.DeltaMove.x * Time.deltaTime * speed, 0, Space.World);
                    }
                    else
                    {
                        // The body orbits CurrentRotatePos. Afterwards the pivot is recomputed
                        // from getRotatePos, using the depth ScreenzToWorldz gives for the z
                        // midway between ppc.minz and ppc.maxz (minz 2 and maxz 6 give 4), and the
                        // centre marker follows it if shown.
                        body.transform.RotateAround(CurrentRotatePos, Vector3.up, -gesture.DeltaMove.x * Time.deltaTime * speed);
                        body.transform.RotateAround(CurrentRotatePos, Vector3.right, gesture.DeltaMove.y * Time.deltaTime * speed);


                        PopupPanelController ppc = PopupPanel.GetComponent<PopupPanelController>();
                        Vector2 rotatepos = ppc.getRotatePos();
                        if (ppc.ModelCenterPosImage.gameObject.activeSelf)
                        {
                            ppc.ModelCenterPosImage.transform.position = rotatepos;
                        }

                        CurrentRotatePos = Camera.main.ScreenToWorldPoint(new Vector3(rotatepos.x, rotatepos.y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, (ppc.maxz - ppc.minz) / 2 + ppc.minz)));
                    }

                }
                else
                {
                    // With a part selected, the whole body orbits that part's position.
                    body.transform.RotateAround(CurrentModelObject.transform.position, Vector3.up, -gesture.DeltaMove.x * Time.deltaTime * speed);
                    body.transform.RotateAround(CurrentModelObject.transform.position, Vector3.right, gesture.DeltaMove.y * Time.deltaTime * speed);
                }
            }
            else
            {
                // 当手指开始 在 屏幕上移动时.. 执行拆分 的作用.
                if (gesture.Phase == ContinuousGesturePhase.Started)
                {
                    // gesture.Selection may be null; then the drag moves nothing and no undo entry
                    // is made.
                    splitObj = gesture.Selection;

                    if (splitObj)
                        prepos = splitObj.transform.position;
                }
                else if (gesture.Phase == ContinuousGesturePhase.Updated)
                {
                    if (splitObj)
                    {
                        // The split part moves in world X and Y at 0.2 times DeltaMove per second,
                        // the same rate as two-finger body moves.
                        splitObj.transform.Translate(new Vector3(gesture.DeltaMove.x * Time.deltaTime * 0.2f, gesture.DeltaMove.y * Time.deltaTime * 0.2f, 0), Space.World);
                    }
                }
                else if (gesture.Phase == ContinuousGesturePhase.Ended)
                {

                    if (splitObj)
                    {
                        // The type 4 undo entry keeps the part and its position from before the
                        // drag.
                        RightPanelControler.undoAction ua = new RightPanelControler.undoAction();
                        ua.type = 4;
                        ua.undoObjectList = new List<GameObject>();
                        ua.undoObjectList.Add(splitObj);
                        ua.pos = prepos;
                        RightPanel.GetComponent<RightPanelControler>().undoActionList.Add(ua);
                    }

                    splitObj = null;
                }
            }

        }
        else if (gesture.Fingers[0].Index == 1 && gesture.Phase == ContinuousGesturePhase.Updated) // 双指拖动
        {
            // Translate ==> 转移物体..
            body.transform.Translate(new Vector3(gesture.DeltaMove.x * Time.deltaTime * 0.2f, gesture.DeltaMove.y * Time.deltaTime * 0.2f, 0), Space.World);

            // Moving the body shifts the pivot, so CurrentRotatePos is recomputed the same way as
            // in the orbit branch.
            PopupPanelController ppc = PopupPanel.GetComponent<PopupPanelController>();

            Vector2 rotatepos = ppc.getRotatePos();
            if (ppc.ModelCenterPosImage.gameObject.activeSelf)
            {
                ppc.ModelCenterPosImage.transform.position = rotatepos;
            }

            CurrentRotatePos = Camera.main.ScreenToWorldPoint(new Vector3(rotatepos.x, rotatepos.y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, (ppc.maxz - ppc.minz) / 2 + ppc.minz)));
        }

    }

    /// <summary>
    /// Reports whether the pointer or any touch is over a graphic of the GRUI canvas, using its
    /// GraphicRaycaster. The mouse position is tested first, then each touch until one hits, and
    /// hitUIResultList keeps the last list examined. Update's hover logic and every gesture handler
    /// stand down when it returns true.
    /// </summary>
    public bool CheckGUIRaycastObjects()
    {
        bool isPass = false;

        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();

        GRUI.GetComponent<GraphicRaycaster>().Raycast(eventData, list);

        hitUIResultList = list;

        if (list.Count > 0)
        {
            isPass = true;
        }

        if (Input.touchCount != 0)
        {
            // 手机模拟 屏幕
            foreach (Touch touch in Input.touches)
            {
                eventData = new PointerEventData(EventSystem.current);
                eventData.pressPosition = touch.position;
                eventData.position = touch.position;

                list = new List<RaycastResult>();
                GRUI.GetComponent<GraphicRaycaster>().Raycast(eventData, list);

                hitUIResultList = list;

                if (list.Count > 0)
                {
                    isPass = true;
                    break;
                }
            }
        }


        return isPass;
    }



    /// <summary>
    /// Coroutine that waits until the end of the current frame, then turns body 180 degrees about
    /// its Y axis. It must be run with StartCoroutine, and it reaches body through Instance.
    /// </summary>
    public IEnumerator switchFuchanke()
    {
        yield return new WaitForEndOfFrame();

        Instance.body.transform.Rotate(new Vector3(0, 180f, 0));
    }

}
