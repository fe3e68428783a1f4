/*
 * Runs the popup menu that appears beside a tapped part of the body model, with buttons to hide
 * the selected parts, make them see-through, or play a video about the tapped part.
 * SetPositionAndShow places the panel, stores tapName and decides whether the video button is
 * visible. The button handlers then act on Controller.Instance.CurrentSelectedObjestsList, add an
 * entry to the right panel's undoActionList and close the panel one frame later through hideSelf.
 * Parts made transparent, hidden, or hidden for a video are kept in TransparentObjectsList,
 * hidedObjectsList and bofangHidedObjectList, and getRotatePos leaves all three out when it finds
 * the screen centre of the visible model. Update resizes the panel, its buttons and their font to
 * the current screen height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Runtime.InteropServices;
using UnityEngine.Video;
using almevel;

public class PopupPanelController : MonoBehaviour
{
    public Button HideButton;
    public Button TransparentButton;
    public Button ShowVideoButton;
    /// <summary>
    /// Fresh lists are assigned to this and hidedObjectsList in Start, so anything set in the
    /// Inspector is dropped and both start empty.
    /// </summary>
    public List<GameObject> TransparentObjectsList;
    public List<GameObject> hidedObjectsList;
    public GameObject[] NeedHideUIs;
    /// <summary>
    /// When this image is active, getRotatePos moves it to the computed model centre.
    /// </summary>
    public Image ModelCenterPosImage;
    /// <summary>
    /// minz and maxz hold the smallest and largest world z of the object pivots counted by the last
    /// getRotatePos call; they are written only as a side effect of that call.
    /// </summary>
    public float minz;
    public float maxz;
    /// <summary>
    /// Holds objects switched off by handleXunhuanClip for a video, and those objects are switched
    /// back on at the start of its next call. The other clip handlers clear the list without
    /// reactivating anything.
    /// </summary>
    public List<GameObject> bofangHidedObjectList;
    /// <summary>
    /// Holds the name of the last tapped object, written by SetPositionAndShow; showVideoClick
    /// needs it to be non-empty and picks the clip from it.
    /// </summary>
    public string tapName;
    /// <summary>
    /// Bound to a function linked into the player build; showVideoClick calls it only on WebGL,
    /// passing the same index it used into VideoClips plus the clip's pixel width and height.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "VideoPlay")]
    extern static private void VideoPlay(int index, int width, int height);
    // Use this for initialization
    void Start()
    {
        TransparentObjectsList = new List<GameObject>();
        hidedObjectsList = new List<GameObject>();
        // Each button has exactly one handler, added once here, so Start must run before any click
        // is handled.
        HideButton.onClick.AddListener(hide);
        TransparentButton.onClick.AddListener(transparent);
        ShowVideoButton.onClick.AddListener(showVideoClick);
    }

    /// <summary>
    /// Walks the shown system's part of the model and joins the screen rectangles of every
    /// pickable, visible part into one rectangle, returning its centre and recording minz and maxz
    /// on the way. If nothing qualifies, the rectangle stays all zero and the result is (0,0).
    /// </summary>
    public Vector2 getRotatePos()
    {
        // Fixed child indices pick the subtree for the first two system names, so reordering the
        // body hierarchy changes which parts are measured; any other system measures the whole
        // body.
        GameObject model = Controller.Instance.body;
        if (Controller.Instance.ShowSystem == "循环系统")
        {
            model = model.transform.GetChild(0).GetChild(1).gameObject;
        }
        else if (Controller.Instance.ShowSystem == "消化系统")
        {
            model = model.transform.GetChild(2).gameObject;
        }
        // An all-zero Rect marks that nothing has been added yet: the first qualifying object
        // replaces it outright, and later objects only widen it.
        Rect rect = new Rect(0, 0, 0, 0);
        AlmeVel.Each(model, true, er =>
        {
            GameObject obj = er.item;
            MeshCollider meshCollider = obj.GetComponent<MeshCollider>();
            // Only objects with a MeshCollider, which are the ones that can be tapped, take part.
            if (meshCollider)
            {
                bool canAdd = true;
                LeftPanelController left = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
                // While the left panel has a part switched in (non-empty switchedName), only
                // objects in its SwitchedEnabledObjectList count.
                if (left.switchedName != string.Empty)
                {
                    canAdd = left.SwitchedEnabledObjectList.Contains(obj);
                }
                // Parts that are transparent, hidden, or hidden for a video are left out, so the
                // centre follows only what is actually drawn.
                if (canAdd && !TransparentObjectsList.Contains(obj) && !hidedObjectsList.Contains(obj) && !bofangHidedObjectList.Contains(obj))
                {
                    // Gives the screen rectangle covering this object's renderer bounds, which is
                    // then merged into rect.
                    Rect tempRect = AlmeVel.boundsToScreenRect(obj.GetComponent<MeshRenderer>().bounds);
                    if (rect == new Rect(0, 0, 0, 0))
                    {
                        minz = obj.transform.position.z;
                        maxz = obj.transform.position.z;
                        rect = tempRect;
                    }
                    else
                    {
                        // The min edges are moved first, with width or height recomputed so the
                        // max edge stays put. Then the max edges are moved by resizing from the
                        // new min. Example: rect x 10..30, y 10..30 and tempRect x 5..25, y 15..40
                        // becomes x 5..30, then y 10..40.
                        if (rect.min.x > tempRect.min.x)
                        {
                            rect = new Rect(tempRect.min.x, rect.min.y, (rect.max.x - tempRect.min.x), rect.height);
                        }
                        if (rect.min.y > tempRect.min.y)
                        {
                            rect = new Rect(rect.min.x, tempRect.min.y, rect.width, (rect.max.y - tempRect.min.y));
                        }
                        if (rect.max.x < tempRect.max.x)
                        {
                            // Setting size keeps rect.min fixed and moves only the max corner.
                            rect.size = new Vector2(tempRect.max.x - rect.min.x, rect.height);
                        }
                        if (rect.max.y < tempRect.max.y)
                        {
                            rect.size = new Vector2(rect.width, tempRect.max.y - rect.min.y);
                        }

                        // The depth range uses pivot positions rather than bounds, so a large part
                        // with a near pivot may extend past minz or maxz.
                        if (minz > obj.transform.position.z)
                        {
                            minz = obj.transform.position.z;
                        }
                        if (maxz < obj.transform.position.z)
                        {
                            maxz = obj.transform.position.z;
                        }
                    }
                }
                else if (canAdd)
                {
                    minz = obj.transform.position.z;
                    maxz = obj.transform.position.z;
                    int needhideCount = 0;
                    foreach (GameObject go in left.SwitchedEnabledObjectList)
                    {
                        if (TransparentObjectsList.Contains(go))
                        {
                            needhideCount++;
                        }
                        if (minz > go.transform.position.z)
                        {
                            minz = go.transform.position.z;
                        }
                        if (maxz < go.transform.position.z)
                        {
                            maxz = go.transform.position.z;
                        }
                    }
                    // When every switched object is transparent, rect becomes the full screen, so
                    // the centre is the screen centre, e.g. (960,540) at 1920x1080. An empty
                    // switched list also matches, since 0 equals 0.
                    if (needhideCount == left.SwitchedEnabledObjectList.Count)
                    {
                        rect = new Rect(0, 0, Screen.width, Screen.height);
                    }
                }
            }
        });
        if (ModelCenterPosImage.gameObject.activeSelf)
        {
            ModelCenterPosImage.transform.position = rect.center;
        }
        // Rect.center is the midpoint of min and max; for the untouched zero rect this is (0,0).
        return rect.center;
    }

	/// <summary>
	/// Hides every selected part, stores an undo entry with a copy of the selection, appends the
	/// parts to hidedObjectsList, clears the selection and closes the popup.
	/// </summary>
	void hide()
    {
        // Sets canReShowModel on the right panel whenever something is hidden; the flag is only
        // written when it is false.
        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }
        RightPanelControler.undoAction action = new RightPanelControler.undoAction();
        // Type 3 is the code stored for a hide; transparent stores 2 for the same list.
        action.type = 3;
        action.undoObjectList = new List<GameObject>();
        // AddRange copies the references into the new list, so clearing the selection below does
        // not empty this undo entry.
        action.undoObjectList.AddRange(Controller.Instance.CurrentSelectedObjestsList);
        Controller.Instance.RightPanel.GetComponent<RightPanelControler>().undoActionList.Add(action);
        foreach (GameObject go in Controller.Instance.CurrentSelectedObjestsList)
        {
            
            // For the skin, the "皮肤" child of the body is switched off instead of the selected
            // object. Its MeshCollider is also destroyed, so getRotatePos, which requires a
            // collider, no longer counts it.
            if (go.name == Controller.Pifu_skin)
            {
                Controller.Instance.body.transform.Find("皮肤").gameObject.SetActive(false);
                Destroy(go.GetComponent<MeshCollider>());
            }
            else
            {
                go.SetActive(false);
            }
        }
        // This must run before the selection is cleared, or nothing would be recorded.
        hidedObjectsList.AddRange(Controller.Instance.CurrentSelectedObjestsList);
        Controller.Instance.CurrentSelectedObjestsList.Clear();
        Controller.Instance.LocalText.text = string.Empty;
        // The current model goes back to the whole body and the popup closes at the end of the
        // frame.
        Controller.Instance.CurrentModelObject = Controller.Instance.body;
        StartCoroutine(hideSelf());
    }
    /// <summary>
    /// Makes every selected part see-through by switching each of its materials to
    /// Controller.Instance.transparent and setting alpha to 0.15 while keeping the colour, then
    /// records them and an undo entry of type 2.
    /// </summary>
    void transparent()
    {

        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }
        foreach (GameObject go in Controller.Instance.CurrentSelectedObjestsList)
        {
            if (go.name == Controller.Pifu_skin)
            {
                // For the skin, the sibling named "眼睛" is hidden and the skin collider removed,
                // and then every renderer under the body's "皮肤" subtree is faded, not just the
                // tapped object.
                go.transform.parent.Find("眼睛").gameObject.SetActive(false);
                Destroy(go.GetComponent<MeshCollider>());
                AlmeVel.Each(Controller.Instance.body.transform.Find("皮肤").gameObject, true, er =>
                {
                    MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                    if (mr)
                    {
                        for (int i = 0; i < mr.materials.Length; i++)
                        {
                            // Reading Renderer.materials gives this renderer its own material
                            // instances, so the change does not affect other objects that share
                            // the original materials.
                            Material mtl = mr.materials[i];
                            if (mtl.shader != Controller.Instance.transparent)
                            {
                                mtl.shader = Controller.Instance.transparent;
                            }
                            Color color = mtl.GetColor("_Color");
                            // Only alpha changes, so (1, 0.8, 0.7, 1) becomes (1, 0.8, 0.7, 0.15);
                            // the effect depends on the transparent shader reading _Color's alpha.
                            mtl.SetColor("_Color", new Color(color.r, color.g, color.b, 0.15f));
                        }
                    }
                });
            }
            else
            {
                MeshRenderer mr = go.GetComponent<MeshRenderer>();
                foreach (Material mtl in mr.materials)
                {
                    if (mtl.shader != Controller.Instance.transparent)
                    {
                        mtl.shader = Controller.Instance.transparent;
                    }
                    Color color = mtl.GetColor("_Color");
                    mtl.SetColor("_Color", new Color(color.r, color.g, color.b, 0.15f));
                }
            }
            // Each processed object is moved to layer 0, Unity's Default layer.
            go.layer = 0;
        }
        // The selection is copied into TransparentObjectsList and into the undo entry before it is
        // cleared below.
        TransparentObjectsList.AddRange(Controller.Instance.CurrentSelectedObjestsList);
        RightPanelControler.undoAction action = new RightPanelControler.undoAction();
        action.type = 2;
        action.undoObjectList = new List<GameObject>();
        action.undoObjectList.AddRange(Controller.Instance.CurrentSelectedObjestsList);
        Controller.Instance.RightPanel.GetComponent<RightPanelControler>().undoActionList.Add(action);
        Controller.Instance.CurrentSelectedObjestsList.Clear();
        Controller.Instance.CurrentModelObject = Controller.Instance.body;
        Controller.Instance.LocalText.text = string.Empty;
        StartCoroutine(hideSelf());
    }

    /// <summary>
    /// Deactivation waits until the end of the frame in which the button was clicked. Because the
    /// coroutine runs on this object, deactivating is its last step and nothing after it is lost.
    /// </summary>
    IEnumerator hideSelf()
    {
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the video for tapName: hides the listed UI, closes the popup, shows and sizes the
    /// video image, stops any running clip, chooses a clip index from ShowSystem and tapName, and
    /// lets a per-system handler pose the body model. It then plays the clip through
    /// VideoController, or through the native VideoPlay call on WebGL.
    /// </summary>
    public void showVideoClick()
    {
        if (tapName != null && tapName.Length > 0)
        {
            Debug.Log("===> 点击播放视频");
            foreach (GameObject go in NeedHideUIs)
            {
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
            if (gameObject.activeSelf)
            {
                StartCoroutine(hideSelf());
            }
            Controller.Instance.VideoRawImage.gameObject.SetActive(true);
            // The video image is a square 20 px from its anchor, sized to half the screen width
            // minus 40 px and capped at the screen height. For 1920x1080 it is 960-40=920, so
            // 920x920; for 3000x1000, 1460 is capped to 1000.
            int space = 20;
            Controller.Instance.VideoRawImage.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(space, 0, 0);
            float width = Screen.width / 2f - space * 2;
            if (width > Screen.height)
            {
                width = Screen.height;
            }
            Controller.Instance.VideoRawImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, width);
            
            VideoPlayer vp = Controller.Instance.VideoRawImage.GetComponent<VideoController>().VideoPlayer;
            if (vp.isPlaying)
            {
                vp.Stop();
            }
            // In every branch, index equals the VideoClips slot assigned, because it is what
            // VideoPlay receives on WebGL.
            int index = 0;
            // For the first system name, the checks run in order, so a name containing both "瓣"
            // and "动脉" gets clip 0. If no check matches, vp.clip keeps whatever it held before.
            if (Controller.Instance.ShowSystem == "循环系统")
            {
                if (tapName.Contains("瓣"))
                {
                    index = 0;
                    vp.clip = Controller.Instance.VideoClips[0];
                    handleXunhuanClip(false);
                }
                else if (tapName.Contains("动脉") || tapName.Contains("静脉") || tapName.Contains("血液循环"))
                {
                    index = 1;
                    vp.clip = Controller.Instance.VideoClips[1];
                    handleXunhuanClip(true);
                }
                else if (tapName.Contains("乳"))
                {
                    handleXunhuanClip(false);
                   index = 0;
                   vp.clip = Controller.Instance.VideoClips[0];
                }
            }
            else if(Controller.Instance.ShowSystem == "消化系统")
            {
                index = 2;
                vp.clip = Controller.Instance.VideoClips[2];
                handleXiaohuaClip(vp.clip);
            }
            else if (Controller.Instance.ShowSystem == "妇产科讲解")
            {
                index = 3;
                vp.clip = Controller.Instance.VideoClips[3];
                handleFuchankeClip();
            }
            else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
            {
                // The clip is reset first, so a tapName matching no rule leaves it null. The
                // handler then skips positioning, and nothing is played outside WebGL.
                vp.clip = null;
                // "受精卵" is tested before "受精" because every name containing the first also
                // contains the second.
                if (tapName.Contains("受精卵"))
                {
                    index = 5;
                    vp.clip = Controller.Instance.VideoClips[5];
                }
                else if(tapName.Contains("受精") || tapName == "生殖系统")
                {
                    index = 4;
                    vp.clip = Controller.Instance.VideoClips[4];
                
                }
                else if (tapName.Contains("_1") || tapName == "胎儿" || tapName == "胎盘" || tapName == "脐带")
                {
                    index = 6;
                    vp.clip = Controller.Instance.VideoClips[6];
                }
                else if (tapName.Contains("_2"))
                {
                    index = 7;
                    vp.clip = Controller.Instance.VideoClips[7];
                }
                handleRenshenClip(vp.clip);
            }
            // The flag is set even when no clip was chosen.
            Controller.Instance.isVideoPlaying = true;
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                if (vp.clip)
                {
                    // Sends the clip's first audio track to the AudioSource on the player object.
                    vp.SetTargetAudioSource(0, vp.GetComponent<AudioSource>());
                    Controller.Instance.TitleText.text = vp.clip.name;
                    // The clip's pixel size is passed to SetSize before playback starts.
                    Vector2 videoPlayerSize = new Vector2(vp.clip.width, vp.clip.height);
                    Controller.Instance.VideoRawImage.GetComponent<VideoController>().SetSize(videoPlayerSize);
                    Controller.Instance.VideoRawImage.GetComponent<VideoController>().Play();
                }
            }
            else
            {
                // On WebGL the in-engine image is hidden again and playback is handed to the
                // native VideoPlay call.
                Controller.Instance.VideoRawImage.gameObject.SetActive(false);
                Controller.Instance.TitleText.text = vp.clip.name;
                Debug.Log("debug ==> src:video/" + vp.clip.name + " w:" + vp.clip.width + " h:" + vp.clip.height);
                VideoPlay(index, (int)vp.clip.width, (int)vp.clip.height);
            }
        }
        else
        {
            Debug.Log("===> tapName不存在！");
        }
    }
    /// <summary>
    /// Returns the title text, which showVideoClick sets to the last played clip's name; it is not
    /// checked against any current clip.
    /// </summary>
    public string GetClipName()
    {
        return Controller.Instance.TitleText.text;
    }
    /// <summary>
    /// Restores objects hidden for an earlier video, resets rotation and hides the "人体" subtree.
    /// With isXunhuan false it also hides the circulatory children after the first and several
    /// fixed heart children, keeping the heart in view. Only objects that were active are hidden
    /// and recorded, so the next call re-enables exactly those and nothing that was off already.
    /// </summary>
    private void handleXunhuanClip(bool isXunhuan)
    {
        if (bofangHidedObjectList == null)
        {
            bofangHidedObjectList = new List<GameObject>();
        }
        else if (bofangHidedObjectList.Count > 0)
        {
            foreach (GameObject go in bofangHidedObjectList)
            {
                go.SetActive(true);
            }
            bofangHidedObjectList.Clear();
        }

        GameObject bodyModel = Controller.Instance.body;
        bodyModel.transform.rotation = Quaternion.identity;
        GameObject rentiObj = bodyModel.transform.Find("人体").gameObject;
        if (isXunhuan)
        {
            if (rentiObj.activeSelf)
            {
                rentiObj.SetActive(false);
                bofangHidedObjectList.Add(rentiObj);
            }   
        }
        else
        {
            if (rentiObj.activeSelf)
            {
                rentiObj.SetActive(false);
                bofangHidedObjectList.Add(rentiObj);
            }
            Transform XunHuanTransform = bodyModel.transform.GetChild(0).GetChild(1);

            // The loop starts at 1, so child 0, which holds the heart found below, stays visible.
            for (int i = 1; i < XunHuanTransform.childCount; i++)
            {
                GameObject go = XunHuanTransform.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                    bofangHidedObjectList.Add(go);
                }
            }

            Transform xinzangTransform = bodyModel.transform.GetChild(0).GetChild(1).GetChild(0).Find("心脏");
            // The current model becomes the heart.
            Controller.Instance.CurrentModelObject = xinzangTransform.gameObject;
            GameObject dongmai = xinzangTransform.Find("动脉").GetChild(0).gameObject;
            if (dongmai.activeSelf)
            {
                dongmai.SetActive(false);
                bofangHidedObjectList.Add(dongmai);
            }
            GameObject jingmai_mei = xinzangTransform.Find("静脉").GetChild(1).gameObject;
            if (jingmai_mei.activeSelf)
            {
                jingmai_mei.SetActive(false);
                bofangHidedObjectList.Add(jingmai_mei);
            }
            // Children 8, 19 and 23 are picked by position, so changing the heart's child order
            // changes what the video view hides.
            GameObject laguan = xinzangTransform.GetChild(8).gameObject;
            if (laguan.activeSelf)
            {
                laguan.SetActive(false);
                bofangHidedObjectList.Add(laguan);
            }
            GameObject shuguan = xinzangTransform.GetChild(19).gameObject;
            if (shuguan.activeSelf)
            {
                shuguan.SetActive(false);
                bofangHidedObjectList.Add(shuguan);
            }
            shuguan = xinzangTransform.GetChild(23).gameObject;
            if (shuguan.activeSelf)
            {
                shuguan.SetActive(false);
                bofangHidedObjectList.Add(shuguan);
            }
        }
        LeftPanelController left = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
        // The circulation clip zooms to scale 7 only when the switched part is "心脏"; otherwise it
        // uses scale 2. Every other clip in this handler uses scale 7 with the same offset.
        if (isXunhuan)
        {
            if (left.switchedName == "心脏")
            {
                bodyModel.transform.localScale = new Vector3(7, 7, 7);
                bodyModel.transform.position = new Vector3(-0.5f, -2.5f, -8f);
            }
            else
            {
                bodyModel.transform.localScale = new Vector3(2, 2, 2);
                bodyModel.transform.position = new Vector3(-0.5f, 0, -8);
            }
        }
        else
        {
            bodyModel.transform.localScale = new Vector3(7, 7, 7);
            bodyModel.transform.position = new Vector3(-0.5f, -2.5f, -8f);
        }
    }
    /// <summary>
    /// Poses the body for the clip at index 2 by looking up the left panel's switched part, or by
    /// centring the whole body horizontally on the screen's left half when nothing is switched. It
    /// clears bofangHidedObjectList without reactivating its objects.
    /// </summary>
    private void handleXiaohuaClip(VideoClip clip)
    {
        if (bofangHidedObjectList == null)
        {
            bofangHidedObjectList = new List<GameObject>();
        }
        else
        {
            bofangHidedObjectList.Clear();
        }
        GameObject bodyModel = Controller.Instance.body;

        LeftPanelController left = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
        // The point used is the horizontal centre of the left half at mid height, e.g. (480,540)
        // on 1920x1080, projected to the model's depth through ScreenzToWorldz.
        float x = Screen.width / 4f;
        float y = Screen.height / 2f;
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(x, y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, bodyModel.transform.position.z)));
        bodyModel.transform.rotation = Quaternion.identity;
        if (left.switchedName != string.Empty)
        {
            // A switched name not listed here leaves position and scale as they were; only the
            // rotation reset applies.
            switch (left.switchedName)
            {
                case "肝":
                    bodyModel.transform.position = new Vector3(-0.5f, -1.5f, -8f);
                    bodyModel.transform.localScale = new Vector3(7, 7, 7);
                    break;
                case "胆囊":
                    bodyModel.transform.position = new Vector3(0.5f, -5f, -8f);
                    bodyModel.transform.localScale = new Vector3(20, 20, 20);
                    break;
                case "胃":
                    bodyModel.transform.position = new Vector3(-0.9f, -2.5f, -8f);
                    bodyModel.transform.localScale = new Vector3(11, 11, 11);
                    break;
                case "消化腺":
                    bodyModel.transform.position = new Vector3(-0.5f, -0.5f, -8f);
                    bodyModel.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                    break;
                case "大肠":
                    bodyModel.transform.position = new Vector3(-0.5f, 0f, -8f);
                    bodyModel.transform.localScale = new Vector3(5, 5, 5);
                    break;
                case "小肠":
                    bodyModel.transform.position = new Vector3(-0.5f, -0.5f, -8f);
                    bodyModel.transform.localScale = new Vector3(7, 7, 7);
                    break;
            }
        }
        else
        {
            // This fixes y and z, and the next line replaces only x with the projected point,
            // putting the body centre under the left-half centre.
            bodyModel.transform.position = new Vector3(0f, 0.1f, -8f);
            bodyModel.transform.localScale = new Vector3(2, 2, 2);
            bodyModel.transform.position = new Vector3(worldPoint.x, bodyModel.transform.position.y, bodyModel.transform.position.z);
        }
        // canReShowModel is set here too, as in hide and transparent.
        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }
    }
    /// <summary>
    /// Poses the body for clip 3 the same way as the previous handler, using its own part names and
    /// scales, then starts switchFuchanke.
    /// </summary>
    private void handleFuchankeClip()
    {
        if (bofangHidedObjectList == null)
        {
            bofangHidedObjectList = new List<GameObject>();
        }
        else
        {
            bofangHidedObjectList.Clear();
        }
        GameObject bodyModel = Controller.Instance.body;
        bodyModel.transform.rotation = Quaternion.identity;
        LeftPanelController left = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
        float x = Screen.width / 4f;
        float y = Screen.height / 2f;
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(x, y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, bodyModel.transform.position.z)));
        if (left.switchedName != string.Empty)
        {
            switch (left.switchedName)
            {
                case "盆骨":
                    bodyModel.transform.position = new Vector3(-0.5f, -2, -8f);
                    bodyModel.transform.localScale = new Vector3(3, 3, 3);
                    break;
                case "生殖系统":
                    bodyModel.transform.position = new Vector3(-1, -13.0f, -8f);
                    bodyModel.transform.localScale = new Vector3(15, 15, 15);
                    break;
                case "泌尿系统":
                    bodyModel.transform.position = new Vector3(-0.5f, -5.5f, -8);
                    bodyModel.transform.localScale = new Vector3(6, 6, 6);
                    break;
            }
        }
        else
        {
            bodyModel.transform.position = new Vector3(-0.5f, 0, -8);
            // With no switched part, the body is shown at unit scale.
            bodyModel.transform.localScale = Vector3.one;
            bodyModel.transform.position = new Vector3(worldPoint.x, bodyModel.transform.position.y, bodyModel.transform.position.z);
        }
        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }
        // The coroutine is started on Controller, so it keeps running when hideSelf deactivates
        // this popup.
        Controller.Instance.StartCoroutine(Controller.Instance.switchFuchanke());
    }
    /// <summary>
    /// Resets rotation and places the body by the chosen clip's name. It starts switchFuchanke only
    /// when no part is switched, and does nothing else when clip is null.
    /// </summary>
    private void handleRenshenClip(VideoClip clip)
    {
        if (bofangHidedObjectList == null)
        {
            bofangHidedObjectList = new List<GameObject>();
        }
        else
        {
            bofangHidedObjectList.Clear();
        }
        GameObject bodyModel = Controller.Instance.body;
        LeftPanelController left = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
        float x = Screen.width / 4f;
        float y = Screen.height / 2f;
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(x, y, AlmeVel.Instance.ScreenzToWorldz(Camera.main, bodyModel.transform.position.z)));
        bodyModel.transform.rotation = Quaternion.identity;
        if (clip)
        {
            if(Controller.Instance.LeftPanel.GetComponent<LeftPanelController>().switchedName == string.Empty)
            {
                Controller.Instance.StartCoroutine(Controller.Instance.switchFuchanke());
            }
            // Clip names not listed leave position and scale unchanged.
            switch (clip.name)
            {
                case "胎儿发育_1":
                case "胎儿发育_2":
                    bodyModel.transform.position = new Vector3(-1f, -5f, -8f);
                    bodyModel.transform.localScale = new Vector3(5.5f, 5.5f, 5.5f);
                    break;
                case "受精过程":
                case "受精卵进入子宫过程":
                    bodyModel.transform.position = new Vector3(-0.5f, 0, -8);
                    bodyModel.transform.localScale = Vector3.one;
                    bodyModel.transform.position = new Vector3(worldPoint.x, bodyModel.transform.position.y, bodyModel.transform.position.z);
                    break;
            }
        }
        if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel)
        {
            Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
        }
    }
    // Update is called once per frame
    void Update ()
    {
        //根据实际屏幕，设置弹出列表的高度
        float itemHeight = 0.051813472f * Screen.height;
        // All sizes follow the screen height. At 1080 px high, itemHeight is about 55.96, width
        // about 149.2 and the font size is (int)26.11 = 26.
        float width = 2.6666667f * itemHeight;
        RectTransform rect = GetComponent<RectTransform>();
        int activeCount = 0;
        // Every active child of the panel counts toward its height, so hiding the video button
        // shrinks the panel from 3 to 2 rows.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                activeCount++;
            }
        }
        int panelFontSize = (int)(0.02417962f * Screen.height);
        // Layout is written only when a size is out of step, which avoids re-dirtying the
        // RectTransforms every frame. The buttons sit at fixed row offsets 0, -itemHeight and
        // -2*itemHeight.
        if (rect.rect.width != width || rect.rect.height != (activeCount * itemHeight) || HideButton.GetComponent<RectTransform>().rect.height != itemHeight)
        {
            rect.sizeDelta = new Vector2(width, activeCount * itemHeight);
            HideButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, itemHeight);
            TransparentButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, itemHeight);
            ShowVideoButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, itemHeight);
            TransparentButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -itemHeight, 0);
            ShowVideoButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -itemHeight * 2, 0);
        }
        // The hide button's font stands in for all three, since they are always set together.
        if (HideButton.GetComponentInChildren<Text>().fontSize != panelFontSize)
        {
            HideButton.GetComponentInChildren<Text>().fontSize = panelFontSize;
            TransparentButton.GetComponentInChildren<Text>().fontSize = panelFontSize;
            ShowVideoButton.GetComponentInChildren<Text>().fontSize = panelFontSize;
        }
    }

    /// <summary>
    /// Opens the popup at pos and stores the tapped object's name. The video button's visibility is
    /// recomputed only when that name changes, so tapping the same object again keeps the previous
    /// state.
    /// </summary>
    public void SetPositionAndShow(Vector2 pos, GameObject tapObj)
    {

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.position = pos;
        if (tapName != tapObj.name)
        {
            tapName = tapObj.name;
            if (Controller.Instance.ShowSystem == "循环系统")
            {
                if (tapObj.name.Contains("瓣") || tapObj.name.Contains("动脉") || tapObj.name.Contains("静脉") || tapObj.name.Contains("乳") )
                {
                    ShowVideoButton.gameObject.SetActive(true);
                }
                else
                {
                    ShowVideoButton.gameObject.SetActive(false);
                }
            }
            else if (Controller.Instance.ShowSystem == "消化系统")
            {

                // For this system, the video button is shown for any tapped part.
                if (!ShowVideoButton.gameObject.activeSelf)
                {
                    ShowVideoButton.gameObject.SetActive(true);
                }
            }
            else if (Controller.Instance.ShowSystem == "妇产科讲解")
            {
                if (tapName == "生殖系统")
                {
                    ShowVideoButton.gameObject.SetActive(true);
                }
                else
                {
                    ShowVideoButton.gameObject.SetActive(false);
                }
            }
            else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
            {
                if (tapName == "胎儿" || tapName == "胎盘" || tapName == "脐带" || tapName == "生殖系统")
                {
                    ShowVideoButton.gameObject.SetActive(true);
                }
                else
                {
                    ShowVideoButton.gameObject.SetActive(false);
                }
            }
        }
    }
}
