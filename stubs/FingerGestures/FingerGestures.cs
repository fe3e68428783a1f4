// Stand-in for the FingerGestures library (global namespace), written from this project's callers:
// recognizers turn the player's mouse into gestures and SendMessage them to their own GameObject.
// Left button = finger 0, right button = finger 1; the wheel is a pinch.
using UnityEngine;

public static class FingerGestures
{
	// 手势总开关（AlmeVel.EnableFingerGestures）：关闭时识别器不发消息
	public static bool enabled = true;
	static FingerGestures () => Player.Reset += () => enabled = true;

	public class Finger
	{
		public int Index;
	}
}

public enum ContinuousGesturePhase { Started, Updated, Ended }

public class Gesture
{
	public Vector2 Position;
	public GameObject Selection;
	public FingerGestures.Finger[] Fingers;
}

public class TapGesture : Gesture { }

public class DragGesture : Gesture
{
	public ContinuousGesturePhase Phase;
	public Vector2 DeltaMove;
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase;
	public float Delta;
}

public abstract class GestureRecognizer : MonoBehaviour
{
	// 按下后移动超过此像素数算拖动，否则松开时算点击
	internal const float MoveTolerance = 5f;

	// 同一物体上有 ScreenRaycaster 时，选中射线命中的碰撞体所在物体
	internal GameObject pick (Vector2 pos)
	{
		RaycastHit hit;
		if (GetComponent<ScreenRaycaster> () && Camera.main && Physics.Raycast (Camera.main.ScreenPointToRay (pos), out hit))
			return hit.collider.gameObject;
		return null;
	}

	internal void send (string message, object gesture)
	{
		if (FingerGestures.enabled)
			gameObject.SendMessage (message, gesture, SendMessageOptions.DontRequireReceiver);
	}

	// 本帧按下的键（0 左，1 右），没有则 -1
	internal static int pressed ()
	{
		for (int b = 0; b < 2; b++)
			if (Input.GetMouseButtonDown (b))
				return b;
		return -1;
	}
	internal static bool released (int b) => Input.GetMouseButtonUp (b) || !Input.GetMouseButton (b);
}

// 点击：按下后移动不超过 MoveTolerance 就松开
public class TapRecognizer : GestureRecognizer
{
	int button = -1;
	Vector2 start;
	bool moved;

	void OnDisable () => button = -1;

	void Update ()
	{
		Vector2 pos = Input.mousePosition;
		if (button < 0 && (button = pressed ()) >= 0) {
			start = pos;
			moved = false;
		}
		if (button < 0)
			return;
		moved |= (pos - start).magnitude > MoveTolerance;
		if (released (button)) {
			if (!moved)
				send ("OnTap", new TapGesture { Position = pos, Selection = pick (pos), Fingers = new[] { new FingerGestures.Finger { Index = button } } });
			button = -1;
		}
	}
}

// 拖动：按下后移动超过 MoveTolerance 时 Started，之后每次移动 Updated，松开时 Ended；Selection 为按下处的物体
public class DragRecognizer : GestureRecognizer
{
	int button = -1;
	Vector2 start, last;
	bool moving;
	GameObject selection;

	void OnDisable ()
	{
		if (moving)
			raise (ContinuousGesturePhase.Ended, last, Vector2.zero);
		button = -1;
		moving = false;
	}

	void Update ()
	{
		Vector2 pos = Input.mousePosition;
		if (button < 0 && (button = pressed ()) >= 0) {
			start = last = pos;
			moving = false;
			selection = pick (pos);
		}
		if (button < 0)
			return;
		if (!moving && (pos - start).magnitude > MoveTolerance) {
			moving = true;
			raise (ContinuousGesturePhase.Started, pos, pos - start);
		} else if (moving && pos != last)
			raise (ContinuousGesturePhase.Updated, pos, pos - last);
		last = pos;
		if (released (button)) {
			if (moving)
				raise (ContinuousGesturePhase.Ended, pos, Vector2.zero);
			button = -1;
			moving = false;
		}
	}

	void raise (ContinuousGesturePhase phase, Vector2 pos, Vector2 delta)
	{
		send ("OnDrag", new DragGesture { Phase = phase, Position = pos, DeltaMove = delta, Selection = selection, Fingers = new[] { new FingerGestures.Finger { Index = button } } });
	}
}

// 捏合：鼠标滚轮。滚动的一帧里 Started（首帧）与 Updated，Delta = 滚动量 × 10；停止滚动的下一帧 Ended（Delta 0）
public class PinchRecognizer : GestureRecognizer
{
	bool pinching;

	void OnDisable ()
	{
		if (pinching)
			send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Ended });
		pinching = false;
	}

	void Update ()
	{
		float delta = Input.mouseScrollDelta.y * 10;
		if (delta != 0) {
			if (!pinching)
				send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Started, Delta = delta });
			pinching = true;
			send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Updated, Delta = delta });
		} else if (pinching) {
			pinching = false;
			send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Ended });
		}
	}
}

// 按下检测：本项目没有 OnFingerDown 的处理者，故不发消息
public class FingerDownDetector : MonoBehaviour { }

// 标记：同一物体上的识别器据此用 Physics.Raycast 求 Selection
public class ScreenRaycaster : MonoBehaviour { }
