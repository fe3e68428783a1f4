/*
 * Holds the gesture switches for the models in ObjectList and applies them each frame to
 * recognizer components on the same object. Start adds drag, tap, finger-down and raycaster
 * components. Update then enables tap from EnableTap, drag when either rotate or move is on, and a
 * pinch recognizer from EnableScale if one is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class FingerGesturesController : MonoBehaviour
{
	public static FingerGesturesController Instance { get; private set; }

	public bool EnableTap = true;		// 是否识别点击
	public bool EnableRotate = true;	// 是否识别拖动（旋转）
	public bool EnableMove = true;		// 是否识别拖动（平移）
	public bool EnableScale = true;		// 是否识别捏合（缩放）
	public List<GameObject> ObjectList = new List<GameObject> ();	// 可操作的模型
	public GameObject TargetObject;		// 当前操作的模型

	void Awake ()
	{
		// Set in Awake so that other scripts can reach it from their own Start.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		addConmponents ();
	}

	private void addConmponents ()
	{
		gameObject.AddComponent<DragRecognizer> ();
		gameObject.AddComponent<TapRecognizer> ();
		gameObject.AddComponent<FingerDownDetector> ();
		gameObject.AddComponent<ScreenRaycaster> ();
	}
	// Update is called once per frame
	void Update ()
	{
		// 按开关启用/停用本物体上的识别器（如鼠标在界面上时不拖动、不缩放模型）
		TapRecognizer tap = GetComponent<TapRecognizer> ();
		if (tap)
			tap.enabled = EnableTap;
		DragRecognizer drag = GetComponent<DragRecognizer> ();
		if (drag)
			drag.enabled = EnableRotate || EnableMove;
		PinchRecognizer pinch = GetComponent<PinchRecognizer> ();
		if (pinch)
			pinch.enabled = EnableScale;
	}
}
