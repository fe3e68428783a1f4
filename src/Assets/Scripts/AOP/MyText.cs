/*
 * Cross-checks acupoint and meridian names between model prefabs and JSON data files, gathering
 * each set into de-duplicated lists. Start loads six meridian models and several StreamingAssets
 * JSON files, and scans two folders for prefab names. For each body region in commonPoints.json it
 * reloads the matching model to confirm that every listed common point exists on it. Results
 * arrive through load callbacks, so the lists fill as each load completes; missing common points
 * are logged and kept in ErrorInfo.
 */
using almevel;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MyText : MonoBehaviour {

    /// <summary>
    /// Entries are "meridian-point" strings, or "奇穴-point" for extra points.
    /// </summary>
    List<string> AllPointsOnModel;
    List<string> AllMeridiansOnModel;
    List<string> AllPointsInJson;
    List<string> AllMeridiansInJson;
    List<string> CommonPointsList;
    int Num;
    List<string> list1;
    List<string> list2;
    List<string> ErrorInfo;

    void Start() {

        ErrorInfo = new List<string>();
        AllMeridiansInJson = new List<string>();
        AllMeridiansOnModel = new List<string>();
        AllPointsInJson = new List<string>();
        AllPointsOnModel = new List<string>();
        CommonPointsList = new List<string>(); 

        List<string> commone_name_list = new List<string>();
        
        commone_name_list.Add("fuqiang");
        commone_name_list.Add("quanshen");
        commone_name_list.Add("shoubi");
        commone_name_list.Add("toujing");
        commone_name_list.Add("xiongqiang");
        commone_name_list.Add("xizu");

        // This first pass over the models has no common list, so it only fills the model name
        // lists.
        foreach (string item in commone_name_list) {
            handleResModle(item);
        }

        List<string> Jsons = new List<string>();
        Jsons.Add("AcuInfo");
        Jsons.Add("newPoints");

        foreach (string item in Jsons) {
            handlePointsJson(item);
        }

        // With n of 1 the prefab file names in the folder go into list1; with 2 they go into
        // list2.
        makeNames("D:\\workspace\\project\\PelmeNixShenQi2_FuZhu\\Assets\\Resources\\3DModel\\1",1);
        makeNames("D:\\workspace\\project\\PelmeNixShenQi2_FuZhu\\Assets\\Resources\\3DModel\\2",2);

        // commonPoints
        AlmeVel.LoadWWW(almevel.Path.StreamingAssets("Meridian.json"), new Action<WWW>((www) => {
            if (www.error == null) {
                Debug.Log("===>" + www.text);
                // Decodes from byte 3 on, so the first three bytes, the length of a UTF-8
                // byte-order mark, never reach the parser.
                JsonData obj = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
                // Each key maps to an array of objects whose name fields are meridian names.
                foreach (string item in obj.Keys) {
                    // key = 经脉
                    foreach (var iteminfo in obj[item]) {
                        // 获取经脉名
                        addName(AllMeridiansInJson, (iteminfo as JsonData)["name"].ToString());
                    }
                }
            }
        }));

        AlmeVel.LoadWWW(almevel.Path.StreamingAssets("commonPoints.json"), new Action<WWW>((www) => {
            if (www.error == null) {
                Debug.Log("===>" + www.text);
                JsonData obj = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
                // Each key is a region name mapped to an array of point names.
                foreach (string item in obj.Keys) {
                    // 部位名
                    List<string> temp = new List<string>();
                    foreach (var iteminfo in obj[item]) {
                        temp.Add(iteminfo.ToString());
                    }
                    // 把所有的commpon的穴位名加入数组
                    CommonPointsList.AddRange(temp);
                    // 处理commnn
                    handleCommon(item,temp);
                }
            }
        }));
        
        StartCoroutine(handle());
    }

    /// <summary>
    /// 处理资源模型
    /// </summary>
    void handleResModle (string name, List<string> common = null) {
        
        // Loads the prefab under meridian/name. When common is given, every common point must
        // match some point on the model, either exactly or as a prefix of it.
        AlmeVel.LoadResourcesAsync<GameObject>("meridian/" + name, (progress, asset, rr) => {
            if (asset != null) {
                GameObject model = asset as GameObject;
                Resources.UnloadUnusedAssets();

                List<string> pointNames = new List<string>();

                // 经脉
                Transform jingmai = model.transform.Find("经络");
                // Each child of 经络 names a meridian; that meridian's points are the children of
                // the same-named transform found directly under the model root.
                for (int i = 0; i < jingmai.childCount; i++) {
                    string Meridianname = jingmai.GetChild(i).name;
                    addName(AllMeridiansOnModel, Meridianname);

                    // 经络的穴位
                    Transform meridian = model.transform.Find(Meridianname);
                    for (int j = 0; j < meridian.childCount; j++) {
                        // Model entries are stored with their meridian prefix for de-duplication
                        // across models, while pointNames keeps bare names for the common-point
                        // check.
                        string MeridianPointName = Meridianname + "-" + meridian.GetChild(j).name;
                        addName(AllPointsOnModel, MeridianPointName);
                        pointNames.Add(meridian.GetChild(j).name);
                    }
                }

                // 奇穴
                jingmai = model.transform.Find("奇穴");
                for (int i = 0; i < jingmai.childCount; i++) {
                    // Extra points are prefixed with the 奇穴 group's own name.
                    addName(AllPointsOnModel, jingmai.name + "-" + jingmai.GetChild(i).name);
                    pointNames.Add(jingmai.GetChild(i).name);
                }

                // pointNames 每个资源穴位名
                if (common != null) {
                    foreach (string common_item in common) {
                        bool found = false;
                        foreach (string item in pointNames) {
                            // Prefix match: common point A is found on a model point named A or
                            // A2.
                            if ((item == common_item || item.StartsWith(common_item))) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            // Each miss is recorded as the model name and the point, and is both
                            // kept and logged.
                            ErrorInfo.Add("===》 检查常用穴位：" + name+" => "+common_item);
                            Debug.Log("===》 检查常用穴位："+ name + " => "+ common_item);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Appends name only if no equal string is already present, using a linear scan. Lists
    /// therefore keep first-seen order, and running the model pass twice adds nothing new.
    /// </summary>
    void addName (List<string> l,string name) {
        bool can = true;
        foreach (string item in l) {
            if (item == name) {
                can = false;
                break;
            }
        }
        if (can) {
            l.Add(name);
        }
    }

    void handlePointsJson(string name) {
        AlmeVel.LoadWWW(almevel.Path.StreamingAssets(name + ".json"), new Action<WWW>((www) => {

            if(www.error == null) {
                Debug.Log("===>" + www.text);
                JsonData obj = JsonMapper.ToObject(Encoding.UTF8.GetString(www.bytes,3,www.bytes.Length-3));
                // Here the keys are meridian names and each item's name field is a point name,
                // stored bare, unlike the prefixed model entries.
                foreach (string item in obj.Keys) {
                    // key = 经脉

                    // 获取经脉名
                    addName(AllMeridiansInJson, item);

                    foreach (var iteminfo in obj[item]) {
                        // 获取经脉的穴位名
                        addName(AllPointsInJson, (iteminfo as JsonData)["name"].ToString());
                    }
                }
            }

        }));
    }

    IEnumerator handle() {
        yield return new WaitForSecondsRealtime(4);
    }

    /// <summary>
    /// 生成文件名列表
    /// </summary>
    /// <param name="path"></param>
    /// <param name="n"></param>
    void makeNames(string path,int n) {

        List<string> l = null;
        if (n == 1 ) {
            if (list1 == null) {
                list1 = new List<string>();
            }
            l = list1;
        }
        else if (list2 == null) {
            list2 = new List<string>();
            l = list2;
        }

        // Only files directly in the folder are read, and only .prefab ones, with the extension
        // removed: "x.prefab" gives "x".
        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] files = dir.GetFiles();
        foreach (var item in files) {
            if (item.Extension == ".prefab") {
                string threeName = item.Name.Replace(item.Extension,string.Empty);
                l.Add(threeName);
            }
        }
    }

    void handleCommon(string k,List<string> commonList) {
        // Maps a Chinese region key from commonPoints.json to its model resource name; an unlisted
        // key is ignored.
        switch (k) {
            case "头颈":
                handleResModle("toujing", commonList);
                break;
            case "胸腔":
                handleResModle("xiongqiang", commonList);
                break;
            case "腹部":
                handleResModle("fuqiang", commonList);
                break;
            case "手肘":
                handleResModle("shoubi", commonList);
                break;
            case "膝足":
                handleResModle("xizu", commonList);
                break;
            case "全身":
                handleResModle("quanshen", commonList);
                break;
        }
    }

    void Update() {
        
    }
}
