/*
 * Handles clicks on a Text label. A point label makes MeridianController look at that point, while
 * the label "下一个穴位" restores the model and picks a new random point. CanClick gates both paths:
 * the point path leaves it false, and the reset path sets it back to true when done. Both paths
 * work through MeridianController's shared Instance and its model object, and BgLogoController's
 * object is hidden in the point path and shown again in the reset path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using almevel;


/// <summary>
/// 左侧穴位点击事件脚本
/// </summary>
public class FindPointTestTextController : MonoBehaviour, IPointerClickHandler
{
    private static FindPointTestTextController instance;

    private Text text;

    public bool isTransparent;
    //是否能够点击
    public bool CanClick = true;

    public static FindPointTestTextController Instance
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
        text = this.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        if (MeridianController.Instance.IsBrushOrPopActivity()) { return; }
        Debug.Log("===> 鼠标点击了" + text.text);
        if (text.text != "下一个穴位" && CanClick)
        {
            Debug.Log("===> 点击查看某穴位！");
            CanClick = false;
            isTransparent = true;
            BgLogoController.Instance.gameObject.SetActive(false);
            MeridianController.Instance.LookAtButtonClick(null);
            // Drops the first and last characters of the label to get the name, e.g. "[ABC]"
            // becomes "ABC"; a label shorter than two characters makes Substring throw.
            MeridianController.Instance.LookAtPoint(text.text.Substring(1, text.text.Length - 2));
            // For the model named "头颈", the first two children under its "body" child are hidden
            // here and shown again at the end of the reset branch.
            if (MeridianController.Instance.modelObject.name == "头颈")
            {
                MeridianController.Instance.modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(false);
                MeridianController.Instance.modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(false);
            }
            // The counter is set to 0 every time a point is opened from a label.
            MeridianController.Instance.findPointTextCount = 0;
        }
        else
        {
            if (CanClick)
            {
                CanClick = false;
                isTransparent = false;
                BgLogoController.Instance.gameObject.SetActive(true);
                TitlePanelController.Instance.T1.text = "请准确找出";
                Shader stdshder = Shader.Find(MeridianController.StdShaderName);
                // Restores full opacity on every material of renderers whose object name starts
                // with "Body". Each material is first switched to the shader named StdShaderName
                // if it uses another one; its RGB is kept and only alpha is set to 1.
                AlmeVel.Each(MeridianController.Instance.modelObject, true, er =>
                {
                    MeshRenderer meshRenderer = er.item.GetComponent<MeshRenderer>();
                    if (meshRenderer && er.item.name.StartsWith("Body"))
                    {
                        Material[] materials = meshRenderer.materials;
                        foreach (Material material in materials)
                        {
                            Color oldc = material.GetColor("_Color");
                            if (material.shader.name != MeridianController.StdShaderName) { material.shader = stdshder; }
                            material.SetColor("_Color", new Color(oldc.r, oldc.g, oldc.b, 1));
                        }
                    }
                });
                // Stops MeridianController's recorded startSelected coroutine, if any, before a
                // new random point is chosen.
                if (MeridianController.Instance.startSelected != null)
                {
                    MeridianController.Instance.StopCoroutine(MeridianController.Instance.startSelected);
                }
                // Sets the mesh colour on ps's parent object to opaque red, destroys ps and clears
                // the reference, so this block is skipped on the next reset.
                if (MeridianController.Instance.ps)
                {
                    var go = MeridianController.Instance.ps.transform.parent.gameObject;
                    var mer_mesh = go.GetComponent<MeshRenderer>();
                    mer_mesh.material.SetColor("_Color", new Color(1, 0, 0, 1));
                    Destroy(MeridianController.Instance.ps);
                    MeridianController.Instance.ps = null;
                }
              
                MeridianController.Instance.RandomPoint();
                CanClick = true;
                if (MeridianController.Instance.modelObject.name == "头颈")
                {
                    MeridianController.Instance.modelObject.transform.Find("body").GetChild(0).gameObject.SetActive(true);
                    MeridianController.Instance.modelObject.transform.Find("body").GetChild(1).gameObject.SetActive(true);
                }
            }
        }
    }
}
