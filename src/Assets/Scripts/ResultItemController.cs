/*
 * Handles a click on one search-result entry, which is shown as a Button, and applies the choice
 * to the shared Controller singleton. For a model result (type 0) it activates the object and
 * gives it a MeshCollider. It then restores shaders on the previous selection, makes the clicked
 * object the only selected one, fades every other model result and leaves the chosen one opaque.
 * It hides the result panel one frame later. For a video result (type 1) it writes the clip name
 * into the search field, passes it to the popup panel to show the video, and hides the input
 * field. The listener is added in Start, so searchResult must be assigned before the button can be
 * clicked usefully.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using almevel;

public class ResultItemController : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside. Its type picks the branch: obj is used for models and VideoClip for
    /// videos. Any other type value makes a click only log and set the right panel flag.
    /// </summary>
    public InputFieldController.searchResult searchResult;
    private Button button;
    private void Start()
    {
        button = GetComponent<Button>();
        // The delegate reads searchResult when the click happens, not when Start runs, so
        // reassigning the field later changes what each click selects.
        button.onClick.AddListener(delegate() {
            Debug.Log("===> 点击了" + button.GetComponentInChildren<Text>().text);

            //点击结果列表 每次切换模型 都要确保 渲染右侧图片
            if (!Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel) {
                // This is set on every click, whatever the result type, so the right panel redraws
                // its image for the new choice.
                Controller.Instance.RightPanel.GetComponent<RightPanelControler>().canReShowModel = true;
            }
            
            if (searchResult.type == 0) {//模型类型的东西
                if(searchResult.obj.activeSelf == false) {
                    searchResult.obj.SetActive(true);
                }

                //添加模型的MeshCollider
                if (!searchResult.obj.GetComponent<MeshCollider>()) {
                    searchResult.obj.AddComponent<MeshCollider>();
                }

                //当前值变为 对应 prevalue  最后退格时可以正常工作
                Controller.Instance.InputField.GetComponent<InputFieldController>().prevalue = searchResult.obj.name;

                //清空搜索框 并填充 当前搜索结果
                Controller.Instance.InputField.text = searchResult.obj.name;

                //取消之前的抠图效果
                if (Controller.Instance.CurrentSelectedObjestsList.Count != 0) {
                    // Each object from the previous selection goes back to its earlier shader:
                    // transparent if the popup panel lists it as transparent, otherwise standard.
                    // This must run before the list is cleared below, or those objects would keep
                    // their highlight shader.
                    foreach (var thisModel in Controller.Instance.CurrentSelectedObjestsList) {
                        MeshRenderer meshRenderer = thisModel.GetComponent<MeshRenderer>();

                        //这里一样 要判断 之前这个物体是不是 处于透明状态
                        if (!Controller.Instance.PopupPanel.GetComponent<PopupPanelController>().TransparentObjectsList.Contains(thisModel)) {
                            foreach (Material mat in meshRenderer.materials) {
                                if (mat.shader != Controller.Instance.std) {
                                    mat.shader = Controller.Instance.std;
                                }
                            }
                        } else {
                            foreach (Material mat in meshRenderer.materials) {
                                if (mat.shader != Controller.Instance.transparent) {
                                    mat.shader = Controller.Instance.transparent;
                                }
                            }
                        }
                    }
                }

                //当前选中 这个物体 还有名字也换了
                Controller.Instance.CurrentModelObject = searchResult.obj;
                // After this the selection holds exactly one object.
                Controller.Instance.CurrentSelectedObjestsList.Clear();
                Controller.Instance.CurrentSelectedObjestsList.Add(searchResult.obj);

                //修改底部名字 为 当前点击的对象的名字
                Controller.Instance.LocalText.text = searchResult.obj.name;


                //把所有的进入透明状态
                InputFieldController inputfiledController = Controller.Instance.InputField.GetComponent<InputFieldController>();
                if (inputfiledController.allSearchItemsLsit != null && inputfiledController.allSearchItemsLsit.Count != 0) {
                    foreach (InputFieldController.searchItem item in inputfiledController.allSearchItemsLsit) {
                        // Every other model among the search items loses its MeshCollider and is
                        // faded to layer 0. The chosen model keeps the collider added above.
                        if (item.type == 0 && item.obj != searchResult.obj) {
                            if (item.obj.GetComponent<MeshCollider>()) {
                                Destroy(item.obj.GetComponent<MeshCollider>());
                            }

                            // The skin entry is faded through every mesh under the body's child
                            // found by the first name literal, at alpha 0.15 rather than 0.1. The
                            // sibling found by the second literal is then hidden.
                            if (item.obj.name == Controller.Pifu_skin) {
                                AlmeVel.Each(Controller.Instance.body.transform.Find("皮肤").gameObject, true, delegate (AlmeVel.EachResult er) {
                                    MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                    if (mr) {
                                        foreach (Material mat in mr.materials) {
                                            if (mat.shader != Controller.Instance.transparent) {
                                                mat.shader = Controller.Instance.transparent;
                                            }
                                            Color oldColor = mat.GetColor("_Color");
                                            // Only alpha changes here. For example, a colour of
                                            // (0.8, 0.6, 0.5, 1) becomes (0.8, 0.6, 0.5, 0.15).
                                            mat.SetColor("_Color", new Color(oldColor.r, oldColor.g, oldColor.b, 0.15f));
                                        }
                                        er.item.layer = 0;
                                    }
                                });
                                item.obj.transform.parent.Find("眼睛").gameObject.SetActive(false);
                            } else {
                                foreach (Material mat in item.obj.GetComponent<MeshRenderer>().materials) {
                                    if (mat.shader != Controller.Instance.transparent) {
                                        mat.shader = Controller.Instance.transparent;
                                    }
                                    Color oldColor = mat.GetColor("_Color");
                                    mat.SetColor("_Color", new Color(oldColor.r, oldColor.g, oldColor.b, 0.1f));
                                }
                                item.obj.layer = 0;
                            }
                            
                        } else if (item.type == 0) {
                            // This branch is the chosen object itself. If it is the skin, its
                            // meshes return to the standard shader at alpha 1 and the hidden
                            // sibling is shown again.
                            if (item.obj.name == Controller.Pifu_skin) {//皮肤下的网格都恢复不透明 眼睛重新显示
                                AlmeVel.Each(Controller.Instance.body.transform.Find("皮肤").gameObject, true, delegate (AlmeVel.EachResult er) {
                                    MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
                                    if (mr) {
                                        foreach (Material mat in mr.materials) {
                                            if (mat.shader != Controller.Instance.std) {
                                                mat.shader = Controller.Instance.std;
                                            }
                                            Color oldColor = mat.GetColor("_Color");
                                            mat.SetColor("_Color", new Color(oldColor.r, oldColor.g, oldColor.b, 1));
                                        }
                                    }
                                });
                                item.obj.transform.parent.Find("眼睛").gameObject.SetActive(true);
                            }
                            // The chosen object's own materials are reset as well, so it ends
                            // opaque even if an earlier click had faded it.
                            foreach (Material mat in item.obj.GetComponent<MeshRenderer>().materials) {//最后不透明度改为1
                                if (mat.shader != Controller.Instance.std) {
                                    mat.shader = Controller.Instance.std;
                                }
                                //透明度
                                Color oldColor = mat.GetColor("_Color");
                                mat.SetColor("_Color", new Color(oldColor.r, oldColor.g, oldColor.b, 1));
                            }
                        }
                    }
                }

                // The selected model goes on layer 8, while every faded model was moved to layer
                // 0.
                searchResult.obj.layer = 8;

                #region deal with Controller
                //更改Controller的当前SearchedObject
                Controller.Instance.SearchedObject = searchResult.obj;
                //搜索结果 自动消失
                StartCoroutine(hide(Controller.Instance.InputField.GetComponent<InputFieldController>().ResultPanel));
                // This runs in the same frame the hide coroutine was started, before the panel is
                // deactivated at the end of the frame.
                Controller.Instance.InputField.GetComponent<InputFieldController>().ShowResultObject(searchResult.obj);
                #endregion

            } else if (searchResult.type == 1) {//视频类型的东西
                //当前值变为 对应 prevalue  最后退格时可以正常工作
                Controller.Instance.InputField.GetComponent<InputFieldController>().prevalue = searchResult.VideoClip.name;

                //清空搜索框 并填充 当前搜索结果
                Controller.Instance.InputField.text = searchResult.VideoClip.name;

                //右侧 视频类型
                PopupPanelController popupPanelController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
                // tapName has to be set before showVideoClick is called on the next line.
                popupPanelController.tapName = searchResult.VideoClip.name;
                popupPanelController.showVideoClick();

                // In the video branch the whole input field object is hidden, not just the result
                // panel.
                StartCoroutine(hide(Controller.Instance.InputField.gameObject));
            }
        });
    }

    /// <summary>
    /// Waits for the end of the current frame before deactivating, so the click handler finishes
    /// and the frame renders before the object is turned off.
    /// </summary>
    IEnumerator hide(GameObject hideObje) {
        yield return new WaitForEndOfFrame();
        hideObje.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
