/*
 * On desktop, shows a square button that loads the scene at build index 0; on Android and iPhone
 * it deactivates itself. Update runs layout again whenever the button's width no longer matches
 * the size computed from the current screen height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackButtonController : MonoBehaviour
{
	void Start ()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			gameObject.SetActive(false);
		}
		else
		{
			layout();

			GetComponent<Button>().onClick.AddListener(() => { 
				SceneManager.LoadScene(0);
			});
		}
	}

	void layout ()
	{
		// The size has a floor of 32; a 1000 px tall screen gives size 47.6 and offset -14.88, so
		// the button sits at (14.88, -14.88) from its anchor.
		float offset = -(0.014880952f * Screen.height);
		var size = 0.04761905f * Screen.height;

		if(size < 32f)
		{
			size = 32f;
		}

		GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
		GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-offset, offset, 0);
	}


	void Update ()
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			float height = 0.04761905f * Screen.height;

			if(height < 32f)
			{
				height = 32f;
			}

			if(GetComponent<RectTransform>().rect.width != height)
			{
				layout();
			}
		}
	}
}
