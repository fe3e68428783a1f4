/*
 * Builds a line from mouse drags: Update follows the left button from press through each move, and
 * addPoint maps each screen point to a world point 1 unit in front of MainCamera and appends it to
 * this object's LineRenderer; nothing happens while Enable is false or MainCamera is unset.
 */
using UnityEngine;

/// <summary>
/// 画笔（"line" 预制体上的组件）：启用时，按住鼠标左键拖动，把经过的点加到 LineRenderer 上
/// </summary>
public class LineController : MonoBehaviour
{
	public Camera MainCamera;	// 画线所用的相机
	public bool Enable;			// 是否可以画线

	private const float depth = 1f;		// 线离相机的距离（在模型之前）
	private Vector3 prePos;				// 上一个点的屏幕位置
	private bool isDrawing;				// 本次按下后是否已开始画

	void Update ()
	{
		if (!Enable || !MainCamera)
		{
			return;
		}
		if (Input.GetMouseButtonDown (0))
		{
			prePos = Input.mousePosition;
			isDrawing = false;
		}
		else if (Input.GetMouseButton (0) && Input.mousePosition != prePos)
		{
			// A click with no movement adds nothing; the press position is added only on the first
			// move, so each stroke starts with two points.
			if (!isDrawing)
			{
				addPoint (prePos);	// 起点
				isDrawing = true;
			}
			prePos = Input.mousePosition;
			addPoint (prePos);
		}
	}

	// 屏幕点转成相机前 depth 处的世界点，加到线上
	private void addPoint (Vector3 screenPos)
	{
		LineRenderer line = GetComponent<LineRenderer> ();
		Vector3 pos = MainCamera.ScreenToWorldPoint (new Vector3 (screenPos.x, screenPos.y, depth));
		if (!line.useWorldSpace)
		{
			pos = transform.InverseTransformPoint (pos);
		}
		line.positionCount++;
		line.SetPosition (line.positionCount - 1, pos);
	}
}
