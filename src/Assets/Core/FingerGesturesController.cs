using UnityEngine;

public class FingerGesturesController : MonoBehaviour
{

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
	}
}
