/*
 * Sizes the logo from the screen height, with its width fixed at 2.7555556 times that height, and
 * hides it on mobile. Update resizes it whenever the screen height changes.
 */
using UnityEngine;

public class BgLogoController : MonoBehaviour
{

	private static BgLogoController instance;

	public static BgLogoController Instance
	{ 
		get
		{ 
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// SetActive(false) does not stop this Start, so the size below is still set.
		if (((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))) {
			gameObject.SetActive (false);
		}
		Debug.Log ("===> " + Screen.width + " " + Screen.height);

		float height = 0.20279147f * Screen.height;
		float width = 2.7555556f * height;
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
	}

	// Update is called once per frame
	void Update ()
	{
		float height = 0.20279147f * Screen.height;
		float width = 2.7555556f * height;

		//判断横竖屏转换
		if (GetComponent<RectTransform>().rect.height != height) {
			GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		}

	}
}
