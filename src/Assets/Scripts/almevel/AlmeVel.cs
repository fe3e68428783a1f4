/*
 * Static helpers such as LoadResourcesAsync and LoadWWW run their coroutines on the AlmeVel object
 * that Instance creates when none is held and keeps across scene loads; instance members hold the
 * canvas used for pointer checks and run delayed actions on that same object. Each walks a
 * hierarchy depth-first, and boundsToScreenRect projects a world box through Camera.main.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace almevel
{
	/// <summary>
	/// 项目的通用工具：遍历物体、异步加载资源与文件、包围盒转屏幕矩形、手势开关、界面检测、延时执行
	/// </summary>
	public class AlmeVel : MonoBehaviour
	{
		private static AlmeVel instance;

		/// <summary>
		/// 单例：第一次取用时自己创建（名为 "AlmeVel" 的物体），切换场景不销毁
		/// </summary>
		public static AlmeVel Instance
		{
			get
			{
				// Unity's bool check also counts a destroyed object as missing, so a new one is
				// created after the old one is destroyed.
				if (!instance)
				{
					GameObject obj = new GameObject ("AlmeVel");
					DontDestroyOnLoad (obj);
					instance = obj.AddComponent<AlmeVel> ();
				}
				return instance;
			}
		}

		/// <summary>
		/// 遍历时回调的结果
		/// </summary>
		public class EachResult
		{
			public GameObject item;		// 当前遍历到的物体
		}

		/// <summary>
		/// 遍历 root 的子物体（不含 root 本身，未激活的也遍历）
		/// </summary>
		/// <param name="recursive">true 时遍历所有后代，false 时只遍历直接子物体</param>
		public static void Each (GameObject root, bool recursive, Action<EachResult> callback)
		{
			// The children are copied to an array first, so a callback that reparents children
			// does not make the loop skip or repeat any.
			Transform[] children = new Transform[root.transform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children [i] = root.transform.GetChild (i);
			}
			foreach (Transform child in children)
			{
				callback (new EachResult { item = child.gameObject });
				// The walk is depth-first, each child before its descendants: A with children B
				// (holding C) and D yields B, C, D.
				if (recursive)
				{
					Each (child.gameObject, true, callback);
				}
			}
		}

		/// <summary>
		/// 异步加载 Resources 下的资源：加载中每帧回调进度（asset 为 null），完成后回调资源（不存在时为 null）
		/// </summary>
		public static void LoadResourcesAsync<T> (string path, System.Action<float, Object, ResourceRequest> callback) where T : Object
		{
			Instance.StartCoroutine (loadResources<T> (path, callback));
		}

		private static IEnumerator loadResources<T> (string path, System.Action<float, Object, ResourceRequest> callback) where T : Object
		{
			ResourceRequest rr = Resources.LoadAsync<T> (path);
			// If the request is already done, the loop is skipped and the callback runs only once,
			// with 1 and the asset.
			while (!rr.isDone)
			{
				callback (rr.progress, null, rr);
				yield return null;
			}
			callback (1f, rr.asset, rr);
		}

		/// <summary>
		/// 用 WWW 加载地址（文件或网络），完成后回调（失败时 www.error 不为 null）
		/// </summary>
		public static void LoadWWW (string url, Action<WWW> callback)
		{
			Instance.StartCoroutine (loadWWW (url, callback));
		}

		private static IEnumerator loadWWW (string url, Action<WWW> callback)
		{
			WWW www = new WWW (url);
			// Yielding the WWW waits until it finishes, whether it succeeds or fails; the callback
			// then runs once.
			yield return www;
			callback (www);
		}

		/// <summary>
		/// 世界包围盒在屏幕上的矩形（屏幕坐标，左下为原点：调用者把它的中心当作屏幕上的点，如 RightPanelControler.lookAtOnClick）
		/// </summary>
		public static Rect boundsToScreenRect (Bounds bounds)
		{
			// Two corners of the box's slice at bounds.center.z are projected; screen y grows
			// upward, so x and y are the bottom-left, e.g. (100,300) and (200,100) give Rect (100,
			// 100, 100, 200).
			Vector3 topLeft = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x, bounds.max.y, bounds.center.z));
			Vector3 bottomRight = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y, bounds.center.z));
			return new Rect (topLeft.x, bottomRight.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
		}

		/// <summary>
		/// 手势总开关
		/// </summary>
		public bool EnableFingerGestures
		{
			get { return FingerGestures.enabled; }
			set { FingerGestures.enabled = value; }
		}

		/// <summary>
		/// 界面的根 Canvas（IsOnUI 用它的 GraphicRaycaster 检测）
		/// </summary>
		public Canvas GRUI;

		/// <summary>
		/// 鼠标是否在 GRUI 的界面元素上
		/// </summary>
		public bool IsOnUI
		{
			get
			{
				// With no canvas or no raycaster this returns false instead of throwing.
				if (!GRUI)
				{
					return false;
				}
				GraphicRaycaster raycaster = GRUI.GetComponent<GraphicRaycaster> ();
				if (!raycaster)
				{
					return false;
				}
				List<RaycastResult> results = new List<RaycastResult> ();
				// Only GRUI's raycaster is asked, so UI on other canvases does not count; each
				// call builds a new results list.
				raycaster.Raycast (new PointerEventData (EventSystem.current) { position = Input.mousePosition }, results);
				return results.Count > 0;
			}
		}

		/// <summary>
		/// 世界坐标 z 在屏幕坐标中的深度（WorldToScreenPoint 的 z），供 ScreenToWorldPoint 使用
		/// </summary>
		public float ScreenzToWorldz (Camera camera, float worldz)
		{
			Vector3 pos = camera.transform.position;
			// The point at the camera's x and y but the given z is projected; e.g. an unrotated
			// camera at z -10 with worldz 0 gives a depth of 10.
			return camera.WorldToScreenPoint (new Vector3 (pos.x, pos.y, worldz)).z;
		}

		/// <summary>
		/// 延时执行：time 秒后执行 action（time 不大于 0 时在本帧末执行）
		/// </summary>
		public void executeCommandWhen (float time, System.Action action)
		{
			StartCoroutine (executeCommand (time, action));
		}

		private IEnumerator executeCommand (float time, System.Action action)
		{
			// Both branches yield before action runs, so action always runs after
			// executeCommandWhen returns, never inside it.
			if (time > 0)
			{
				yield return new WaitForSeconds (time);
			}
			else
			{
				yield return new WaitForEndOfFrame ();
			}
			action ();
		}
	}

	/// <summary>
	/// Bounds 的扩展方法
	/// </summary>
	public static class BoundsExtension
	{
		public static Rect boundsToScreenRect (this Bounds bounds)
		{
			// Calls the static method, so callers can write bounds.boundsToScreenRect ().
			return AlmeVel.boundsToScreenRect (bounds);
		}
	}
}
