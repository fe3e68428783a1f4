/*
 * Downloads a file over WWW as a coroutine and reports the result through three optional
 * callbacks. Instance holds the most recently awakened component, so other scripts can start the
 * download on it.
 */
using System.Collections;
using UnityEngine;

public class ApkController : MonoBehaviour {

    static ApkController _instance;
    public static ApkController Instance {
        get {
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
    }

    void Start() {

    }

    void Update() {

    }

    /// <summary>
    /// Must run under StartCoroutine. Progress is reported once per frame until the download is
    /// done. On success, actionBytes gets the bytes before endAction(false, text, path) runs; on
    /// error, only endAction(true, error, path) fires.
    /// </summary>
    public IEnumerator DownloadFile(string url,string downloadPathName,System.Action<string,string,byte[]> actionBytes,System.Action<float> percentAction,System.Action<bool,string,string> endAction) {
        Debug.Log(" 正在下载文件：url=" + url);

        WWW www = new WWW(url);
        while (!www.isDone) {
            if (percentAction != null) {
                percentAction(www.progress);
            }
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError("WWW DownloadFile：" + www.error);
            if (endAction != null) {
                 endAction(true, www.error, downloadPathName);
            }
            www.Dispose();
            yield break;
        }

        // 触发感兴趣的最后回调
        if (actionBytes != null) {
            actionBytes(url, downloadPathName, www.bytes);
        }

        if (endAction != null) {
            endAction(false, www.text, downloadPathName);
        }

        // 删除资源
        www.Dispose();
    }




}
