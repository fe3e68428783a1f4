/*
 * Closes search mode and undoes its visual effects on the model. close destroys
 * MeridianController's ps object, resets the button text colour and hides the input field. If a
 * search target exists, it removes the target's first child and resets the target's materials to
 * the standard shader in red; it also stops the selection coroutine. When isTransparent is set, it
 * walks the model, restores full opacity on the meshes, and shows or hides the point-name objects
 * according to the ShowPointsButton text colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchButtonController : MonoBehaviour
{
    private static SearchButtonController instance;

    public static SearchButtonController Instance { get { return instance; } }

    /// <summary>
    /// Read and cleared through the component on MeridianController.Instance.SearchButton, not
    /// through this instance directly.
    /// </summary>
    public bool isTransparent;

    private void Awake()
    {
        instance = this;
    }

    public void close()
    {
        if (MeridianController.Instance.ps != null)
        {
            Object.Destroy(MeridianController.Instance.ps);
            MeridianController.Instance.ps = null;
        }
        var textComp = this.GetComponentInChildren<Text>();
        textComp.color = MeridianController.Instance.TextNormalColor;
        // The input field is looked up by name two levels up the hierarchy.
        this.transform.parent.parent.Find("InputField").gameObject.SetActive(false);
        var tshder = Shader.Find(MeridianController.StdShaderName);
        if (SearchController.Instance.Target)
        {
            if (SearchController.Instance.Target.transform.childCount != 0)
            {
                Object.Destroy(SearchController.Instance.Target.transform.GetChild(0).gameObject);
            }
            var mr = SearchController.Instance.Target.GetComponent<MeshRenderer>();
            // Recolours only meshes whose parent name does not end with the suffix "穴位名称".
            if (mr && SearchController.Instance.Target.transform.parent && SearchController.Instance.Target.transform.parent.name.EndsWith("穴位名称") == false)
            {
                foreach (var item in mr.materials)
                {
                    Color color = item.GetColor("_Color");
                    // A material is reset only if it uses another shader or its red channel is not
                    // 1. It then gets the standard shader and opaque pure red.
                    if (item.shader.name != MeridianController.StdShaderName || color.r != 1)
                    {
                        item.shader = tshder;
                        item.SetColor("_Color", new Color(1, 0.0F, 0.0F, 1));
                    }
                }
            }
        }
        // Stops MeridianController's startSelected coroutine; the field itself is not cleared
        // here.
        if (MeridianController.Instance.startSelected != null)
        {
            MeridianController.Instance.StopCoroutine(MeridianController.Instance.startSelected);
        }
        if (MeridianController.Instance.SearchButton.GetComponent<SearchButtonController>().isTransparent)
        {
            MeridianController.Instance.SearchButton.GetComponent<SearchButtonController>().isTransparent = false;
            // For each item visited under modelObject, meshes whose parent name lacks the suffix
            // are given the standard shader and alpha 1, keeping their RGB.
            almevel.AlmeVel.Each(MeridianController.Instance.modelObject, true, (er)=>
            {
                var mr = er.item.GetComponent<MeshRenderer>();
                if (mr && er.item.transform.parent && er.item.transform.parent.name.EndsWith("穴位名称") == false)
                {
                    foreach (var item in mr.materials)
                    {
                        Color color = item.GetColor("_Color");
                        if (item.shader.name != MeridianController.StdShaderName || color.a != 1)
                        {
                            item.shader = tshder;
                            item.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
                        }
                    }
                }
                else if (er.item.name.EndsWith("穴位名称") && MeridianController.Instance.ShowPointsButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor)
                {
                    if(er.item.activeSelf == false)
                        er.item.SetActive(true);
                }
                else if (er.item.name.EndsWith("穴位名称") && MeridianController.Instance.ShowPointsButton.GetComponentInChildren<Text>().color == MeridianController.Instance.TextNormalColor)
                {
                    if(er.item.activeSelf)
                        er.item.SetActive(false);
                }
            });
        }       
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
