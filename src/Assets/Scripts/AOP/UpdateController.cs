/*
 * Checks a server for an app update at start and shows a popup that either continues the launch or
 * downloads and installs a new package. Start lays out the popup, then on Android or the Windows
 * editor posts the version form after 0.8 seconds. The request coroutine races a 10-second
 * timeout, and whichever finishes first stops the other through the uppdate and timeoutc handles.
 * Paths that let the app go on set LaunchController.can to true, either at once or from a button.
 * The download runs on ApkController, whose byte callback writes the package before the end
 * callback starts installation.
 */
using LitJson;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using almevel;

public class UpdateController : MonoBehaviour {

    public GameObject BgPanel;
    public GameObject PopUpPanel;
    public GameObject InfoPanel;
    public Text TitleText;
    public Text ContentText;
    public Button UpdateButton;
    public Button NoUpdateButton;

    
    /// <summary>
    /// Handle of the running request; timeout() stops it and sets it to null, and checkUpdate only
    /// proceeds while it is set.
    /// </summary>
    Coroutine uppdate;
    /// <summary>
    /// Handle of the timeout coroutine, stopped by checkUpdate once the response arrives.
    /// </summary>
    Coroutine timeoutc;

    void Start() {

        _layout();

        // Other platforms skip the check; on iPhone, _layout has already set LaunchController.can.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
            _checkUpdate();
        }

    }

    /// <summary>
    /// 检查更新
    /// </summary>
    void _checkUpdate() {

        Debug.Log("===> 检查升级！");

        string url = "update.example/index.php/AppUpdate/checkupdate/";
        WWWForm form = new WWWForm();
        // The form reports type android with the running version, the device identifier and a
        // fixed channel name.
        form.AddField("type", "android");
        form.AddField("version", Application.version);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("channel", "蒲公英");
        
        Debug.Log("准备post数据，并发出请求！, www："  + Application.version + "," + SystemInfo.graphicsDeviceVersion );
        // Delays the request by 0.8 seconds of real time before it and its timeout start.
        StartCoroutine(wait(0.8f,url,form));
    }

    /// <summary>
    /// Shows the popup with a message whose button continues the launch. For the request-failure
    /// message, the launch is released at once without waiting for the click.
    /// </summary>
    void error(string title, string content) {
        BgPanel.SetActive(true);
        if (content == "数据获取失败！") {
            LaunchController.can = true;
        }
        TitleText.text = title;
        ContentText.text = content;
        UpdateButton.GetComponentInChildren<Text>().text = "点击继续";
        UpdateButton.onClick.RemoveAllListeners();
        UpdateButton.onClick.AddListener(() => {
            LaunchController.can = true;
        });
    }

    IEnumerator wait(float time,string url, WWWForm wwwform) {
        yield return new WaitForSecondsRealtime(time);
        // The timeout starts right after the request, so the 10 seconds count from when the WWW is
        // created.
        uppdate = StartCoroutine(checkUpdate(new WWW(url,wwwform)));
        timeoutc = StartCoroutine(timeout());
    }

    IEnumerator checkUpdate(WWW www) {
        yield return www;
        if (uppdate != null) {
            // The response won the race, so the timeout is cancelled before any dialog is shown.
            StopCoroutine(timeoutc);
            timeoutc = null;
            if (www.error == null) {

                Debug.Log("===> 服务器返回数据：" + www.text);
                // The reply is saved to json.txt in persistent storage and read back. Only its
                // first line is parsed.
                File.WriteAllText(Application.persistentDataPath + "/json.txt", www.text);
                StreamReader sr = File.OpenText(Application.persistentDataPath + "/json.txt");
                JsonData jsondata = null;
                try {
                    jsondata = JsonMapper.ToObject(sr.ReadLine());
                } 
                catch {
                    Debug.Log("===> error");
                    error("出错", "数据解析出错");
                }
                sr.Close();
                
                // A reply that parses but is not a JSON object gets no dialog and does not release
                // the launch.
                if (jsondata != null && jsondata.IsObject) {
                    JsonData isUp = jsondata["need_update"];
                    if (isUp != null) {
                        Debug.Log(" need_update = " + isUp.ToString());
                        // 1 需要更新
                        if (isUp.ToString() == "1") {
                            // 升级类型： 0 强制更新； 1 建议更新
                            JsonData up_type = jsondata["up_type"];
                            if (!BgPanel.activeSelf) {
                                BgPanel.SetActive(true);
                            }
                            // up_type "0" hides the skip button so the update cannot be declined,
                            // and a missing or unknown value also hides it. "1" shows the button
                            // and makes it continue the launch.
                            if (up_type != null && up_type.ToString() == "0") {
                                NoUpdateButton.gameObject.SetActive(false);
                            }
                            else if (up_type != null && up_type.ToString() == "1") {
                                NoUpdateButton.gameObject.SetActive(true);
                                NoUpdateButton.onClick.AddListener(() => {
                                    LaunchController.can = true;
                                });
                            }
                            else {
                                NoUpdateButton.gameObject.SetActive(false);
                            }



                            // On iPhone the button only quits, leaving the update to the store.
                            if (Application.platform == RuntimePlatform.IPhonePlayer) {

                                TitleText.text = "AppStore";
                                ContentText.text = "请转到 App Store 中下载更新";

                                UpdateButton.enabled = true;
                                UpdateButton.onClick.RemoveAllListeners();
                                UpdateButton.onClick.AddListener(() => {
                                    Debug.Log("===> 马上升级被点击了！");
                                    Application.Quit();
                                });
                            }
                            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
                                Debug.Log(jsondata["up_title"] + " 内容：" + jsondata["up_content"]);

                                // Fixed destination path for the downloaded package in persistent
                                // storage; the byte callback deletes any older file there before
                                // writing.
                                string apkPathName = Application.persistentDataPath + "/testapk.apk";

                                TitleText.text = jsondata["up_title"].ToString();
                                ContentText.text = jsondata["up_content"].ToString();

                                UpdateButton.GetComponentInChildren<Text>().text = "马上更新";
                                UpdateButton.onClick.RemoveAllListeners();
                                UpdateButton.onClick.AddListener(() => {
                                    // The button is disabled and the skip button hidden, so the
                                    // download cannot be started again or declined while it runs.
                                    UpdateButton.enabled = false;

                                    if (NoUpdateButton.gameObject.activeSelf) {
                                        NoUpdateButton.gameObject.SetActive(false);
                                    }
                                    UpdateButton.GetComponentInChildren<Text>().text = "等待下载完成..";

                                    string apkUrl = jsondata["url"].ToString();
                                    StartCoroutine (
                                        ApkController.Instance.DownloadFile(apkUrl, apkPathName,
                                            (string url_arg,string downloadpathmame,byte[] bytes) => {
                                                ContentText.text = "100%";
                                                UpdateButton.GetComponentInChildren<Text>().text = "等待启动安装..";

                                                Debug.Log(" 文件已经下载完毕！" + bytes);
                                                // 删除文件
                                                if (File.Exists(apkPathName)) {
                                                    // Runs before the end callback, so the package is on
                                                    // disk by the time installation is requested.
                                                    File.Delete(apkPathName);
                                                }
                                                File.WriteAllBytes(apkPathName, bytes);
                                                Debug.Log(" 文件写入路径："+apkPathName);
                                                
                                            }, (float propress) => {
                                                Debug.Log(" 进度：" + propress);
                                                // Progress is rounded to four places and then
                                                // scaled: 0.12345 becomes 0.1235 and shows as
                                                // 12.35%.
                                                ContentText.text = Math.Round(propress, 4) * 100 + "%";
                                                // Above 0.99 the label jumps to 100% and the button
                                                // text switches to waiting for install.
                                                if (propress > 0.99f) {
                                                    ContentText.text = "100%";
                                                    UpdateButton.GetComponentInChildren<Text>().text = "等待启动安装..";
                                                }

                                            }, (bool isError, string errorOrText,string downloadpathname) => {
                                                // On failure the error text replaces the progress,
                                                // and the re-enabled button quits the app.
                                                if (isError) {
                                                    ContentText.text = errorOrText;

                                                    UpdateButton.enabled = true;
                                                    UpdateButton.onClick.RemoveAllListeners();
                                                    UpdateButton.onClick.AddListener(() => {
                                                        Application.Quit();
                                                    });

                                                }
                                                else {
                                                    UpdateButton.transform.GetChild(0).GetComponent<Text>().text = "完成";
                                                    UpdateButton.enabled = true;
                                                    UpdateButton.onClick.RemoveAllListeners();
                                                    UpdateButton.onClick.AddListener(() => {
                                                        Application.Quit();
                                                    });
                                                    // 跳转安装程序进行安装
                                                    AndroidJavaClass unityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                                    AndroidJavaObject currentActivity = unityplayer.GetStatic<AndroidJavaObject>("currentActivity");
                                                    currentActivity.Call("installNormal", downloadpathname);
                                                }
                                            })
                                        );      
                                

                                });
                            }
                            else {
                                // Platforms other than iPhone, Android and the Windows editor
                                // cannot install, so the button just continues the launch.
                                UpdateButton.GetComponentInChildren<Text>().text = "继续";
                                ContentText.text = "安装不了：" + Application.platform;
                                Debug.Log(" 安装不了：" + Application.platform);
                                UpdateButton.enabled = true;
                                UpdateButton.onClick.RemoveAllListeners();
                                UpdateButton.onClick.AddListener(() => {
                                    LaunchController.can = true;
                                });
                            }
                        }
                        else {
                            // Reached for any need_update value other than "1": no update is
                            // offered and the launch continues.
                            LaunchController.can = true;
                        }
                    }
                    else {
                        // A reply without need_update shows an error whose button continues the
                        // launch.
                        error("出错", "数据need_update字段空！");
                    }
                }
                Debug.Log(" 数据请求成功！" + www.text);
            }
            else {
                // A failure of the request itself shows the error whose text also releases the
                // launch at once.
                error("出错", "数据获取失败！");
                Debug.Log(" 数据请求失败");
            }
        }
    }

    /// <summary>
    /// 超时10s
    /// </summary>
    /// <returns></returns>
    IEnumerator timeout() {
        // Uses scaled game time, unlike the real-time 0.8-second delay in wait.
        yield return new WaitForSeconds(10f);
        // Acts only if the request is still running; it finds infoText under the object named
        // Canvas to show the timeout.
        if (uppdate != null) {
            StopCoroutine(uppdate);
            uppdate = null;
            GameObject.Find("Canvas").transform.Find("infoText").GetComponent<Text>().text = "请求超时";
            error("出错", "数据获取失败！");
            Debug.Log(" 数据请求失败");
        }
    }

    /// <summary>
    /// Sizes the popup from the screen width. On a 1080x1920 screen it is 702 by 468, with a
    /// 57.6-high title and 28.8 margins, leaving 468 - 2*57.6 - 4*28.8 ≈ 237.7 for the info panel.
    /// </summary>
    void _layout() {
        float width = 0.65f * Screen.width;
        float height = (2f / 3f) * width;
        PopUpPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        float RolToP = 0.014992503f* Screen.height;
        float TitleHeight = 0.029985007f * Screen.height;
        TitleText.rectTransform.sizeDelta = new Vector2(0, TitleHeight);
        TitleText.rectTransform.anchoredPosition3D = new Vector3(0, -RolToP, 0);


        float AToU = 0.01874063f * Screen.width;
        float Cwidth = width * 0.65f;
        // The button is 65% of the popup width and 1.2 title heights tall. Its text is shorter by
        // AToU, falling back to the full height if that would go negative.
        float Cheight = TitleHeight * 1.2f;
        RectTransform updateRT = UpdateButton.GetComponent<RectTransform>();
        updateRT.sizeDelta = new Vector2(Cwidth, Cheight);
        updateRT.anchoredPosition3D = new Vector3(0, RolToP,0);
        float textHeight = Cheight - AToU;
        if(textHeight < 0) {
            textHeight = Cheight;
        }
        UpdateButton.GetComponentInChildren<Text>().rectTransform.sizeDelta = new Vector2(0, textHeight);


        float infoPanelHeight = height - TitleHeight*2 - RolToP*4;
        InfoPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, infoPanelHeight);

        // The content font size is 0.037037... of the screen width, truncated: 40 on a 1080-wide
        // screen.
        double fontSize = 0.037037037037037035 * Screen.width;
        ContentText.fontSize = (int)fontSize;

        // iPhone skips the update check in Start, so the launch is released here.
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            Debug.Log("===> ios 直接加载模型");
            LaunchController.can = true;
        }

        // Passes the popup width to UpController on the background panel.
        BgPanel.GetComponent<UpController>().Width = width; 
        
    }

    void Update() {

        // InfoPanel 最小，设置InfoPanel的y轴尺寸 = 原有 + 矩形宽度 － Text.preferredHeight
        // PopUpPanel.y轴尺寸 = 原有 + 差值


        // Text.horizontalFit = Free，InfoPanel.width > preferredWidth，Text水平适配尺寸，否则，水平适配水平适坐标
        ContentSizeFitter fitterText = ContentText.GetComponent<ContentSizeFitter>();
        // Once the text's preferred width exceeds the info panel, horizontal fitting is turned off
        // and the text is pinned to the panel width so it wraps. This happens only once, because
        // the fit mode no longer matches afterwards.
        if(fitterText.horizontalFit == ContentSizeFitter.FitMode.PreferredSize) {
            float width = InfoPanel.GetComponent<RectTransform>().rect.width;
            if(ContentText.preferredWidth > width) {
                fitterText.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                ContentText.rectTransform.sizeDelta = new Vector2(width, ContentText.rectTransform.sizeDelta.y);
            }
        }

        // Text垂直适配尺寸有变化
        if (ContentText.preferredHeight < InfoPanel.GetComponent<RectTransform>().rect.height) {
            // 差值 = Text.preferredHeight - InfoPanel.height
            float rv = ContentText.preferredHeight - InfoPanel.GetComponent<RectTransform>().rect.height;
            // Both branches set the info panel to exactly the text height and change the popup
            // height by the same difference. A text of 300 against a panel of 237.7 grows the
            // popup from 468 to 530.3; a shorter text gives a negative difference and shrinks it.
            InfoPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, ContentText.preferredHeight);
            PopUpPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(PopUpPanel.GetComponent<RectTransform>().rect.width,
                PopUpPanel.GetComponent<RectTransform>().rect.height + rv);
        }

        if (ContentText.preferredHeight > InfoPanel.GetComponent<RectTransform>().rect.height) {
            // 差值 = Text.preferredHeight - InfoPanel.height
            float rv = ContentText.preferredHeight - InfoPanel.GetComponent<RectTransform>().rect.height;
            InfoPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, ContentText.preferredHeight);
            PopUpPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(PopUpPanel.GetComponent<RectTransform>().rect.width,
                PopUpPanel.GetComponent<RectTransform>().rect.height + rv);
        }
    }
}
