/*
 * Drives a single-scene 3D viewer. It loads one body-region model prefab at a time through
 * AlmeVel.LoadResourcesAsync and parents it to MyCamera. Buttons show or hide the meshes under 经络,
 * the point groups named after each 经络 child, and 奇穴, while taps open a pop-up filled from JSON
 * files in StreamingAssets. Start runs layout, events and load in that order, and every newly
 * instantiated model must pass through initModel, which records the reset pose, adds MeshColliders
 * and rebuilds the selectable-name lists. Toggle state lives in the colour of each button's Text,
 * not in fields: the highlight colour (0.929, 0.5686, 0.062745) means on and TextNormalColor means
 * off. Visibility is set both with SetActive and with the _Color alpha of materials switched
 * between the Standard and legacy transparent shaders, and the two modes flagged by
 * EnabelFindPoint and EnableFindPointTest fade meshes to alpha 0 so only tapped ones reappear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using almevel;

using LitJson;

using System.Text;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using EventSystem = UnityEngine.EventSystems.EventSystem;


/// <summary>
/// Singleton scene controller: Awake stores the newest instance in a static field, so with two
/// copies in a scene the one that wakes last wins and Instance points at it for every other script.
/// </summary>
public class MeridianController : MonoBehaviour
{
    /// <summary>
    /// Default pop-up limits, replaced by layout() from the screen height. At a 1334-pixel-high
    /// screen PopMaxHeight becomes 890 and PopMaxWidth 572, PopMinHeight 242 and PopMinWidth 256,
    /// so the pop-up keeps fixed aspect ratios.
    /// </summary>
    public static float PopMaxWidth = 286f;
    public static float PopMaxHeight = 445f;
    public static float PopMinWidth = 286f;
    public static float PopMinHeight = 121f;
    public Camera MyCamera;
    public float MinFOV = 6f , MaxFOV = 179f;
    /// <summary>
    /// Field of view that lookAtObject narrows the camera to when it frames a found or searched
    /// object; the framing only finishes once the camera sits exactly at this value.
    /// </summary>
    public float SearchFOV = 22f;

    /// <summary>
    /// Shader names compared against material.shader.name throughout the class; a material on the
    /// transparent shader is treated as faded or fade-ready, and one on Standard as fully opaque.
    /// </summary>
    public static string TransparentShareName = "Legacy Shaders/Transparent/Diffuse";
    public static string StdShaderName = "Standard";

    /// <summary>
    /// Set only in Awake; null until this component has woken.
    /// </summary>
    private static MeridianController instance;
    public static MeridianController Instance
    {
        get
        {
            return instance;
        }
    }

    public Canvas RootCanvas;

    public GameObject LineRoot;

    public Text Text;

    public Text InfoText,TitleText,ErrorText;

    public Button ShowPointsButton,ShowMeridiansButton;
    public Button AccuraeFixedPointsButton;
    public Button FixedPointsTestButton;
    public Button SearchButton;
    public Button BrushButton;
    public Button ExitButton, BodyButton;
    public Button TouJingButton, XiongQiangButton, FuQiangButton, ShouZhouButton, XiZuButton, MoreButton;
    public Button UpButton, DownButton, LeftButton, RightButton;
    public Button BtsjButton;
    public Button BackButton;

    public Image InfoImage, ArrawImage, TishiImage;

    public GameObject MainPanel, InfoPanel, ErrorPanel;
    public GameObject TitlePanel;
    public GameObject LoadModelPanel;
    public GameObject ExitPromptPanel;


    public InputField InputFiled;
    /// <summary>
    /// Base brush width, scaled per stroke by the current field of view divided by 60. At FOV 60 a
    /// line is 0.0008 wide and at FOV 22 about 0.00029, so strokes drawn while zoomed in stay thin
    /// on screen.
    /// </summary>
    private float brushWidth = 0.0008f;

    /// <summary>
    /// Set while the AccuraeFixedPointsButton mode is on: taps on meridian meshes or the body count
    /// as errors, and tapped points become opaque.
    /// </summary>
    public bool EnabelFindPoint;
    /// <summary>
    /// Set while the FixedPointsTestButton mode is on: taps are judged against pointTestName, and
    /// Update shows ArrawImage on non-Windows platforms while either mode flag is set.
    /// </summary>
    public bool EnableFindPointTest;
    /// <summary>
    /// Cleared when the hint sprite of the matching index is dismissed through IKnowButton, so each
    /// hint appears at most until it is acknowledged once.
    /// </summary>
    public bool isFirst1 = true, isFirst2 = true;

    /// <summary>
    /// Roots parsed by LitJson. Each key of PointsJsonData and NewPointsJD maps to an array of
    /// objects carrying at least "name"; MeridianJsonData is read under the "Meridian" key.
    /// Tap_on_Object searches all three for pop-up text.
    /// </summary>
    public JsonData PointsJsonData,NewPointsJD,MeridianJsonData;


    public GameObject modelObject;

    /// <summary>
    /// Master switch for taps, drags, pinches and the region buttons. It stays false from Start
    /// until the first model has loaded, and brush mode turns it off.
    /// </summary>
    public bool EnableTap;

    /// <summary>
    /// PointsList, NewPointsList and MeridianList hold names parsed from JSON. The two
    /// AllSelectable lists are rebuilt by initModel from the model's own child names.
    /// CommonPointsList supplies the random targets of the test mode.
    /// </summary>
    private List<string> PointsList, MeridianList, NewPointsList, AllSelectablePointsList, AllSelectableMeridianList, CommonPointsList;

    public Canvas GRUI;

    /// <summary>
    /// Holds the result list of the most recent CheckGUIRaycastObjects raycast.
    /// </summary>
    List<RaycastResult> hitUIResultList;

    /// <summary>
    /// 默认文本颜色
    /// </summary>
    public Color TextNormalColor;

    private Color CameraBgColor;
    private Vector3 initPosition;
    private Quaternion initRotation;
    /// <summary>
    /// initPosition, initRotation and initFOV are captured by initModel right after a model is
    /// parented to the camera; LookAtButtonClick and reductionAnimation restore them.
    /// </summary>
    private float initFOV;

    /// <summary>
    /// Runs before any Start, so other components can read Instance in their own Start.
    /// </summary>
    private void Awake()
    {
        instance = this;

    }

    /// <summary>
    /// Shared guard at the top of most button handlers. Returns true when the brush is on (its text
    /// differs from TextNormalColor in any channel, alpha included), when the info pop-up or error
    /// panel is visible, or when aboutPanel, settingPanel or sharePanel under GRUI is active.
    /// Transform.Find returns null for a missing child, so all three panels must exist under GRUI.
    /// </summary>
    public bool IsBrushOrPopActivity()
    {
        if (BrushButton.GetComponentInChildren<Text>().color != TextNormalColor || InfoImage.gameObject.activeSelf || ErrorPanel.activeSelf
            || GRUI.transform.Find("aboutPanel").gameObject.activeSelf || GRUI.transform.Find("settingPanel").gameObject.activeSelf || GRUI.transform.Find("sharePanel").gameObject.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Forwards the state to three other controllers without null checks, so all of their Instance
    /// properties must be set before this is called.
    /// </summary>
    public void BtsjButtonChangeState(bool isShow)
    {

        MainPanelController.Instance.BtsjButtonChangeState(isShow);
        FuncButtonController.Instance.BtsjButtonChangeState(isShow);
        OtherPanelController.Instance.BtsjButtonChangeState(isShow);
    }

    /// <summary>
    /// Sets the main camera background and picks a text colour that contrasts with it. Only the red
    /// channel is tested: a background of (1,1,1) or (1,0,0) gives dark text (0.15, 0.15, 0.15),
    /// and anything with red below 1 gives white text.
    /// </summary>
    public void SettingBgColor(Color color)
    {
        Camera.main.backgroundColor = color;

        if (color.r == 1)
        {
            TextNormalColor = new Color(0.15f, 0.15f, 0.15f);
        }
        else
        {
            // Every on/off check in this class compares button text against TextNormalColor, so
            // once this value changes, any text meant to be in the off state must carry the new
            // colour.
            TextNormalColor = new Color(1, 1, 1);
        }

        // Unity's overloaded bool test on these instances skips controllers that are absent or
        // destroyed; the SearchController call is made only on Android and iPhone.
        if (FuncButtonController.Instance)
        {
            FuncButtonController.Instance.CameraBgColorChange(color);
        }
        if (MainPanelController.Instance)
        {
            MainPanelController.Instance.CameraBgColorChange(color);
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            SearchController.SettingBgColor(color);
        }
    }

    /// <summary>
    /// Objects matched by the last LookAtPoint. The old list is cleared first, so after a failed
    /// search this stays an empty list rather than keeping stale matches.
    /// </summary>
    public List<GameObject> FindObjects;
    private float lookAtObjectTimeTime;
    /// <summary>
    /// Particle object that lookAtObject attaches to a framed target; button handlers destroy it
    /// when they leave the framed state.
    /// </summary>
    public GameObject ps;
    /// <summary>
    /// Handle of the running highlight pulse, kept so the pulse can be stopped on its own with
    /// StopCoroutine.
    /// </summary>
    public Coroutine startSelected;

    /// <summary>
    /// 查找对象
    /// </summary>
    /// <param name="pointName"></param>
    public void LookAtPoint(string pointName)
    {
        // Finds every model part whose name starts with pointName, makes each opaque, and frames
        // the first one. With no match the error panel opens instead.
        Debug.Log("===> 点击到的穴位名称：" + pointName);

        if(FindObjects != null)
        {
            FindObjects.Clear();
        }
        List<GameObject> gameObjects = findObjWidthName(pointName);
        if (gameObjects.Count != 0)
        {
            FindObjects = gameObjects;
            foreach (var item in gameObjects)
            {
                // Reading .material gives this renderer its own material instance, so the alpha
                // change affects only this object. Every match must carry a MeshRenderer.
                Material material = item.GetComponent<MeshRenderer>().material;
                if (material.GetColor("_Color").a != 1)
                {
                    material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b, 1));
                }
            }           
            // Only the first match is framed. Matches come in findObjWidthName order: 经络 children
            // first, then points in the groups named after non-matching meridians, then 奇穴
            // children.
            var target = gameObjects[0].transform;
            lookAtObjectTimeTime = 0;
            // Stops any earlier framing chain and the previous highlight pulse, so two
            // lookAtObject chains never move the camera and model at the same time.
            StopAllCoroutines();

            // handleMR fades everything except the target. lookAtObject then zooms and recentres,
            // and starts the pulse once it arrives.
            StartCoroutine(handleMR(target.gameObject));
            StartCoroutine(lookAtObject(target));
            TitlePanelController.Instance.T1.text = "点击进入";
            TitleText.text = "下一个穴位";

            if (InfoImage.gameObject.activeSelf)
            {
                InfoImage.gameObject.SetActive(false);
            }
            if (ErrorPanel.activeSelf)
            {
                ErrorPanel.SetActive(false);
            }
        }
        else
        {
            if (InfoImage.gameObject.activeSelf)
            {
                InfoImage.gameObject.SetActive(false);
            }

            ErrorPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Prefix search over the model. A name matches when it equals the query or starts with it, so
    /// "A" matches "A" and "A2". An empty query matches every 经络 and 奇穴 child; because point groups
    /// are only scanned for meridians that did not match, an empty query returns no group points.
    /// </summary>
    private List<GameObject> findObjWidthName(string name) {
        List<GameObject> Objects = new List<GameObject>();

        // 经络 is used without a null check, so every loaded model must contain it; 奇穴 below is
        // optional.
        Transform meridian = modelObject.transform.Find("经络");
       
        for (int i = 0; i < meridian.childCount; i++)
        {
            Transform one_meridian = meridian.GetChild(i);
            if (one_meridian.name == name || one_meridian.name.StartsWith(name))
            {
                Objects.Add(one_meridian.gameObject);
            }
            else
            {
                // The point group is the root child whose name exactly equals the meridian's name.
                // The group of a meridian that itself matched is not searched, and the `point &&`
                // test skips meridians without a group.
                Transform point = modelObject.transform.Find(one_meridian.name);
                for (int j = 0; point && j < point.childCount; j++)
                {
                    Transform child_point = point.GetChild(j);
                    if (child_point.name == name || child_point.name.StartsWith(name))
                    {
                        Objects.Add(child_point.gameObject);
                    }
                }
            }
        }

        meridian = modelObject.transform.Find("奇穴");
        for (int i = 0; meridian && i < meridian.childCount; i++)
        {
            Transform one_meridian = meridian.GetChild(i);
            if (one_meridian.name == name || one_meridian.name.StartsWith(name))
            {
                Objects.Add(one_meridian.gameObject);
            }
        }
        return Objects;
    }

    /// <summary>
    /// Projects the min-x/max-y and max-x/min-y corners, at the bounds' centre depth, through the
    /// main camera. Screen y is flipped so the rect uses a top-left origin. On a 1000-pixel-high
    /// screen, corners landing at (100,700) and (300,500) give Rect(100, 300, 200, 200).
    /// </summary>
    private Rect boundsToScreenRect(Bounds bounds)
    {
        Vector3 topLeft = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, bounds.center.z));
        Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, bounds.center.z));
        return new Rect(topLeft.x, Screen.height - topLeft.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
    }

    /// <summary>
    /// One frame of the framing animation, which restarts itself every frame until done. It lowers
    /// the field of view toward SearchFOV and slides the model so the target moves toward the
    /// screen centre. Once the FOV equals SearchFOV and the target is within 0.01 of the centre
    /// point, it starts the highlight pulse and re-enables clicks on FindPointTestTextController.
    /// </summary>
    private IEnumerator lookAtObject(Transform target)
    {

        // A target that already has children (such as the particle object added on a previous
        // visit) gets no second particle effect.
        if (target.childCount == 0)
        {
            var p = Instantiate(Resources.Load<GameObject>("ps"));
            ps = p;
            p.transform.SetParent(target);
            p.transform.localPosition = Vector3.zero;
            p.transform.localRotation = Quaternion.identity;
            p.transform.localScale = Vector3.one;
            p.GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForEndOfFrame();
        // ScreenToWorldPoint takes the distance from the camera as z. The world z difference
        // equals that distance only while the camera looks straight along +z, which the reset code
        // keeps by using an identity rotation.
        var center = new Vector3(Screen.width / 2f, Screen.height / 2f, target.position.z - MyCamera.transform.position.z);
        var centerWorldPos = MyCamera.ScreenToWorldPoint(center);
        var dir = (centerWorldPos - target.position).normalized;
        var dis = Vector3.Distance(centerWorldPos, target.position);
        if (MyCamera.fieldOfView != SearchFOV || dis > 0.01f)
        {
            var fov = MyCamera.fieldOfView;

            // At speed 40 degrees per second, narrowing from 60 to 22 takes 38/40, about 0.95 s. A
            // FOV already below SearchFOV is clamped up to it in a single step.
            fov -= Time.deltaTime * speed;
            if (fov < SearchFOV)
            {
                fov = SearchFOV;
            }

            MyCamera.fieldOfView = fov;
            // Vector3.Lerp clamps its factor to 1. At 60 fps the factor is about 0.17, so the
            // model covers roughly a sixth of the remaining offset each frame and approaches the
            // centre geometrically.
            modelObject.transform.position = Vector3.Lerp(modelObject.transform.position, modelObject.transform.position + dir * dis, 10 * Time.deltaTime);
            // The chain is started without keeping a handle, so only StopAllCoroutines can end it
            // early.
            StartCoroutine(lookAtObject(target));

        }
        else
        {
            // Only one pulse may run, otherwise two coroutines would push the same red channel in
            // opposite directions.
            if (startSelected != null)
            {
                StopCoroutine(startSelected);
            }
            startSelected = StartCoroutine(startSelectedState(target.gameObject));

            if (FindPointTestTextController.Instance)
            {
                FindPointTestTextController.Instance.CanClick = true;
            }
        }
    }

    /// <summary>
    /// Degrees per second used both to narrow the FOV in lookAtObject and to widen it back in
    /// reductionAnimation.
    /// </summary>
    private float speed = 40;
    /// <summary>
    /// Pulse direction shared by all materials and all pulse frames: true raises the red channel,
    /// false lowers it.
    /// </summary>
    private bool isAdd = true;


    /// <summary>
    /// Makes the target's red channel oscillate: it rises at 5 per second until it passes 1, then
    /// falls until it drops below 0.1. Going from 0.1 to 1 takes about 0.18 s. The coroutine
    /// reschedules itself each frame through startSelected, and it stops silently on objects
    /// without a MeshRenderer.
    /// </summary>
    private IEnumerator startSelectedState(GameObject target)
    {
        yield return new WaitForEndOfFrame();

        var mr = target.GetComponent<MeshRenderer>();
        if (mr)
        {
            foreach (var material in mr.materials)
            {
                var col = material.GetColor("_Color");
                if (col.r < 0.1f)
                {
                    isAdd = true;
                }
                else if (col.r > 1f)
                {
                    isAdd = false;

                }
                if (isAdd)
                {
                    col.r += Time.deltaTime * 5;
                }
                else
                {
                    col.r -= Time.deltaTime * 5;
                }
                material.SetColor("_Color", col);
            }
            startSelected = StartCoroutine(startSelectedState(target));
        }

    }

    /// <summary>
    /// Entry point for a search result: hides the background logo, stops every running animation,
    /// isolates and highlights the target, then frames it with lookAtObject.
    /// </summary>
    public void SearchItemClick(GameObject target)
    {
        Debug.Log("===> MeridianController SearchItemClick中处理target");
        BgLogoController.Instance.gameObject.SetActive(false);

        StopAllCoroutines();
        handleSearchClickObject(target);

        StartCoroutine(lookAtObject(target.transform));
    }

    /// <summary>
    /// Isolates and highlights a searched object. If its group is hidden, the group is shown with
    /// only the target active; otherwise the target alone is made active. A transparency pass then
    /// sets Body meshes to alpha 0.1, other visible non-label meshes to 0.15, and the target to
    /// alpha 1 with red forced to 1 when below 0.8.
    /// </summary>
    private void handleSearchClickObject(GameObject target)
    {
        if (!target.transform.parent.gameObject.activeSelf)
        {
            target.transform.parent.gameObject.SetActive(true);

            for (int i = 0; i < target.transform.parent.childCount; i++)
            {
                var child = target.transform.parent.GetChild(i).gameObject;
                if (child != target)
                {
                    child.SetActive(false);
                }
            }
        }
        else
        {
            if (!target.activeSelf)
            {
                target.SetActive(true);
            }
        }
        Shader tshder = Shader.Find(TransparentShareName);

        AlmeVel.Each(modelObject, true, (er) =>
        {
            var mr = er.item.GetComponent<MeshRenderer>();


            if (mr && er.item.name.StartsWith("Body"))
            {
                foreach (var material in mr.materials)
                {
                    var color = material.GetColor("_Color");
                    // A material already on the transparent shader with alpha below 1 is left as
                    // it is, so repeated searches do not overwrite an existing fade; a Body
                    // material already at 0.15, for example, stays at 0.15.
                    if (material.shader.name != TransparentShareName || color.a == 1)
                    {
                        material.shader = tshder;
                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 0.1f));
                    }
                }
            }
            else if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && er.item.transform.parent.gameObject.activeSelf && er.item.activeSelf
                && er.item != target)
            {
                foreach (var material in mr.materials)
                {
                    var color = material.GetColor("_Color");
                    if (material.shader.name != TransparentShareName || color.a == 1)
                    {
                        material.shader = tshder;
                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 0.15f));
                    }
                }
            }
            else if (mr && er.item == target)
            {
                foreach (var material in mr.materials)
                {
                    var color = material.GetColor("_Color");
                    // If the target needs both fixes, the second SetColor is built from the
                    // original colour with red 1 and alpha 1, so it covers the first.
                    if (material.shader.name != TransparentShareName || color.r < 0.8f || color.a != 1)
                    {
                        material.shader = tshder;
                        if (color.a != 1)
                        {
                            material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                        }

                        if (color.r < 0.8f)
                        {

                            material.SetColor("_Color", new Color(1, color.g, color.b, 1));
                        }
                    }
                }
            }

        });
    }
    /// <summary>
    /// Waits one frame, then switches every non-target mesh outside the 穴位名称 groups from an opaque
    /// shader to the transparent one at alpha 0.2; meshes already transparent keep their alpha. In
    /// either state of ShowPointsButton, an active object whose own name ends in 穴位名称 is
    /// deactivated.
    /// </summary>
    private IEnumerator handleMR(GameObject target)
    {
        var tshder = Shader.Find(TransparentShareName);
        yield return new WaitForEndOfFrame();
        AlmeVel.Each(modelObject, true, (er) =>
        {
            if (target != er.item)
            {
                var mr = er.item.GetComponent<MeshRenderer>();
                if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称"))
                {
                    foreach (var material in mr.materials)
                    {
                        if (material.shader.name != TransparentShareName)
                        {
                            var c = material.GetColor("_Color");
                            material.shader = tshder;
                            material.SetColor("_Color", new Color(c.r, c.g, c.b, 0.2f));
                        }
                    }
                }
                else if (er.item.name.EndsWith("穴位名称") && ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor && er.item.activeSelf)
                {
                    er.item.SetActive(false);
                }
                else if (er.item.name.EndsWith("穴位名称") && ShowPointsButton.GetComponentInChildren<Text>().color == TextNormalColor && er.item.activeSelf)
                {
                    er.item.SetActive(false);
                }
            }
        });

    }

    /// <summary>
    /// Resets the view to the pose recorded by initModel. A click from the button named
    /// lookAtButton is ignored while the brush is on. The camera must be reset before the model:
    /// the model is the camera's child, so moving the camera afterwards would drag the restored
    /// model with it.
    /// </summary>
    public void LookAtButtonClick(Button button = null)
    {
        if(button && button.name == "lookAtButton" && BrushButton.GetComponentInChildren<Text>().color != TextNormalColor)
        {
            return;
        }
        if (modelObject)
        {
            //----------------把相机摄像头转正加之调整摄像头的位置和模型的位置
            MyCamera.fieldOfView = initFOV;
            MyCamera.transform.LookAt(modelObject.transform);
            MyCamera.transform.position = new Vector3(0, 1, -10);
            MyCamera.transform.rotation = Quaternion.identity;
            //摄像头转完了下一步——》调整模型的位置
            modelObject.transform.position = initPosition;
            modelObject.transform.localScale = Vector3.one;
            modelObject.transform.rotation = initRotation;

        }
    }

    /// <summary>
    /// 模型还原动画
    /// </summary>
    public void ReductionAnimatin(string test = "")
    {
        if (modelObject)
        {
            StartCoroutine(reductionAnimation(test));
        }
    }

    /// <summary>
    /// 模型还原动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator reductionAnimation(string test)
    {
        yield return new WaitForEndOfFrame();
        if (MyCamera.fieldOfView != initFOV)
        {
            var fov = MyCamera.fieldOfView;

            if (fov < initFOV)
            {
                fov += Time.deltaTime * speed;
            }
            if (fov > initFOV)
            {
                fov = initFOV;
            }

            MyCamera.fieldOfView = fov;


            StartCoroutine(reductionAnimation(test));
        }
        else
        {
            LookAtButtonClick();
            // Normal restore: every non-label mesh goes back to Standard at full alpha. The label
            // groups follow ShowPointsButton, shown while it is highlighted and hidden otherwise.
            if (test == string.Empty)
            {
                    Shader tshder = Shader.Find(StdShaderName);

                    AlmeVel.Each(modelObject, true, (er) =>
                    {
                        var mr = er.item.GetComponent<MeshRenderer>();

                        if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称"))
                        {
                            foreach (var material in mr.materials)
                            {
                                var color = material.GetColor("_Color");
                                if (material.shader.name != StdShaderName)
                                {
                                    material.shader = tshder;
                                }
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                            }
                        }
                        else if (er.item.name.EndsWith("穴位名称") && ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor && !er.item.activeSelf)
                        {
                            er.item.SetActive(true);
                        }
                        else if (er.item.name.EndsWith("穴位名称") && ShowPointsButton.GetComponentInChildren<Text>().color == TextNormalColor && er.item.activeSelf)
                        {
                            er.item.SetActive(false);
                        }
                    });
            }
            else if (test == "test")
            {
                Shader stdshder = Shader.Find(StdShaderName);
                Shader tshder = Shader.Find(TransparentShareName);

                AlmeVel.Each(modelObject, true, (er) =>
                {
                    var mr = er.item.GetComponent<MeshRenderer>();

                    if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            material.shader = tshder;
                            if (color.r > 0.8f)
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                            }
                            else
                            {
                                material.SetColor("_Color", new Color(1, color.g, color.b, 0));
                            }
                        }
                    }
                    else if (mr && er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            if (material.shader.name != StdShaderName)
                            {
                                material.shader = stdshder;
                            }
                            material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                        }
                    }
                    else if (mr && er.item.transform.parent.name.EndsWith("穴位名称"))
                    {
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            if (material.shader.name != TransparentShareName)
                            {
                                material.shader = tshder;
                            }
                            material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                        }
                    }
                });
            }
            // Lets FindPointTestTextController accept clicks again now that the camera has
            // settled.
            if (FindPointTestTextController.Instance)
            {
                FindPointTestTextController.Instance.CanClick = true;
            }
        }
    }
    /// <summary>
    /// 改变右上角提示按钮的精灵，以及调整精灵的大小
    /// </summary>
    private void changeOutTishiButtonSprite(int who) {
        this.OutButtonChildButton.GetComponent<Image>().sprite = OutButtonChildButtonSprites[who];

        if (who == 0)
        {
            float height = 0.056671664f * Screen.height;
            float width = 6.308411f * height;
            OutButtonChildButton.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }
        else {
            float height = 0.056671664f * Screen.height;
            float width = 5.3831778f * height;
            OutButtonChildButton.GetComponent<RectTransform>().sizeDelta = new Vector2(width , height);
        }
    }
    /// <summary>
    /// 是否可以拖拽
    /// </summary>
    public bool canDurg;

    public Button OutButton;
    public GameObject OutButtonChildButton;
    public Button IKnowButton;

    /// <summary>
    /// Index 0 is the hint shown when a display toggle is first turned on; index 1 is the hint
    /// shown when the error panel appears.
    /// </summary>
    public Sprite[] OutButtonChildButtonSprites;

    // Use this for initialization
    void Start()
    {
        InfoText.text = "meridian start处理完毕！";

        if (Application.platform == RuntimePlatform.Android)
        {
            // At 1334 pixels high the button is 267 × 55.8 and sits 20 pixels in from its anchor
            // on both axes (x −20, y +20).
            float offset = -0.014992503f * Screen.height;
            float height = 0.041829083f * Screen.height;
            float width = 4.788235f * height;
            OutButton.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            OutButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(offset, -offset, 0);

            changeOutTishiButtonSprite(0);

            OutButton.onClick.AddListener(()=> {
                // Fetches the current Android activity through UnityPlayer.currentActivity and
                // calls the Java method GoTo_m_com on it.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("GoTo_m_com");
                InfoText.text = "点击了跳转m站";
            });

            IKnowButton.onClick.AddListener(() =>
            {
                var rectTransform = OutButtonChildButton.GetComponent<RectTransform>();
                // The hint closes only when the touch lies no more than a 4.6th of the hint's
                // width to the left of its x position, or anywhere to its right; at width 477 that
                // margin is about 104 pixels. The test reads Input.touches[0], so it relies on a
                // touch being present.
                if (rectTransform.rect.width / 4.6f > OutButtonChildButton.transform.position.x - Input.touches[0].position.x)
                {
                    InfoText.text = "知道了!";
                    // Records which hint was dismissed, so the same hint is not offered again.
                    if (OutButtonChildButton.GetComponent<Image>().sprite == OutButtonChildButtonSprites[0])
                    {
                        isFirst1 = false;
                    }
                    else
                    {
                        isFirst2 = false;
                    }
                    OutButtonChildButton.gameObject.SetActive(false);
                }
            });

            OutButtonChildButton.gameObject.SetActive(false);

            
        }
        else
        {
            OutButton.gameObject.SetActive(false);

        }

        InfoText.text = "meridian start处理完毕！;;";
        CommonPointsList = new List<string>();
        NewPointsList = new List<string>();
        PointsList = new List<string>();
        MeridianList = new List<string>();
        findedPointsList = new List<string>();
        AllSelectableMeridianList = new List<string>();
        AllSelectablePointsList = new List<string>();
        RotateAngle = Vector2.zero;

        EnableTap = false;
        TextNormalColor = new Color(1, 1, 1);
        // The gesture controller's own tap switch is opened here, while this class's EnableTap
        // stays false until load() has a model.
        FingerGesturesController.Instance.EnableTap = true;

        layout();
        events();
        load();
    }

    /// <summary>
    /// infoImageWidth, infoPanelWidth and infoPanelHeight are the sizes infoImagePos uses to keep
    /// the pop-up on screen; layout refreshes the two panel sizes.
    /// </summary>
    private float infoImageWidth;
    private float infoPanelWidth;
    private float infoPanelHeight;

    /// <summary>
    /// 布局
    /// </summary>
    private void layout()
    {
        #region Pop自适应
        // The height drives both limits through fixed ratios: at 1334 pixels the maximum is 572 ×
        // 890 and the minimum 256 × 242.
        PopMaxHeight = 0.6671664f * Screen.height;
        PopMaxWidth = 0.6426966f * PopMaxHeight;

        PopMinHeight = 0.1814093f * Screen.height;
        PopMinWidth = 1.0578512f * PopMinHeight;

        if (InfoImage.gameObject.activeSelf)
        {
            InfoImage.gameObject.SetActive(false);
        }
        ErrorPanel.SetActive(false);

        TitlePanel.SetActive(false);

        // At 1334 pixels the close button is 44 pixels square, inset 12 pixels from its corner.
        float closeButtonOffset = -(0.008995502f * Screen.height);
        float closeButtonSize = 0.032983508f * Screen.height;
        RectTransform closeButtonRt = InfoImage.transform.Find("closeButton").GetComponent<RectTransform>();
        closeButtonRt.sizeDelta = new Vector2(closeButtonSize, closeButtonSize);
        closeButtonRt.anchoredPosition3D = new Vector3(closeButtonOffset, closeButtonOffset, 0);

        float maxWidth = MeridianController.PopMaxWidth;
        InfoImage.rectTransform.sizeDelta = new Vector2(maxWidth, 0);

        // The (int) casts truncate: at 1334 pixels the title size 33.97 becomes 33 and the info
        // size 27.98 becomes 27.
        float t_fontSize = 0.025468165f * Screen.height;
        float i_fontSize = 0.020973783f * Screen.height;

        PopPanelController popPanelController = InfoImage.GetComponent<PopPanelController>();
        popPanelController.Title_1.fontSize = (int)t_fontSize;
        popPanelController.Title_2.fontSize = (int)t_fontSize;
        popPanelController.Info_1.fontSize = (int)i_fontSize;
        popPanelController.Info_2.fontSize = (int)i_fontSize;

        // The inner panel is the pop-up width less about 4.5% of the screen height (572 − 60 = 512
        // at 1334 pixels), with its height fixed at 445.
        float w = maxWidth - 0.044977512f * Screen.height;
        popPanelController.InfoPanelRt.sizeDelta = new Vector2(w, 445);

        float InfoImageWidth = InfoImage.rectTransform.rect.width;

        #endregion
        infoPanelWidth = InfoPanel.GetComponent<RectTransform>().rect.width;

        infoPanelHeight = InfoPanel.GetComponent<RectTransform>().rect.height;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GRUI.transform.Find("directionPanel").gameObject.SetActive(false);
        }
        else
        {
            GRUI.transform.Find("directionPanel").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 让一个功能按钮变为禁用状态
    /// </summary>
    /// <param name="button"></param>
    public void makeFuncButtonDisable(Button button)
    {
        var text = button.GetComponentInChildren<Text>();
        var image = button.transform.Find("Image").GetComponent<Image>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0.4f);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0.4f);
        button.enabled = false;
    }

    /// <summary>
    /// 让一个普通的按钮变为禁用状态
    /// </summary>
    /// <param name="button"></param>
    public void makeOtherButtonDisable(Button button)
    {
        button.enabled = false;
    }

    /// <summary>
    /// 让一个功能按钮变为可用状态
    /// </summary>
    /// <param name="button"></param>
    public void makeFuncButtonEnable(Button button)
    {
        var text = button.GetComponentInChildren<Text>();
        var image = button.transform.Find("Image").GetComponent<Image>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        button.enabled = true;
    }

    /// <summary>
    /// 让一个普通按钮变为可用状态
    /// </summary>
    /// <param name="button"></param>
    public void makeOtherButtonEnable(Button button)
    {
        button.enabled = true;
    }

    /// <summary>
    /// Snapshot of whether ShowPointsButton (and, below, ShowMeridiansButton) was on when a find
    /// mode started: "show" means on, empty means off. It is taken only while empty, so switching
    /// straight from one mode to the other keeps the first snapshot even though the buttons have
    /// been switched off meanwhile. Leaving a mode or changing region clears it.
    /// </summary>
    private string showPointsButtonTishi = string.Empty;
    private string showMeridiansButtonTishi = string.Empty;

    /// <summary>
    /// 事件
    /// </summary>
    private void events()
    {
        ExitButton.onClick.AddListener(() =>
        {
            Application.Quit();
        });

        // Toggles point visibility. Outside search mode it first stops the framing animation and
        // removes the particle effect; with the search field open those are kept so the searched
        // item stays marked.
        ShowPointsButton.onClick.AddListener(() =>
        {

            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!InputFiled.gameObject.activeSelf)
            {
                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }

                StopAllCoroutines();

                if (ps != null)
                {
                    Destroy(ps);
                }

            }




            var t = ShowPointsButton.GetComponentInChildren<Text>();

            Debug.Log("===>" + t.text);

            // Only the red channel is compared, so a text dimmed to alpha 0.4 still reads as off
            // here.
            if (t.color.r == TextNormalColor.r)
            {
                if (isFirst1)
                {
                    changeOutTishiButtonSprite(0);

                    if (!OutButtonChildButton.activeSelf)
                    {
                        OutButtonChildButton.gameObject.SetActive(true);
                    }
                }

                t.color = new Color(0.929f, 0.5686f, 0.062745f);

                // On region models other than 全身, leaving the test mode while its meshes are
                // hidden (isTransparent) first restores them: non-body meshes become transparent
                // at alpha 1 with red at least 0.8, Body meshes go back to Standard, the rest
                // become transparent at alpha 1, and 经络 is hidden. Then both mode buttons are
                // turned off.
                if(modelObject.name != "全身")
                {
                    if (FixedPointsTestButton.GetComponentInChildren<Text>().color != TextNormalColor && FindPointTestTextController.Instance.isTransparent == true)
                    {
                        FindPointTestTextController.Instance.isTransparent = false;
                        Shader tshder = Shader.Find(TransparentShareName);
                        Shader stdshder = Shader.Find(StdShaderName);

                        AlmeVel.Each(modelObject, true, (er) =>
                        {
                            var mr = er.item.GetComponent<MeshRenderer>();

                            if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                            {
                                foreach (var material in mr.materials)
                                {
                                    var color = material.GetColor("_Color");
                                    material.shader = tshder;
                                    if (color.r > 0.8f)
                                    {
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                    else
                                    {
                                        material.SetColor("_Color", new Color(1, color.g, color.b, 1));
                                    }
                                }
                            }
                            else if (mr && er.item.name.StartsWith("Body"))
                            {
                                foreach (var material in mr.materials)
                                {
                                    if (material.shader.name != StdShaderName)
                                    {
                                        var color = material.GetColor("_Color");
                                        material.shader = stdshder;
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                }
                            }
                            else if (mr)
                            {
                                foreach (var material in mr.materials)
                                {
                                    if (material.shader.name != TransparentShareName)
                                    {
                                        var color = material.GetColor("_Color");
                                        material.shader = tshder;
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                }
                            }
                            if (er.item.name == "经络" && er.item.activeSelf)
                            {
                                er.item.SetActive(false);
                            }
                        });
                    }
                    AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                    FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                }
                // Turning points on ends both find modes and clears the test target and its title.
                if (!EnableTap)
                {
                    EnableTap = true;
                }
                EnabelFindPoint = false;
                EnableFindPointTest = false;
                TitlePanel.SetActive(false);
                InfoText.text = string.Empty;
                pointTestName = string.Empty;
                InfoImage.gameObject.SetActive(false);


                // For each 经络 child, every root child whose name starts with that meridian's name
                // or with 奇穴 is a point group; label groups named X穴位名称 start with X and are
                // therefore included. 奇穴 groups match on every outer pass, which repeats work
                // without changing the result.
                var meridian = modelObject.transform.Find("经络");
                

                for (int i = 0; i < meridian.childCount; i++)
                {
                    var one_meridian = meridian.GetChild(i);
                    for (int j = 0; j < modelObject.transform.childCount; j++)
                    {
                        var point_group = modelObject.transform.GetChild(j);
                        if (point_group.name.StartsWith(one_meridian.name) || point_group.name.StartsWith("奇穴"))
                        {
                            if (!point_group.gameObject.activeSelf)
                            {
                                point_group.gameObject.SetActive(true);
                            }
                            for (int k = 0; k < point_group.childCount; k++)
                            {
                                var point = point_group.GetChild(k).gameObject;
                                if (!point.activeSelf)
                                {
                                    point.SetActive(true);
                                }
                                var material = point.GetComponent<MeshRenderer>().material;
                                if (material.GetColor("_Color").a != 1)
                                {

                                    // Outside a transparent search view, a faded point is made
                                    // opaque. Inside one, every point except the search target is
                                    // held at alpha 0.15 so the target stays prominent.
                                    if (!InputFiled.gameObject.activeSelf || (InputFiled.gameObject.activeSelf && !SearchButtonController.Instance.isTransparent))
                                    {
                                        material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b,
                                            1));
                                    }
                                }
                                if (InputFiled.gameObject.activeSelf && SearchButtonController.Instance.isTransparent && SearchController.Instance.Target != point)
                                {
                                    material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b, 0.15f));

                                }
                            }
                        }
                    }
                }

            }
            else
            {

                // Turning points off closes the pop-up only when meridians are also off, since an
                // open pop-up may belong to a meridian.
                t.color = TextNormalColor;


                if (ShowMeridiansButton.GetComponentInChildren<Text>().color.r == TextNormalColor.r && InfoImage.gameObject.activeSelf)
                {
                    InfoImage.gameObject.SetActive(false);
                }

                var meridian = modelObject.transform.Find("经络");
                

                for (int i = 0; i < meridian.childCount; i++)
                {
                    var one_meridian = meridian.transform.GetChild(i);
                    for (int j = 0; j < modelObject.transform.childCount; j++)
                    {
                        var point_group = modelObject.transform.GetChild(j);
                        if (point_group.name.StartsWith(one_meridian.name) || point_group.name.StartsWith("奇穴"))
                        {
                            if (point_group.gameObject.activeSelf)
                            {
                                // With the search field open, label groups are hidden and the
                                // target's own group stays active with only the target inside;
                                // every other group is hidden.
                                if (InputFiled.gameObject.activeSelf)
                                {
                                    if (point_group.name.EndsWith("穴位名称"))
                                    {
                                        point_group.gameObject.SetActive(false);
                                    }
                                    else if (SearchController.Instance && SearchController.Instance.Target && point_group.gameObject == SearchController.Instance.Target.transform.parent.gameObject)
                                    {
                                        for (int k = 0; k < point_group.childCount; k++)
                                        {
                                            var child = point_group.GetChild(k).gameObject;
                                            if (SearchController.Instance.Target != child)
                                            {
                                                child.SetActive(false);
                                            }
                                        }
                                    }
                                    else{
                                        point_group.gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    point_group.gameObject.SetActive(false);
                                }

                            }

                        }
                    }
                }
            }
            // Asks Unity to release assets no longer referenced, such as material copies left by
            // earlier shader swaps.
            Resources.UnloadUnusedAssets();
        });

        // Toggles meridian visibility. It uses the same guards and animation stop as the points
        // toggle, but acts on the 经络 container and its children.
        ShowMeridiansButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!InputFiled.gameObject.activeSelf)
            {
                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }

                StopAllCoroutines();


                if (ps != null)
                {
                    Destroy(ps);
                }

            }

            var t = ShowMeridiansButton.GetComponentInChildren<Text>();
            Debug.Log("===> " + t.text);

            if (t.color.r == TextNormalColor.r)
            {
                if (isFirst1)
                {
                    changeOutTishiButtonSprite(0);

                    if (!OutButtonChildButton.activeSelf)
                    {
                        OutButtonChildButton.gameObject.SetActive(true);
                    }

                }


                t.color = new Color(0.929f, 0.5686f, 0.062745f);

                if (modelObject.name != "全身")
                {
                    AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                    // Leaving a hidden test view restores materials as the points toggle does, and
                    // also hides the parent of each restored non-body mesh; the 经络 container
                    // hidden this way is re-shown further down.
                    if (FixedPointsTestButton.GetComponentInChildren<Text>().color != TextNormalColor && FindPointTestTextController.Instance.isTransparent == true)
                    {
                        FindPointTestTextController.Instance.isTransparent = false;
                        Shader tshder = Shader.Find(TransparentShareName);
                        Shader stdshder = Shader.Find(StdShaderName);

                        AlmeVel.Each(modelObject, true, (er) =>
                        {
                            var mr = er.item.GetComponent<MeshRenderer>();

                            if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                            {
                                foreach (var material in mr.materials)
                                {
                                    var color = material.GetColor("_Color");
                                    material.shader = tshder;
                                    if (color.r > 0.8f)
                                    {
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                    else
                                    {
                                        material.SetColor("_Color", new Color(1, color.g, color.b, 1));
                                    }
                                }
                                if (er.item.transform.parent.gameObject.activeSelf)
                                {
                                    er.item.transform.parent.gameObject.SetActive(false);
                                }

                            }
                            else if (mr && er.item.name.StartsWith("Body"))
                            {
                                foreach (var material in mr.materials)
                                {
                                    if (material.shader.name != StdShaderName)
                                    {
                                        var color = material.GetColor("_Color");
                                        material.shader = stdshder;
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                }
                            }
                            else if (mr)
                            {
                                foreach (var material in mr.materials)
                                {
                                    if (material.shader.name != TransparentShareName)
                                    {
                                        var color = material.GetColor("_Color");
                                        material.shader = tshder;
                                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                    }
                                }
                            }

                        });
                    }

                    FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                }

                if (!EnableTap)
                {
                    EnableTap = true;
                }
                if (InfoImage.gameObject.activeSelf)
                {
                    InfoImage.gameObject.SetActive(false);
                }
                TitlePanel.SetActive(false);

                InfoText.text = string.Empty;
                pointTestName = string.Empty;

                EnabelFindPoint = false;
                EnableFindPointTest = false;
                var meridian = modelObject.transform.Find("经络");
                meridian.gameObject.SetActive(true);


                // Each meridian goes back to alpha 1 unless a transparent search view is open, in
                // which case it is held at 0.1.
                for (int i = 0; i < meridian.childCount; i++)
                {
                    var material = meridian.GetChild(i).GetComponent<MeshRenderer>().material;
                    if (material.GetColor("_Color").a != 1)
                    {
                        if (!InputFiled.gameObject.activeSelf || (InputFiled.gameObject.activeSelf && !SearchButtonController.Instance.isTransparent))
                        {
                            material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b, 1));
                        }
                    }

                    if (InputFiled.gameObject.activeSelf && SearchButtonController.Instance.isTransparent)
                    {
                        material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b, 0.1f));
                    }
                    if (!meridian.GetChild(i).gameObject.activeSelf)
                    {
                        meridian.GetChild(i).gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // Only the container is hidden; the children keep their own active state for the
                // next time it is shown.
                t.color = TextNormalColor;

                var meridian = modelObject.transform.Find("经络");
                meridian.gameObject.SetActive(false);

                if (ShowPointsButton.GetComponentInChildren<Text>().color.r == TextNormalColor.r && InfoImage.gameObject.activeSelf)
                {
                    InfoImage.gameObject.SetActive(false);
                }
            }
            Resources.UnloadUnusedAssets();
        });

        // Toggles the mode where points are found by tapping. It refuses while the search field is
        // open or taps are disabled, and stops animations before switching.
        AccuraeFixedPointsButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (InputFiled.gameObject.activeSelf)
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            if (startSelected != null)
            {
                StopCoroutine(startSelected);
            }
            StopAllCoroutines();

            if (ps != null)
            {
                Destroy(ps);
            }

            Resources.UnloadUnusedAssets();

            var t = AccuraeFixedPointsButton.GetComponentInChildren<Text>();

            Debug.Log("===> " + t.text);

            if (t.color.r == TextNormalColor.r)
            {
                // Records the current display toggles before hideAllPointsAndMeridians switches
                // both off, so leaving the mode can restore them.
                if (showPointsButtonTishi == string.Empty)
                {
                    showPointsButtonTishi = ShowPointsButton.GetComponentInChildren<Text>().color == TextNormalColor ? string.Empty : "show";
                }
                if (showMeridiansButtonTishi == string.Empty)
                {
                    showMeridiansButtonTishi = ShowMeridiansButton.GetComponentInChildren<Text>().color == TextNormalColor ? string.Empty : "show";
                }



                t.color = new Color(0.929f, 0.5686f, 0.062745f);

                hideAllPointsAndMeridians();

                // The 头颈 model keeps the first two children of its "body" object visible in this
                // mode.
                if (modelObject.name == "头颈")
                {
                    modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(true);
                    modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(true);
                }

                Shader tshder = Shader.Find(TransparentShareName);
                Shader stdshder = Shader.Find(StdShaderName);

                // Every non-body mesh is made transparent at alpha 0 with red raised to 1, and its
                // group is activated, so points are invisible but still collidable. Body meshes go
                // back to Standard, label meshes are hidden, and 经络 is hidden when the traversal
                // reaches it.
                AlmeVel.Each(modelObject, true, (er) =>
                {
                    var mr = er.item.GetComponent<MeshRenderer>();

                    if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            material.shader = tshder;
                            if (color.r > 0.8f)
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                            }
                            else
                            {
                                material.SetColor("_Color", new Color(1, color.g, color.b, 0));
                            }
                        }
                        if (!er.item.transform.parent.gameObject.activeSelf)
                        {
                            er.item.transform.parent.gameObject.SetActive(true);
                        }
                    }
                    else if (mr && er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            if (material.shader.name != StdShaderName)
                            {
                                var color = material.GetColor("_Color");
                                material.shader = stdshder;
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                            }
                        }
                    }
                    else if (mr && er.item.name.EndsWith("穴位名称"))
                    {
                        er.item.SetActive(false);

                    }
                    if (er.item.name == "经络" && er.item.activeSelf)
                    {
                        er.item.SetActive(false);
                    }
                });
                // The remaining switches run at the end of the frame: the test mode button is
                // cleared, any open search is closed, and EnabelFindPoint is set.
                StartCoroutine(wait(() =>
                {
                    FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                    if (InputFiled.gameObject.activeSelf)
                    {
                        InputFiled.gameObject.SetActive(false);
                        SearchButton.GetComponentInChildren<Text>().color = TextNormalColor;

                        SearchButton.GetComponent<SearchButtonController>().close();
                    }

                        EnabelFindPoint = true;
                    EnableFindPointTest = false;
                    TitlePanel.SetActive(false);

                    if (InfoImage.gameObject.activeSelf)
                    {
                        InfoImage.gameObject.SetActive(false);
                    }

                    if (!EnableTap)
                    {
                        EnableTap = true;
                    }
                }));

            }
            else
            {

                // Leaving the mode restores points and labels from the points snapshot and
                // meridians from the meridian snapshot: each group is shown at alpha 1 or hidden
                // at alpha 0. Point meshes also get red 1.
                AlmeVel.Each(modelObject, true, (er) =>
                {
                    var mr = er.item.GetComponent<MeshRenderer>();

                    if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        if (er.item.transform.parent.name != "经络")
                        {
                            if (showPointsButtonTishi != string.Empty)
                            {
                                if (!er.item.transform.parent.gameObject.activeSelf)
                                {
                                    er.item.transform.parent.gameObject.SetActive(true);
                                }
                            }
                            else if (er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(false);
                            }
                            foreach (var material in mr.materials)
                            {
                                var color = material.GetColor("_Color");
                                if (showPointsButtonTishi != string.Empty)
                                {
                                    material.SetColor("_Color", new Color(1, color.g, color.b, 1));
                                }
                                else
                                {
                                    material.SetColor("_Color", new Color(1, color.g, color.b, 0));
                                }

                            }
                        }
                        else
                        {
                            if (showMeridiansButtonTishi != string.Empty)
                            {
                                if (!er.item.transform.parent.gameObject.activeSelf)
                                {
                                    er.item.transform.parent.gameObject.SetActive(true);
                                }
                            }
                            else if (er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(false);
                            }
                            foreach (var material in mr.materials)
                            {
                                var color = material.GetColor("_Color");
                                if (showMeridiansButtonTishi != string.Empty)
                                {
                                    material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                }
                                else
                                {
                                    material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                                }
                            }
                        }

                    }
                    else if (mr && er.item.transform.parent && er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        if (showPointsButtonTishi != string.Empty)
                        {
                            if (!er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(true);
                            }
                        }
                        else if (er.item.transform.parent.gameObject.activeSelf)
                        {
                            er.item.transform.parent.gameObject.SetActive(false);
                        }
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            if (showPointsButtonTishi != string.Empty)
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                            }
                            else
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                            }
                        }
                    }
                });

                t.color = TextNormalColor;

                // The display buttons are re-highlighted from the snapshots, and then the
                // snapshots are cleared so the next mode entry takes a fresh one.
                if (showPointsButtonTishi != string.Empty)
                {
                    ShowPointsButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);
                }
                if (showMeridiansButtonTishi != string.Empty)
                {
                    ShowMeridiansButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);
                }
                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;

                EnabelFindPoint = false;
                if (InfoImage.gameObject.activeSelf)
                {
                    InfoImage.gameObject.SetActive(false);
                }
            }
        });

        // Toggles the test mode, which asks the user to tap one named point at a time. Wrong taps
        // are counted in findPointTextCount, up to 3.
        FixedPointsTestButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (InputFiled.gameObject.activeSelf)
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            if (startSelected != null)
            {
                StopCoroutine(startSelected);
            }
            StopAllCoroutines();

            if (ps != null)
            {
                Destroy(ps);
            }

            Resources.UnloadUnusedAssets();

            // Each mode switch restarts the wrong-tap count, which hides the hint image in Update.
            findPointTextCount = 0;
            var t = FixedPointsTestButton.GetComponentInChildren<Text>();

            if (t.color.r == TextNormalColor.r)
            {
                if (showPointsButtonTishi == string.Empty)
                {
                    showPointsButtonTishi = ShowPointsButton.GetComponentInChildren<Text>().color == TextNormalColor ? string.Empty : "show";
                }
                if (showMeridiansButtonTishi == string.Empty)
                {
                    showMeridiansButtonTishi = ShowMeridiansButton.GetComponentInChildren<Text>().color == TextNormalColor ? string.Empty : "show";
                }
                t.color = new Color(0.929f, 0.5686f, 0.062745f);

                if (!EnableTap)
                {
                    EnableTap = true;
                }

                hideAllPointsAndMeridians();
                // Random.Range with int bounds excludes the upper bound, so index is always in
                // range. CommonPointsList must not be empty: with Count 0 the index is 0 and the
                // lookup throws.
                int index = Random.Range(0, CommonPointsList.Count);

                pointTestName = CommonPointsList[index];
                if (InputFiled.gameObject.activeSelf)
                {
                    InputFiled.gameObject.SetActive(false);
                    SearchButton.GetComponentInChildren<Text>().color = TextNormalColor;

                    SearchButton.GetComponent<SearchButtonController>().close();

                }


                TitlePanel.SetActive(true);
                TitleText.text = "“" + pointTestName + "”";
                // The title panel is widened to the text width plus 100 when the quoted name is
                // too long for it.
                if (TitleText.preferredWidth > TitlePanel.GetComponent<RectTransform>().rect.width + 100)
                {
                    TitlePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(TitleText.rectTransform.rect.width + 100, TitlePanel.GetComponent<RectTransform>().rect.height);
                }
                Shader tshder = Shader.Find(TransparentShareName);
                Shader stdshder = Shader.Find(StdShaderName);

                // Same hiding pass as the tap-to-find mode: points are invisible at alpha 0 but
                // keep their colliders, Body is opaque, and labels and 经络 are hidden.
                AlmeVel.Each(modelObject, true, (er) =>
                {
                    var mr = er.item.GetComponent<MeshRenderer>();

                    if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            material.shader = tshder;
                            if (color.r > 0.8f)
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                            }
                            else
                            {
                                material.SetColor("_Color", new Color(1, color.g, color.b, 0));
                            }
                        }
                        if (!er.item.transform.parent.gameObject.activeSelf)
                        {
                            er.item.transform.parent.gameObject.SetActive(true);
                        }
                    }
                    else if (mr && er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {
                            if (material.shader.name != StdShaderName)
                            {
                                var color = material.GetColor("_Color");
                                material.shader = stdshder;
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                            }
                        }
                    }
                    else if (mr && er.item.name.EndsWith("穴位名称"))
                    {
                        er.item.SetActive(false);

                    }
                    if (er.item.name == "经络" && er.item.activeSelf)
                    {
                        er.item.SetActive(false);
                    }
                });
                // Deferred to the end of the frame, the tap-to-find mode is cleared and
                // EnableFindPointTest is set.
                StartCoroutine(wait(() =>
                {
                    AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                    if (InfoImage.gameObject.activeSelf)
                    {
                        InfoImage.gameObject.SetActive(false);
                    }
                    EnabelFindPoint = false;
                    EnableFindPointTest = true;
                }));

            }
            else
            {
                // Leaving the test mode restores groups from the snapshots as the tap-to-find mode
                // does, and additionally returns Body meshes to Standard at full alpha.
                AlmeVel.Each(modelObject, true, (er) =>
                {
                    var stdshder = Shader.Find(StdShaderName);
                    var mr = er.item.GetComponent<MeshRenderer>();

                    if (mr && er.item.transform.parent && !er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        if (er.item.transform.parent.name != "经络")
                        {
                            if (showPointsButtonTishi != string.Empty)
                            {
                                if (!er.item.transform.parent.gameObject.activeSelf)
                                {
                                    er.item.transform.parent.gameObject.SetActive(true);
                                }
                            }
                            else if (er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(false);
                            }
                            foreach (var material in mr.materials)
                            {
                                var color = material.GetColor("_Color");
                                if (showPointsButtonTishi != string.Empty)
                                {
                                    material.SetColor("_Color", new Color(1, color.g, color.b, 1));
                                }
                                else
                                {
                                    material.SetColor("_Color", new Color(1, color.g, color.b, 0));
                                }

                            }
                        }
                        else
                        {
                            if (showMeridiansButtonTishi != string.Empty)
                            {
                                if (!er.item.transform.parent.gameObject.activeSelf)
                                {
                                    er.item.transform.parent.gameObject.SetActive(true);
                                }
                            }
                            else if (er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(false);
                            }
                            foreach (var material in mr.materials)
                            {
                                var color = material.GetColor("_Color");
                                if (showMeridiansButtonTishi != string.Empty)
                                {
                                    material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                                }
                                else
                                {
                                    material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                                }
                            }
                        }

                    }
                    else if (mr && er.item.transform.parent && er.item.transform.parent.name.EndsWith("穴位名称") && !er.item.name.StartsWith("Body"))
                    {
                        if (showPointsButtonTishi != string.Empty)
                        {
                            if (!er.item.transform.parent.gameObject.activeSelf)
                            {
                                er.item.transform.parent.gameObject.SetActive(true);
                            }
                        }
                        else if (er.item.transform.parent.gameObject.activeSelf)
                        {
                            er.item.transform.parent.gameObject.SetActive(false);
                        }
                        foreach (var material in mr.materials)
                        {
                            var color = material.GetColor("_Color");
                            if (showPointsButtonTishi != string.Empty)
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                            }
                            else
                            {
                                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
                            }
                        }
                    }
                    else if (mr && er.item.name.StartsWith("Body"))
                    {
                        foreach (var material in mr.materials)
                        {

                            var color = material.GetColor("_Color");
                            if (material.shader.name != StdShaderName)
                            {
                                material.shader = stdshder;
                            }
                            material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                        }
                    }
                });

                // On the 头颈 model the two body children are shown again after the restore.
                if (modelObject.name == "头颈")
                {
                    modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(true);
                    modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(true);
                }

                if (showPointsButtonTishi != string.Empty)
                {
                    ShowPointsButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);
                }
                if (showMeridiansButtonTishi != string.Empty)
                {
                    ShowMeridiansButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);
                }
                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;

                t.color = TextNormalColor;
                pointTestName = string.Empty;

                // Forgets which test names were already answered, so a new round can draw any
                // name.
                findedPointsList.Clear();

                TitlePanel.SetActive(false);
                EnableFindPointTest = false;
                if (InfoImage.gameObject.activeSelf)
                {
                    InfoImage.gameObject.SetActive(false);
                }

                // On desktop platforms the background logo comes back when the test ends.
                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && !BgLogoController.Instance.gameObject.activeSelf)
                {
                    BgLogoController.Instance.gameObject.SetActive(true);

                }
            }
        });

        // Toggles drawing mode. Turning it on spawns a "line" prefab under LineRoot and locks
        // gestures and most buttons; turning it off destroys every stroke and unlocks them.
        BrushButton.onClick.AddListener(() =>
        {
            if (InfoImage.gameObject.activeSelf || ErrorPanel.activeSelf
            || GRUI.transform.Find("aboutPanel").gameObject.activeSelf || GRUI.transform.Find("settingPanel").gameObject.activeSelf || GRUI.transform.Find("sharePanel").gameObject.activeSelf)
            {
                return;
            }
            if (InfoImage.gameObject.activeSelf)
            {
                return;
            }
            if (ErrorPanel.activeSelf)
            {
                return;
            }
            Debug.Log("===> 画笔！");
            var t = BrushButton.GetComponentInChildren<Text>();

            if (t.color.r == TextNormalColor.r)
            {
                t.color = new Color(0.929f, 0.5686f, 0.062745f);

                GameObject line = Instantiate(Resources.Load<GameObject>("line"));
                line.name = "line";

                line.transform.SetParent(LineRoot.transform);
                var lc = line.GetComponent<LineController>();
                lc.MainCamera = MyCamera;
                lc.Enable = true;
                Color col = new Color(1, 0, 0);
                line.GetComponent<LineRenderer>().material.SetColor("_Color", col);

                line.GetComponent<LineRenderer>().positionCount = 0;
                // Width scales with the field of view: at FOV 30 a stroke is 0.0004 wide, half its
                // width at FOV 60.
                line.GetComponent<LineRenderer>().startWidth = brushWidth / 60 * Camera.main.fieldOfView;
                line.GetComponent<LineRenderer>().endWidth = brushWidth / 60 * Camera.main.fieldOfView;
                line.GetComponent<LineRenderer>().useWorldSpace = false;


                if (EnableTap)
                {
                    EnableTap = false;
                }


                AlmeVel.Instance.EnableFingerGestures = false;
                
                makeFuncButtonDisable(ShowPointsButton);
                makeFuncButtonDisable(ShowMeridiansButton);
                // With the search field open, the field itself is disabled instead of the two mode
                // buttons.
                if (!InputFiled.gameObject.activeSelf)
                {
                    makeFuncButtonDisable(FixedPointsTestButton);
                    makeFuncButtonDisable(AccuraeFixedPointsButton);
                }
                else
                {
                    InputFiled.enabled = false;
                }
                makeFuncButtonDisable(SearchButton);
                makeOtherButtonDisable(OtherPanelController.Instance.AboutButton);
                makeOtherButtonDisable(OtherPanelController.Instance.SettingButton);
                makeOtherButtonDisable(OtherPanelController.Instance.ShareButton);
                makeOtherButtonDisable(OtherPanelController.Instance.LookAtButton);
                makeOtherButtonDisable(FuncButtonController.Instance.gameObject.GetComponent<Button>());
                makeOtherButtonDisable(BtsjButton);
            }
            else
            {
                t.color = TextNormalColor;
                AlmeVel.Instance.EnableFingerGestures = true;
                if (!EnableTap)
                {
                    EnableTap = true;
                }
                // Destroy is deferred to the end of the frame, so childCount and GetChild stay
                // valid while this loop runs.
                for (int i = 0; i < LineRoot.transform.childCount; i++)
                {
                    Destroy(LineRoot.transform.GetChild(i).gameObject);
                }
                makeFuncButtonEnable(ShowPointsButton);
                makeFuncButtonEnable(ShowMeridiansButton);
                if (!InputFiled.gameObject.activeSelf)
                {
                    makeFuncButtonEnable(FixedPointsTestButton);
                    makeFuncButtonEnable(AccuraeFixedPointsButton);
                }
                else
                {
                    InputFiled.enabled = true;
                }
                makeFuncButtonEnable(SearchButton);
                makeOtherButtonEnable(OtherPanelController.Instance.AboutButton);
                makeOtherButtonEnable(OtherPanelController.Instance.SettingButton);
                makeOtherButtonEnable(OtherPanelController.Instance.ShareButton);
                makeOtherButtonEnable(OtherPanelController.Instance.LookAtButton);
                makeOtherButtonEnable(FuncButtonController.Instance.gameObject.GetComponent<Button>());
                makeOtherButtonEnable(BtsjButton);
            }
            Resources.UnloadUnusedAssets();
        });

        // Switches to the whole-body model. It acts only when this button's text red is exactly 1
        // (white, set by change(false)); the selected region carries the highlight colour, so
        // pressing it again does nothing.
        BodyButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            //全身
            var t = BodyButton.GetComponentInChildren<Text>();
            if (t.color.r == 1)//白色
            {
                LoadModelPanel.SetActive(true);

                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;


                Debug.Log("===> 全身按钮被按了！");

                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }
                if (ps)
                {
                    Destroy(ps);
                    ps = null;
                }
                EnableFindPointTest = false;
                EnabelFindPoint = false;
                pointTestName = string.Empty;
                StopAllCoroutines();

                ArrawImage.gameObject.SetActive(false);
                TitlePanel.SetActive(false);
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);

                PointsList.Clear();
                CommonPointsList.Clear();

                // Marks this region as selected and the others as not; MoreButton exists only off
                // the phone platforms.
                change(BodyButton, true);

                change(TouJingButton, false);
                change(XiongQiangButton, false);
                change(FuQiangButton, false);
                change(ShouZhouButton, false);
                change(XiZuButton, false);
                if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                {
                    change(MoreButton, false);
                }

                FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;

                if(SearchController.Instance && SearchController.Instance.Target)
                {
                    SearchController.Instance.Target = null;
                }

                searchButtonReduction();


                AlmeVel.LoadResourcesAsync<GameObject>("meridian/quanshen", (progress, asset, rr) =>
                {
                    if (asset != null)
                    {
                        FuncButtonController.Instance.Layout(false, false);



                        // The old model is destroyed immediately rather than at frame end, so the
                        // scene never holds two models. The camera is reset before instantiation
                        // so initModel records the pose relative to the reset camera.
                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -10f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        // The name must be set because other handlers test modelObject.name
                        // against 全身 and 头颈.
                        modelObject.name = "全身";

                        initModel();


                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);

                    }
                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                // Skips the first three bytes, which in a UTF-8 file with a byte order mark are
                // the mark. The file must start with one, or its first characters are lost; a file
                // shorter than three bytes throws.
                PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
                        foreach (var item in PointsJsonData.Keys)
                        {
                            foreach (JsonData subitem in PointsJsonData[item])
                            {
                                PointsList.Add(subitem["name"].ToString());
                            }
                        }

                    }
                });

                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log("===>" + www.text);

                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                            }
                        }

                    }
                });
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }
                Resources.UnloadUnusedAssets();
            }
        });

        // Switches to the 头颈 region. It mirrors the whole-body handler, but PointsList takes only
        // the "Neck" entries and CommonPointsList only the 头颈 entries.
        TouJingButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            var t = TouJingButton.GetComponentInChildren<Text>();

            if (t.color.r == 1)
            {
                LoadModelPanel.SetActive(true);
                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;
                StopAllCoroutines();

                Resources.UnloadUnusedAssets();

                Debug.Log("===> 头颈按钮被按了！");
                InfoText.text = "头颈按钮被按了！";

                PointsList.Clear();
                CommonPointsList.Clear();

                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);

                change(TouJingButton, true);
                change(BodyButton, false);
                change(XiongQiangButton, false);
                change(FuQiangButton, false);
                change(ShouZhouButton, false);
                change(XiZuButton, false);
                if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                {
                    change(MoreButton, false);
                }
                FuncButtonController.Instance.Layout(true, false);

                InfoText.text = "开始加载头颈模型！";
                AlmeVel.LoadResourcesAsync<GameObject>("meridian/toujing", (progress, asset, rr) =>
                {
                    InfoText.text = "加载头颈模型中...";
                    if (asset != null)
                    {
                        InfoText.text = "头颈模型处理中";

                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -10f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        modelObject.name = "头颈";
                        // The first two children of "body" are activated before initModel;
                        // initModel deactivates objects other than those named "body" as the
                        // traversal visits them.
                        modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(true);
                        modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(true);


                        initModel();

                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);

                        InfoText.text = "加载头颈模型加载完成！";
                    
                    }
                    else
                    {
                        InfoText.text = "加载头颈模型加载失败！";
                    }

                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                        PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in PointsJsonData.Keys)
                        {
                            // Only the first "Neck" key is read, and the loop stops there.
                            if (item == "Neck")
                            {
                                foreach (JsonData subitem in PointsJsonData[item])
                                {
                                    PointsList.Add(subitem["name"].ToString());
                                }
                                break;
                            }

                        }

                    }
                });

                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log("===>" + www.text);

                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            if (item != "头颈")
                            {
                                continue;
                            }
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                            }
                        }

                    }
                });
                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }
                if (ps)
                {
                    Destroy(ps);
                    ps = null;
                }
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.CanClick = true;
                }
                EnableFindPointTest = false;
                EnabelFindPoint = false;
                pointTestName = string.Empty;

                ArrawImage.gameObject.SetActive(false);
                TitlePanel.SetActive(false);
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);
                FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
                // Resets the two mode buttons' icons to full alpha, in case drawing mode left them
                // dimmed.
                var image = FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                image = AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);

                if (SearchController.Instance && SearchController.Instance.Target)
                {
                    SearchController.Instance.Target = null;
                }

                searchButtonReduction();


                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }

                Resources.UnloadUnusedAssets();
            }
        });

        // Switches to the 胸腔 region: PointsList takes every key of AcuInfo.json and
        // CommonPointsList only the 胸腔 entries.
        XiongQiangButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            var t = XiongQiangButton.GetComponentInChildren<Text>();

            if (t.color.r == 1)
            {
                LoadModelPanel.SetActive(true);

                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;
                StopAllCoroutines();

                Resources.UnloadUnusedAssets();

                Debug.Log("===> 胸腔按钮被按了！");

                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);

                PointsList.Clear();
                CommonPointsList.Clear();

                change(XiongQiangButton, true);

                change(TouJingButton, false);
                change(BodyButton, false);
                change(FuQiangButton,false);
                change(ShouZhouButton, false);
                change(XiZuButton, false);
                if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                {
                    change(MoreButton, false);
                }
                FuncButtonController.Instance.Layout(true, false);

                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }
                if (ps)
                {
                    Destroy(ps);
                    ps = null;
                }
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.CanClick = true;
                }
                EnableFindPointTest = false;
                EnabelFindPoint = false;
                pointTestName = string.Empty;

                ArrawImage.gameObject.SetActive(false);
                TitlePanel.SetActive(false);
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);
                FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
                var image = FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                image = AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                if (SearchController.Instance && SearchController.Instance.Target)
                {
                    SearchController.Instance.Target = null;
                }

                searchButtonReduction();

                AlmeVel.LoadResourcesAsync<GameObject>("meridian/xiongqiang", (progress, asset, rr) =>
                {


                    if (asset != null)
                    {
                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -10f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        modelObject.name = "胸腔";

                        initModel();

                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);

                    }

                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                        PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in PointsJsonData.Keys)
                        {
                            foreach (JsonData subitem in PointsJsonData[item])
                            {
                                PointsList.Add(subitem["name"].ToString());
                            }
                        }

                    }
                });

                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log("===>" + www.text);

                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            if (item != "胸腔")
                            {
                                continue;
                            }
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                            }
                        }

                    }
                });
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }
                Resources.UnloadUnusedAssets();
            }
        });
        // Switches to the 腹腔 region. Its camera starts at z −9 instead of −10, and its common
        // points come from the key 腹部.
        FuQiangButton.onClick.AddListener(() =>
          {
              if (IsBrushOrPopActivity())
              {
                  return;
              }
              if (!EnableTap)
              {
                  return;
              }
              var t = FuQiangButton.GetComponentInChildren<Text>();

              if (t.color.r == 1)
              {
                  showPointsButtonTishi = string.Empty;
                  showMeridiansButtonTishi = string.Empty;
                  LoadModelPanel.SetActive(true);
                  StopAllCoroutines();

                  Resources.UnloadUnusedAssets();

                  Debug.Log("===> 胸腔按钮被按了！");

                  InfoImage.gameObject.SetActive(false);
                  ErrorPanel.SetActive(false);

                  PointsList.Clear();
                  CommonPointsList.Clear();

                  change(FuQiangButton, true);

                  change(TouJingButton, false);
                  change(XiongQiangButton, false);
                  change(BodyButton, false);
                  change(ShouZhouButton, false);
                  change(XiZuButton, false);
                  if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                  {
                      change(MoreButton, false);
                  }
                  FuncButtonController.Instance.Layout(true, false);

                  if (startSelected != null)
                  {
                      StopCoroutine(startSelected);
                  }
                  if (ps)
                  {
                      Destroy(ps);
                      ps = null;
                  }
                  if (FindPointTestTextController.Instance)
                  {
                      FindPointTestTextController.Instance.CanClick = true;
                  }
                  EnableFindPointTest = false;
                  EnabelFindPoint = false;
                  pointTestName = string.Empty;

                  ArrawImage.gameObject.SetActive(false);
                  TitlePanel.SetActive(false);
                  InfoImage.gameObject.SetActive(false);
                  ErrorPanel.SetActive(false);
                  FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                  AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                  ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                  ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
                  var image = FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                  image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                  image = AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                  image.color = new Color(image.color.r, image.color.g, image.color.b, 1);

                  if (SearchController.Instance && SearchController.Instance.Target)
                  {
                      SearchController.Instance.Target = null;
                  }

                  searchButtonReduction();

                  AlmeVel.LoadResourcesAsync<GameObject>("meridian/fuqiang", (progress, asset, rr) =>
                {


                    if (asset != null)
                    {
                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -9f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        modelObject.name = "腹腔";

                        initModel();

                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);
                        // This offset is applied after initModel has recorded initPosition, so
                        // LookAtButtonClick returns the model to the pre-offset position rather
                        // than this one.
                        modelObject.transform.localPosition = new Vector3(0, 0, 1);

                        Debug.Log("===> 位置：" + modelObject.transform.position);

                    }

                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                        PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in PointsJsonData.Keys)
                        {
                            foreach (JsonData subitem in PointsJsonData[item])
                            {
                                PointsList.Add(subitem["name"].ToString());
                            }
                        }

                    }
                });

                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            if (item != "腹部")
                            {
                                continue;
                            }
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                                Debug.Log("====> " + point.ToString());
                            }
                        }

                    }
                });

                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }

                Resources.UnloadUnusedAssets();
            }
        });

        // Switches to the 手肘 region from the shoubi prefab: PointsList takes the "Arm" entries and
        // CommonPointsList the 手肘 entries.
        ShouZhouButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            var t = ShouZhouButton.GetComponentInChildren<Text>();

            if (t.color.r == 1)
            {
                LoadModelPanel.SetActive(true);

                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;
                StopAllCoroutines();

                Resources.UnloadUnusedAssets();

                Debug.Log("===> 手肘按钮被按了！");
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);

                PointsList.Clear();
                CommonPointsList.Clear();

                change(ShouZhouButton, true);
                change(TouJingButton, false);
                change(XiongQiangButton, false);
                change(FuQiangButton, false);
                change(BodyButton, false);
                change(XiZuButton, false);
                if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                {
                    change(MoreButton, false);
                }
                FuncButtonController.Instance.Layout(true, false);

                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }
                if (ps)
                {
                    Destroy(ps);
                    ps = null;
                }
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.CanClick = true;
                }
                EnableFindPointTest = false;
                EnabelFindPoint = false;
                pointTestName = string.Empty;

                ArrawImage.gameObject.SetActive(false);
                TitlePanel.SetActive(false);
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);
                FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
                var image = FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                image = AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                if (SearchController.Instance && SearchController.Instance.Target)
                {
                    SearchController.Instance.Target = null;
                }

                searchButtonReduction();


                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log("===>" + www.text);

                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            if (item != "手肘")
                            {
                                continue;
                            }
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                            }
                        }

                    }
                });

                AlmeVel.LoadResourcesAsync<GameObject>("meridian/shoubi", (progress, asset, rr) =>
                {


                    if (asset != null)
                    {
                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -10f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        modelObject.name = "手肘";

                        initModel();

                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);

                    }

                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                        PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in PointsJsonData.Keys)
                        {
                            if (item == "Arm")
                            {
                                foreach (JsonData subitem in PointsJsonData[item])
                                {
                                    PointsList.Add(subitem["name"].ToString());
                                }
                                break;
                            }
                        }
                    }
                });

                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }

                Resources.UnloadUnusedAssets();
            }
        });

        // Switches to the 膝足 region from the xizu prefab: PointsList takes the "KneeFoot" entries
        // and CommonPointsList the 膝足 entries.
        XiZuButton.onClick.AddListener(() =>
        {
            if (IsBrushOrPopActivity())
            {
                return;
            }
            if (!EnableTap)
            {
                return;
            }
            var t = XiZuButton.GetComponentInChildren<Text>();

            if (t.color.r == 1)
            {
                LoadModelPanel.SetActive(true);

                showPointsButtonTishi = string.Empty;
                showMeridiansButtonTishi = string.Empty;
                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                }
                StopAllCoroutines();
                Resources.UnloadUnusedAssets();

                Debug.Log("===> 膝足按钮被按了！");
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);

                PointsList.Clear();
                CommonPointsList.Clear();

                change(XiZuButton, true);
                change(TouJingButton, false);
                change(XiongQiangButton, false);
                change(FuQiangButton, false);
                change(ShouZhouButton, false);
                change(BodyButton, false);
                if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                {
                    change(MoreButton, false);
                }
                FuncButtonController.Instance.Layout(true, false);

                if (startSelected != null)
                {
                    StopCoroutine(startSelected);
                    startSelected = null;
                }
                if (ps)
                {
                    Destroy(ps);
                    ps = null;
                }
                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.CanClick = true;
                }
                EnableFindPointTest = false;
                EnabelFindPoint = false;
                pointTestName = string.Empty;

                ArrawImage.gameObject.SetActive(false);
                TitlePanel.SetActive(false);
                InfoImage.gameObject.SetActive(false);
                ErrorPanel.SetActive(false);
                FixedPointsTestButton.GetComponentInChildren<Text>().color = TextNormalColor;
                AccuraeFixedPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
                ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
                var image = FixedPointsTestButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                image = AccuraeFixedPointsButton.transform.Find("Image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                if (SearchController.Instance && SearchController.Instance.Target)
                {
                    SearchController.Instance.Target = null;
                }

                searchButtonReduction();


                AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log("===>" + www.text);

                        var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in jd.Keys)
                        {
                            if (item != "膝足")
                            {
                                continue;
                            }
                            foreach (var point in jd[item])
                            {
                                CommonPointsList.Add(point.ToString());
                            }
                        }

                    }
                });

                AlmeVel.LoadResourcesAsync<GameObject>("meridian/xizu", (progress, asset, rr) =>
                {


                    if (asset != null)
                    {
                        Object.DestroyImmediate(modelObject, true);
                        modelObject = null;

                        Camera.main.fieldOfView = 60f;
                        Camera.main.transform.position = new Vector3(0, 1, -10f);
                        Camera.main.transform.rotation = Quaternion.identity;
                        modelObject = Instantiate(asset as GameObject);
                        Resources.UnloadUnusedAssets();
                        modelObject.name = "膝足";

                        initModel();

                        FingerGesturesController.Instance.ObjectList.Add(modelObject);
                        FingerGesturesController.Instance.TargetObject = modelObject;
                        AlmeVel.Instance.EnableFingerGestures = true;

                        LoadModelPanel.SetActive(false);

                    }

                });

                AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
                {
                    if (www.error == null)
                    {

                        Debug.Log("===>" + www.text);

                        PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                        foreach (var item in PointsJsonData.Keys)
                        {
                            if (item == "KneeFoot")
                            {
                                foreach (JsonData subitem in PointsJsonData[item])
                                {
                                    PointsList.Add(subitem["name"].ToString());
                                }
                                break;
                            }
                        }

                    }
                });


                if (FindPointTestTextController.Instance)
                {
                    FindPointTestTextController.Instance.isTransparent = false;
                }

                Resources.UnloadUnusedAssets();
            }
        });

        // MoreButton may be unassigned; when it is present it opens morePanel under the same
        // guards.
        if (MoreButton)
        {
            MoreButton.onClick.AddListener(() => {
                if (IsBrushOrPopActivity())
                {
                    return;
                }
                if (!EnableTap)
                {
                    return;
                }
                GRUI.transform.Find("morePanel").gameObject.SetActive(true);
            });
        }


    }

    /// <summary>
    /// Region buttons use their own pair of states: selected is highlight text on a 0.235-alpha
    /// black background, unselected is white text on a clear one. White is used here instead of
    /// TextNormalColor, so the region handlers' red == 1 test is not affected by the background
    /// setting.
    /// </summary>
    private void change(Button button, bool isChanged)
    {
        var t = button.GetComponentInChildren<Text>();
        if (isChanged)
        {
            // The exact float comparison works because the selected state is always written with
            // the same 0.929f literal.
            if (t.color.r != 0.929f)
            {
                t.color = new Color(0.929f, 0.5686f, 0.062745f);
                button.GetComponent<Image>().color = new Color(0, 0, 0, 0.235094f);
            }
        }
        else
        {
            if (t.color.r != 1)
            {
                t.color = new Color(1, 1, 1);
                
                button.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Closes any open search by turning off the search button's highlight and deactivating the
    /// SearchController object.
    /// </summary>
    private void searchButtonReduction()
    {
        SearchButton.GetComponentInChildren<Text>().color = TextNormalColor;

        if (SearchController.Instance)
        {
            SearchController.Instance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开始的加载模块
    /// </summary>
    private void load()
    {
        LoadModelPanel.SetActive(true);

        
        ShowPointsButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);
        ShowMeridiansButton.GetComponentInChildren<Text>().color = new Color(0.929f, 0.5686f, 0.062745f);

        AlmeVel.Instance.GRUI = RootCanvas;

        AlmeVel.LoadResourcesAsync<GameObject>("meridian/quanshen", (progress, asset, rr) =>
        {

            if (asset != null)
            {
                // No model exists yet at startup, so there is nothing to destroy and the camera
                // keeps its scene pose, which initModel then records.
                modelObject = Instantiate(asset as GameObject);
                modelObject.name = "全身";
                initModel();


                // Taps become possible only once a model exists.
                EnableTap = true;


                FingerGesturesController.Instance.ObjectList.Add(modelObject);
                FingerGesturesController.Instance.TargetObject = modelObject;
                AlmeVel.Instance.EnableFingerGestures = true;
                var meridian = modelObject.transform.Find("经络");

                meridian.gameObject.SetActive(true);


                for (int i = 0; i < meridian.childCount; i++)
                {
                    var material = meridian.GetChild(i).GetComponent<MeshRenderer>().material;
                    if (material.shader.name != TransparentShareName)
                    {
                        material.shader = Shader.Find(TransparentShareName);
                    }
                    if (material.GetColor("_Color").a != 1)
                    {
                        material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b,
                            1));
                    }
                    if (!meridian.GetChild(i).gameObject.activeSelf)
                    {
                        meridian.GetChild(i).gameObject.SetActive(true);
                    }
                }
                for (int i = 0; i < meridian.childCount; i++)
                {
                    var one_meridian = meridian.transform.GetChild(i);
                    for (int j = 0; j < modelObject.transform.childCount; j++)
                    {
                        var point_group = modelObject.transform.GetChild(j);
                        if (point_group.name.StartsWith(one_meridian.name) || point_group.name.StartsWith("奇穴"))
                        {
                            if (!point_group.gameObject.activeSelf)
                            {
                                point_group.gameObject.SetActive(true);
                            }
                            // Label groups are shown but their meshes are not touched here;
                            // initModel has already made them transparent at alpha 1.
                            if (!point_group.name.EndsWith("穴位名称"))
                            {
                                for (int k = 0; k < point_group.childCount; k++)
                                {
                                    var point = point_group.GetChild(k).gameObject;
                                    if (!point.activeSelf)
                                    {
                                        point.SetActive(true);
                                    }
                                    var material = point.GetComponent<MeshRenderer>().material;
                                    if (material.shader.name != TransparentShareName)
                                    {
                                        material.shader = Shader.Find(TransparentShareName);
                                    }
                                    if (material.GetColor("_Color").a != 1)
                                    {
                                        material.SetColor("_Color", new Color(material.GetColor("_Color").r, material.GetColor("_Color").g, material.GetColor("_Color").b,
                                            1));
                                    }
                                }
                            }
                        }
                    }
                }
                change(BodyButton, true);

                LoadModelPanel.SetActive(false);
            }

        });

        AlmeVel.LoadWWW(Path.StreamingAssets("AcuInfo.json"), (www) =>
        {
            // Shows the load error text; on success the error is null, which empties InfoText.
            InfoText.text = www.error;

            if (www.error == null)
            {

                Debug.Log("===>" + www.text);

                PointsJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
                  


                foreach (var item in PointsJsonData.Keys)
                {
                    foreach (JsonData subitem in PointsJsonData[item])
                    {
                         
                        PointsList.Add(subitem["name"].ToString());
                    }
                }
            }
        });

        AlmeVel.LoadWWW(Path.StreamingAssets("newPoints.json"), (www) =>
        {
            if (www.error == null)
            {
                Debug.Log("===>" + www.text);
                NewPointsJD = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
                foreach (var item in NewPointsJD.Keys)
                {
                    foreach (JsonData subitem in NewPointsJD[item])
                    {
                        NewPointsList.Add(subitem["name"].ToString());
                    }
                }
            }
        });

        AlmeVel.LoadWWW(Path.StreamingAssets("Meridian.json"), (www) =>
        {
            if (www.error == null)
            {
                Debug.Log("===>" + www.text);
                MeridianJsonData = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                // Meridian.json must have a top-level "Meridian" array whose items carry "name".
                foreach (JsonData subitem in MeridianJsonData["Meridian"])
                {
                    MeridianList.Add(subitem["name"].ToString());
                }
            }
        });

        AlmeVel.LoadWWW(Path.StreamingAssets("commonPoints.json"), (www) =>
        {
            if (www.error == null)
            {
                Debug.Log("===>" + www.text);
                var jd = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));

                foreach (var item in jd.Keys)
                {
                    foreach (var point in jd[item])
                    {
                        CommonPointsList.Add(point.ToString());
                    }
                }
            }
        });


    }

    /// <summary>
    /// Runs action at the end of the current frame, after the current frame's changes have been
    /// applied; a null action is skipped.
    /// </summary>
    IEnumerator wait(System.Action action)
    {
        yield return new WaitForEndOfFrame();
        if (action != null)
        {
            action();
        }
    }

    private void OnMouseScroll(float axis)
    {
    }

    /// <summary>
    /// Test names already answered this round; it is cleared once it is as long as
    /// CommonPointsList.
    /// </summary>
    public List<string> findedPointsList;
    public string pointTestName;
    /// <summary>
    /// Counts wrong answers in the test mode, capped at 3; Update shows TishiImage once the count
    /// reaches 3.
    /// </summary>
    public int findPointTextCount;

    /// <summary>
    /// Returns true when any current touch lies over a graphic of GRUI's GraphicRaycaster, stopping
    /// at the first touch that hits. With a mouse and no touches the loop never runs, so the result
    /// is false.
    /// </summary>
    public bool CheckGUIRaycastObjects()
    {
        var ret = false;
        var touches = Input.touches;
        
        for (var i = 0; i < Input.touches.Length; i++)
        {
            var pointerData = new PointerEventData(EventSystem.current)
            {
                pressPosition = touches[i].position,
                position = touches[i].position
            };

            var list = new List<RaycastResult>();
            GRUI.GetComponent<GraphicRaycaster>().Raycast(pointerData, list);
            hitUIResultList = list;
            InfoText.text = "gui：" + list.Count;
            if (list.Count > 0)
            {
                ret = true;
                break;
            }
        }
        return ret;

    }

    private bool isMouseScoll = false;

    /// <summary>
    /// Ignores a tap when taps are off, when a touch is over the UI, or when a pinch is active and
    /// the tap came from finger index 0 (isMouseScoll is set by OnPinch). Otherwise it branches on
    /// whether the gesture selected an object.
    /// </summary>
    private void OnTap(TapGesture gesture)
    {
        if (!EnableTap || CheckGUIRaycastObjects() ||
            (isMouseScoll && gesture.Fingers [0].Index == 0))
        {
            return;
        }

        if (gesture.Selection)
        {
            tap_on_object(gesture);
        }
        else
        {
            tap_on_space();
        }
    }

    private void tap_on_object(TapGesture gesture)
    {
        Tap_on_Object(gesture.Selection);
    }

    /// <summary>
    /// 当点击到物体的处理
    /// </summary>
    /// <param name="obj"></param>
    public void Tap_on_Object(GameObject obj)
    {
        
        Debug.Log("===> 点击到" + obj.name + " " + pointTestName);
        if (obj.name.StartsWith("Body"))
        {
            InfoImage.gameObject.SetActive(false);
            // While either display toggle is on, a body tap is never an error. In the tap-to-find
            // mode it always is; in the test mode it is an error only while meshes are not in the
            // isTransparent state, and it increments the wrong-tap count.
            if (ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor || ShowMeridiansButton.GetComponentInChildren<Text>().color != TextNormalColor)
            {
                ErrorPanel.SetActive(false);
            }
            else if (EnabelFindPoint)
            {
                ErrorPanel.SetActive(true);
            }
            else if (EnableFindPointTest)
            {
                if (FindPointTestTextController.Instance.isTransparent == true)
                {
                    ErrorPanel.SetActive(false);
                }
                else
                {
                    ErrorPanel.SetActive(true);
                    if (findPointTextCount < 3)
                    {
                        findPointTextCount++;
                    }
                }
            }

            return;
        }
        Debug.Log("===> 存在 " + obj.name);

        
        bool found = false;


        PopPanelController popPanelController = InfoImage.gameObject.GetComponent<PopPanelController>();

        // Placeholder texts stay when no JSON entry matches.
        popPanelController.Title_1.text = obj.name;
        popPanelController.Info_1.text = "信息正在完善中...";
        popPanelController.Title_2.text = "主治";
        popPanelController.Info_2.text = popPanelController.Info_1.text;

        if (ErrorPanel.activeSelf)
        {
            ErrorPanel.SetActive(false);
        }

        var meirdianMat = obj.GetComponent<MeshRenderer>().material;


        // In the tap-to-find mode, tapping a meridian is an error. A tapped point, hidden at alpha
        // 0 since the mode began, is made opaque so found points stay visible.
        if (!InputFiled.gameObject.activeSelf && EnabelFindPoint)
        {
            if (AllSelectableMeridianList.Contains(obj.name))
            {
                ErrorPanel.SetActive(true);
                return;
            }

            if (meirdianMat.GetColor("_Color").a != 1)
            {
                meirdianMat.SetColor("_Color", new Color(meirdianMat.GetColor("_Color").r, meirdianMat.GetColor("_Color").g, meirdianMat.GetColor("_Color").b, 1));
            }
        }

        // Text lookup runs only when points are displayed, a search or a find mode is active, or
        // the tap is on the current test target, matched exactly or by prefix.
        if (ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor ||
            SearchButton.GetComponentInChildren<Text>().color != TextNormalColor ||
            EnabelFindPoint ||
            EnableFindPointTest ||
            obj.name == pointTestName ||
            (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
        {
            // Matching is by prefix: a data name "A" also matches objects "A2". break leaves only
            // the inner loop, so later keys are still scanned, and a later match overwrites the
            // texts written by an earlier one.
            foreach (var item in PointsJsonData.Keys)
            {
                foreach (JsonData subitem in PointsJsonData[item])
                {
                    var name = subitem["name"].ToString();
                    if (obj.name.StartsWith(name))
                    {
                        found = true;
                        updateInfo(true, subitem);
                        break;
                    }
                }
            }
        }

        if (!found)
        {
            if (ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                SearchButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                EnabelFindPoint ||
                EnableFindPointTest ||
                obj.name == pointTestName ||
                (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
            {
                foreach (var item in NewPointsJD.Keys)
                {
                    foreach (JsonData subitem in NewPointsJD[item])
                    {
                        var name = subitem["name"].ToString();
                        if (obj.name.StartsWith(name))
                        {
                            found = true;
                            updateInfo(true, subitem);
                            break;
                        }
                    }
                }
            }
        }

        if (!found)
        {
            if (ShowMeridiansButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                SearchButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                EnableFindPointTest ||
                EnabelFindPoint ||
                obj.name == pointTestName ||
                (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
            {
                // Meridian names must match the object name exactly, unlike the prefix match used
                // for points.
                foreach (var item in MeridianJsonData.Keys)
                {
                    foreach (JsonData subitem in MeridianJsonData[item])
                    {
                        var meridianName = subitem["name"];
                        if (meridianName.ToString() == obj.name)
                        {
                            found = true;
                            updateInfo(false, subitem);
                            break;
                        }
                    }
                }
            }
        }

        if (!found)
        {
            Debug.Log("===> " + obj.name + " 没有信息文本");
            if (ShowMeridiansButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                SearchButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                EnableFindPointTest ||
                EnabelFindPoint ||
                obj.name == pointTestName ||
                (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
            {
                if (AllSelectableMeridianList.Contains(obj.name))
                {
                    popPanelController.Title_1.text = obj.name;
                    popPanelController.Info_1.text = "信息正在完善中...";
                    popPanelController.Title_2.text = "主治";
                    popPanelController.Info_2.text = popPanelController.Info_1.text;
                }

            }

            if (ShowPointsButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                SearchButton.GetComponentInChildren<Text>().color != TextNormalColor ||
                EnabelFindPoint ||
                EnableFindPointTest ||
                obj.name == pointTestName ||
                (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
            {
                if (AllSelectablePointsList.Contains(obj.name))
                {
                    popPanelController.Title_1.text = obj.name;
                    popPanelController.Info_1.text = "信息正在完善中...";
                    popPanelController.Title_2.text = "主治";
                    popPanelController.Info_2.text = popPanelController.Info_1.text;
                }
            }

        }
        // Scrolls the pop-up back to its start; a vertical normalized position of 1 is the top of
        // the content.
        InfoImage.gameObject.GetComponent<ScrollRect>().normalizedPosition = Vector2.one;

        if (!InputFiled.gameObject.activeSelf)
        {
            if (EnableFindPointTest)
            {

                // A correct answer is the exact name or any name that starts with it.
                if (pointTestName == obj.name || (!string.IsNullOrEmpty(pointTestName) && obj.name.StartsWith(pointTestName)))
                {
                    if (FindPointTestTextController.Instance.isTransparent == false)
                    {
                        if (meirdianMat.GetColor("_Color").a != 1)
                        {
                            meirdianMat.SetColor("_Color", new Color(meirdianMat.GetColor("_Color").r, meirdianMat.GetColor("_Color").g, meirdianMat.GetColor("_Color").b, 1));
                        }

                        // Marks the answer as found and draws the next target. When the found list
                        // reaches the list's length it is cleared first. With 5 common points and
                        // 4 found, adding the fifth clears the list, and the draw may then repeat
                        // any name, including the one just answered.
                        List<string> list = new List<string>();
                        list.AddRange(CommonPointsList);
                        findedPointsList.Add(pointTestName);
                        if (findedPointsList.Count >= list.Count)
                        {
                            findedPointsList.Clear();
                        }
                        do
                        {
                            var index = Random.Range(0, CommonPointsList.Count);
                            pointTestName = list[index];
                        }
                        while (findedPointsList.Contains(pointTestName));

                        TitleText.text = "“" + pointTestName + "”";
                    }
                    if (ErrorPanel.activeSelf)
                    {
                        ErrorPanel.SetActive(false);
                    }
                    findPointTextCount = 0;
                }
                else
                {
                    // A wrong answer in the test mode hides the pop-up, shows the error panel, and
                    // returns before the pop-up can open.
                    if (FindPointTestTextController.Instance.isTransparent == false)
                    {
                        InfoImage.gameObject.SetActive(false);
                        if (!ErrorPanel.activeSelf)
                        {
                            ErrorPanel.SetActive(true);
                        }
                        if (findPointTextCount < 3)
                        {
                            findPointTextCount++;
                        }
                    }
                    return;
                }
            }
        }
        // The pop-up opens only for opaque meshes or for the current search target, so parts faded
        // to alpha 0 stay silent until a mode rule has made them opaque.
        if (meirdianMat.GetColor("_Color").a == 1 || (InputFiled.gameObject.activeSelf && SearchController.Instance.Target == obj))
        {
            InfoImage.gameObject.SetActive(true);
        }
        if (InfoImage.gameObject.activeSelf)
        {
            InfoImage.gameObject.GetComponent<PopPanelController>().ReLayout();
            PopPanelController.Instance.StartPopInfoAnimation(obj);
        }
    }

    /// <summary>
    /// Draws a new test target outside findedPointsList, clearing the list once it is as long as
    /// CommonPointsList. The do/while draws until it finds an unused name, so at least one name in
    /// CommonPointsList must be outside the found list.
    /// </summary>
    public void RandomPoint()
    {
        if (findedPointsList.Count == CommonPointsList.Count)
        {
            findedPointsList.Clear();
        }
        do
        {
            var index = Random.Range(0, CommonPointsList.Count);
            pointTestName = CommonPointsList[index];
        }
        while (findedPointsList.Contains(pointTestName));

        TitleText.text = "“" + pointTestName + "”";

    }

    /// <summary>
    /// Tapping empty space only closes the info pop-up.
    /// </summary>
    private void tap_on_space()
    {

        if (InfoImage.gameObject.activeSelf)
        {
            InfoImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="isPoint"></param>
    /// <param name="jsonData"></param>
    private void updateInfo(bool isPoint, JsonData jsonData)
    {

        var name = jsonData["name"].ToString();
        var info1 = isPoint ? jsonData["positioning"].ToString() : jsonData["xunxing"].ToString();
        var info2 = isPoint ? jsonData["attending"].ToString() : jsonData["zhuzhi"].ToString();
        if (info1.StartsWith("循行："))
        {
            info1 = info1.Substring(3);
        }
        else if (info1.StartsWith("循行"))
        {
            info1 = info1.Substring(2);
        }
        if (info2.StartsWith("主治："))
        {
            info2 = info2.Substring(3);
        }
        else if (info2.StartsWith("主治"))
        {
            info2 = info2.Substring(2);
        }

        PopPanelController popPanelController = InfoImage.gameObject.GetComponent<PopPanelController>();
        popPanelController.Title_1.text = name;
        popPanelController.Info_1.text = info1;
        popPanelController.Info_2.text = info2;
    }


    /// <summary>
    /// 设置文本弹出框的坐标
    /// </summary>
    /// <param name="pos"></param>
    private void infoImagePos(Vector2 pos)
    {
        if (pos.y > Screen.height - infoPanelHeight / 2)
        {
            InfoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, Screen.height - pos.y, 0);
        }
        else if (pos.y < infoPanelHeight / 2)
        {
            InfoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, infoPanelHeight - pos.y, 0);
        }
        else
        {
            InfoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, infoPanelHeight / 2, 0);
        }

        if (pos.x > Screen.width - (infoPanelWidth + infoImageWidth) && pos.x < Screen.width - infoPanelWidth)
        {

            InfoImage.rectTransform.sizeDelta = new Vector2(Screen.width - pos.x - infoPanelWidth, InfoImage.rectTransform.rect.height);
            InfoImage.rectTransform.anchoredPosition3D = new Vector3(pos.x, pos.y, 0);

        }
        else if (pos.x > Screen.width - infoPanelWidth)
        {
            InfoImage.rectTransform.anchoredPosition3D = new Vector3(pos.x - infoImageWidth, pos.y, 0);
            InfoImage.rectTransform.sizeDelta = new Vector2(infoImageWidth, InfoImage.rectTransform.rect.height);
            InfoPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-(infoImageWidth + infoPanelWidth),
                InfoPanel.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
        }
        else
        {

            InfoImage.rectTransform.sizeDelta = new Vector2(infoImageWidth, InfoImage.rectTransform.rect.height);
            InfoImage.rectTransform.anchoredPosition3D = new Vector3(pos.x, pos.y, 0);
        }
    }

    /// <summary>
    /// 隐藏所有的经络和穴位
    /// </summary>
    private void hideAllPointsAndMeridians()
    {
        var meridian = modelObject.transform.Find("经络");

        if (meridian.gameObject.activeSelf)
        {
            meridian.gameObject.SetActive(false);
        }

        for (int i = 0; i < meridian.childCount; i++)
        {
            var one_meridian = meridian.transform.GetChild(i);
            for (int j = 0; j < modelObject.transform.childCount; j++)
            {
                var point_group = modelObject.transform.GetChild(j);
                if (point_group.name.StartsWith(one_meridian.name) || point_group.name.StartsWith("奇穴"))
                {
                    if (point_group.gameObject.activeSelf)
                    {
                        point_group.gameObject.SetActive(false);
                    }

                }
            }
        }
        ShowPointsButton.GetComponentInChildren<Text>().color = TextNormalColor;
        ShowMeridiansButton.GetComponentInChildren<Text>().color = TextNormalColor;
    }


    /// <summary>
    /// 初始化模型——》挂载脚本——》初始化：相机、位置和旋转
    /// </summary>
    private void initModel()
    {
        modelObject.transform.SetParent(MyCamera.transform);

        initPosition = modelObject.transform.position;
        initRotation = modelObject.transform.rotation;
        initFOV = MyCamera.fieldOfView;
        if (LineRoot.transform.childCount != 0)
        {
            AlmeVel.Instance.EnableFingerGestures = true;
            if (!EnableTap)
            {
                EnableTap = true;
            }
            for (int i = 0; i < LineRoot.transform.childCount; i++)
            {
                Destroy(LineRoot.transform.GetChild(i).gameObject);
            }
        }

        // The lists are rebuilt from this model's names, so names from an earlier model do not
        // remain.
        AllSelectablePointsList.Clear();
        AllSelectableMeridianList.Clear();

        AlmeVel.Each(modelObject, false, (er) =>
        {
            if (er.item.name != "body")
            {
                er.item.SetActive(false);
            }
            else
            {
                AlmeVel.Each(er.item, true, (r) =>
                {
                    var mr = r.item.GetComponent<MeshRenderer>();

                    if (mr != null)
                    {
                        r.item.AddComponent<MeshCollider>();
                    }
                });
            }
        });

        var meridian = modelObject.transform.Find("经络");

        for (int i = 0; i < meridian.childCount; i++)
        {
            var one_meridian = meridian.GetChild(i);
            one_meridian.gameObject.AddComponent<MeshCollider>();

            var material = one_meridian.GetComponent<MeshRenderer>().material;
            if (material.shader.name != TransparentShareName)
            {
                material.shader = Shader.Find(TransparentShareName);
            }

            addAllSelectableName(AllSelectableMeridianList, one_meridian.name);

            // Each 经络 child must have a root sibling with exactly the same name, since the group
            // is used without a null check; 奇穴 below must exist too.
            var neibo = modelObject.transform.Find(one_meridian.name);

            for (int j = 0; j < neibo.childCount; j++)
            {
                var point = neibo.GetChild(j);
                point.gameObject.AddComponent<MeshCollider>();
                var pointMaterial = point.GetComponent<MeshRenderer>().material;
                if (pointMaterial.shader.name != TransparentShareName)
                {
                    pointMaterial.shader = Shader.Find(TransparentShareName);
                }
                addAllSelectableName(AllSelectablePointsList, point.name);

            }
        }

        meridian = modelObject.transform.Find("奇穴");

        for (int i = 0; i < meridian.childCount; i++)
        {
            var point = meridian.GetChild(i);
            point.gameObject.AddComponent<MeshCollider>();
            var pointMaterial = point.GetComponent<MeshRenderer>().material;
            if (pointMaterial.shader.name != TransparentShareName)
            {
                pointMaterial.shader = Shader.Find(TransparentShareName);
            }
            addAllSelectableName(AllSelectablePointsList, point.name);
        }

        Shader tshder = Shader.Find(TransparentShareName);

        // Label meshes become transparent at full alpha, so later passes that skip
        // already-transparent materials leave them visible.
        AlmeVel.Each(modelObject, true, (er) =>
        {
            var mr = er.item.GetComponent<MeshRenderer>();
            if (mr && er.item.transform.parent.name.EndsWith("穴位名称"))
            {
                foreach (var material in mr.materials)
                {
                    if (material.shader.name != TransparentShareName)
                    {
                        var color = material.GetColor("_Color");
                        material.shader = tshder;
                        material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                    }
                }
            }
        });
    }

    /// <summary>
    /// Keeps the list as the shortest distinct name prefixes. A new name is skipped when an entry
    /// equals it or is its prefix, and it replaces the first entry that starts with it. Example:
    /// ["AB","AC"] plus "A" gives ["A","AC"], and adding "A3" then changes nothing.
    /// </summary>
    private void addAllSelectableName(List<string> l, string addName)
    {
        var isAll = false;
        var isAdd = true;
        var index = -1;
        foreach (var item in l)
        {
            ++index;
            if(item == addName || addName.StartsWith(item))
            {
                isAdd = false;
                break;
            }
            if(item.StartsWith(addName))
            {
                isAll = true;
                isAdd = false;
                break;
            }
        }
        if (isAdd)
        {
            l.Add(addName);

        }
        if(isAll)
        {
            l[index] = addName;
        }
    }

    /// <summary>
    /// 清除文本
    /// </summary>
    private void clearpop()
    {
        if (InfoImage.gameObject.activeSelf)
        {
            InfoImage.gameObject.SetActive(false);
        }
        if (ErrorPanel.activeSelf)
        {
            ErrorPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Last rotation step from a drag, in degrees around world x and y, passed to the direction
    /// panel.
    /// </summary>
    public Vector2 RotateAngle;

    /// <summary>
    /// 拖拽
    /// </summary>
    /// <param name="gesture"></param>
    private void OnDrag(DragGesture gesture)
    {
        if (EnableTap && gesture.Phase == ContinuousGesturePhase.Updated && AlmeVel.Instance.EnableFingerGestures && !CheckGUIRaycastObjects())
        {
            if (MainPanelController.Instance)
            {
                MainPanelController.Instance.ScreenAction();
            }
            clearpop();


            if (gesture.Fingers[0].Index == 0 && canDurg)
            {
                if (modelObject)
                {

                    var rx = gesture.DeltaMove.y * Time.deltaTime * 10;
                    var ry = -gesture.DeltaMove.x * Time.deltaTime * 10;
                    RotateAngle = new Vector2(rx, ry);
                    modelObject.transform.Rotate(gesture.DeltaMove.y * Time.deltaTime * 10, -gesture.DeltaMove.x * Time.deltaTime * 10, 0, Space.World);
                    DirectionPanelController.Instance.DirButton.GetComponent<OnButtonPressed>().OnModleDrug(gesture.DeltaMove, RotateAngle);
                }
            }
            else if (gesture.Fingers[0].Index == 1)
            {

                Debug.Log("===>" + gesture.DeltaMove);
                // Panning moves 0.1 world units per pixel per second of frame time.
                modelObject.transform.Translate(new Vector3(gesture.DeltaMove.x * Time.deltaTime * 0.1f, gesture.DeltaMove.y * Time.deltaTime * 0.1f, 0), Space.World);
            }
        }
    }

    /// <summary>
    /// 平移
    /// </summary>
    /// <param name="gesture"></param>
    private void OnCustomDrag(DragGesture gesture)
    {
        if (CheckGUIRaycastObjects())
        {
            return;
        }
        if (EnableTap && gesture.DeltaMove != Vector2.zero && AlmeVel.Instance.EnableFingerGestures)
        {
            if (MainPanelController.Instance)
            {
                MainPanelController.Instance.ScreenAction();
            }
            clearpop();
            modelObject.transform.Translate(new Vector3(gesture.DeltaMove.x * Time.deltaTime * 0.04f, gesture.DeltaMove.y * Time.deltaTime * 0.04f, 0), Space.World);
            WhenMouseDrag();

        }
    }

    /// <summary>
    /// 当鼠标拖动的时候让图片、面板归位
    /// </summary>
    private void WhenMouseDrag()
    {
        InfoImage.gameObject.SetActive(false);
        ErrorPanel.SetActive(false);
    }

    public GameObject pinchObj;
    private Vector3 screenPinchCenterPos;
    private Vector3 preScreenPinchObjectPos;

    /// <summary>
    /// 当捏合的时候
    /// </summary>
    /// <param name="gesture"></param>

    private void OnPinch(PinchGesture gesture)
    {
        if (CheckGUIRaycastObjects())
        {
            return;
        }
        // A zero Delta ends pinch tracking, which lets OnTap accept index-0 taps again.
        if (!AlmeVel.Instance.EnableFingerGestures || gesture.Delta == 0)
        {
            isMouseScoll = false;
            return;
        }
        if (!EnableTap)
        {
            return;
        }
        isMouseScoll = true;
        float scrollScale = 1;
        if (Application.platform != RuntimePlatform.Android &&
            Application.platform != RuntimePlatform.IPhonePlayer)
        {
            scrollScale = 10;
        }
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            if (Input.touchCount == 2)
            {
                screenPinchCenterPos = new Vector3((Input.touches[0].position.x + Input.touches[1].position.x) / 2,
                    (Input.touches[0].position.y + Input.touches[1].position.y) / 2);
            }
            else
            {
                screenPinchCenterPos = Input.mousePosition;
            }

            // pinchObj is parented only the first time; later pinches reuse the same child of the
            // model.
            if (pinchObj.transform.parent == null)
            {
                pinchObj.transform.SetParent(modelObject.transform);
            }
            pinchObj.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screenPinchCenterPos.x, screenPinchCenterPos.y,
                AlmeVel.Instance.ScreenzToWorldz(Camera.main, modelObject.transform.position.z)));
            preScreenPinchObjectPos = screenPinchCenterPos;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            float ss = modelObject.transform.localScale.x;
            // At scale 1, Delta 60 and 60 fps, mobile adds 0.01 per frame and desktop 0.1.
            ss = ss + (gesture.Delta / 100) * Time.deltaTime * scrollScale;
            if (ss < 0.1f)
            {
                modelObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            else
            {
                modelObject.transform.localScale = new Vector3(ss, ss, ss);
            }
            Vector3 screenPinchObjectPos = Camera.main.WorldToScreenPoint(pinchObj.transform.position);
            Vector3 offsetPinchObjectPos = preScreenPinchObjectPos - screenPinchObjectPos;
            Vector3 modelScreenPos = Camera.main.WorldToScreenPoint(modelObject.transform.position);
            Vector3 dstScreenPos = modelScreenPos + offsetPinchObjectPos;
            modelObject.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(dstScreenPos.x, dstScreenPos.y,
                AlmeVel.Instance.ScreenzToWorldz(Camera.main, modelObject.transform.position.z)));

            if (MainPanelController.Instance)
            {
                MainPanelController.Instance.ScreenAction();
            }
            InfoImage.gameObject.SetActive(false);
            ErrorPanel.SetActive(false);

        }
    }

    private float width;
    private float height;
    private bool isStartHideErr;

    /// <summary>
    /// Per-frame upkeep. It gates gestures while the pointer is on the UI, widens the title, shows
    /// the arrow in the find modes off Windows, and handles Back on phones (the first press opens
    /// the prompt, the second quits). It also records whether a press began off the UI, shows the
    /// hint after 3 wrong taps, re-runs layout on resize, and schedules the error panel to close.
    /// </summary>
    private void Update()
    {
        if(AlmeVel.Instance.IsOnUI)
        {
            FingerGesturesController.Instance.EnableRotate = false;
            FingerGesturesController.Instance.EnableScale = false;
            FingerGesturesController.Instance.EnableMove = false;
        }
        else
        {
            FingerGesturesController.Instance.EnableRotate = true;
            FingerGesturesController.Instance.EnableScale = true;
            FingerGesturesController.Instance.EnableMove = true;
        }

        if(TitleText.preferredWidth > TitlePanel.GetComponent<RectTransform>().rect.width)
        {
            TitlePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(TitleText.rectTransform.rect.width + 100, TitlePanel.GetComponent<RectTransform>().rect.height);
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (ArrawImage.gameObject.activeSelf)
            {
                ArrawImage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (EnableFindPointTest == true || EnabelFindPoint == true)
            {
                if (ArrawImage.gameObject.activeSelf == false)
                {
                    ArrawImage.gameObject.SetActive(true);
                }
            }
            else
            {
                if (ArrawImage.gameObject.activeSelf)
                {
                    ArrawImage.gameObject.SetActive(false);
                }
            }
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        { 
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                if(ExitPromptPanel.activeSelf)
                {
                    Application.Quit();
                }
                else
                {
                    ExitPromptPanel.SetActive(true);
                }
            }
        }

        // On touch devices a touch may also register as mouse button 0, so the mouse branch
        // usually catches it first.
        if (Input.GetMouseButtonDown(0))
        {
            canDurg = IsTapSpace(Input.mousePosition);

        }
        else if (Input.touchCount != 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            canDurg = IsTapSpace(Input.touches[0].position);
        }


        if (findPointTextCount < 3)
        {
            if (TishiImage.gameObject.activeSelf == true)
            {
                TishiImage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (TishiImage.gameObject.activeSelf == false)
            {
                TishiImage.gameObject.SetActive(true);
            }
        }
        // width and height start at 0, so layout runs again on the first frame and after every
        // resolution or orientation change.
        if (width != Screen.width || height != Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
            layout();
        }

        // isStartHideErr ensures only one close timer runs per appearance of the panel; the first
        // appearance also shows hint sprite 1 until it is dismissed.
        if (ErrorPanel.activeSelf && isStartHideErr == false)
        {
            StartCoroutine(hideErr());
            isStartHideErr = true;
            if (isFirst2)
            {
                changeOutTishiButtonSprite(1);

                if (!OutButtonChildButton.activeSelf)
                {
                    OutButtonChildButton.SetActive(true);
                }
            }

        }
        else if (!ErrorPanel.activeSelf)
        {
            isStartHideErr = false;
        }
    }

    /// <summary>
    /// 判断当前鼠标或触摸是否在空白区域
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsTapSpace(Vector2 pos)
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);

        var guiRaycaster = GRUI.GetComponent<GraphicRaycaster>();

        List<RaycastResult> results = new List<RaycastResult>();

        //设置点击事件的位置  

        pointerData.pressPosition = pos;
        pointerData.position = pos;

        //发射射线  

        guiRaycaster.Raycast(pointerData, results);
        if (results.Count > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Closes the error panel one second after it appears and allows the next appearance to start a
    /// new timer.
    /// </summary>
    private IEnumerator hideErr()
    {
        yield return new WaitForSeconds(1);
        ErrorPanel.gameObject.SetActive(false);
        isStartHideErr = false;
    }
}
