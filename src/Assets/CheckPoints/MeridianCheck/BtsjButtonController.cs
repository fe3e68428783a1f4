/*
 * A side button that, once clicked, opens the main panel and slides itself off to the left. On
 * desktop it grows on hover and can be dragged while the pointer is over it. After a drag, a
 * coroutine pulls it back to x = 0. Clicks are honoured only while it rests exactly at x = 0, is
 * not being dragged and MeridianController.EnableTap is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

public class BtsjButtonController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Sprite[] Sprites;
    public Sprite[] PcSprites;

	bool isEnter;
	public bool isClicked;

	bool isDrug;

	float speed = 10f;

	// Use this for initialization
	void Start ()
	{
		layout();

		GetComponent<Button>().onClick.AddListener(() => 
		{

			// This exact comparison passes after a drag only because SnapToLeftEdge finally sets x
			// to exactly 0.
			if(transform.position.x != 0 || isDrug)
				return;

			if(!MeridianController.Instance.EnableTap)
			{
				return;
			}

			if(!isClicked)
			{
				isClicked = true;
			}

			
			// MainPanelController.Instance is checked first; without it, the panel object is
			// activated directly.
			if(MainPanelController.Instance)
			{
				MainPanelController.Instance.canShow = true;
			}else
			{
				MeridianController.Instance.MainPanel.SetActive(true);
			}
			
		});

	}

	void layout ()
	{
		// The height has a floor of 90 and the width is 0.697 of it, for example 500 px gives
		// 70.1, raised to 90, so the width is 62.7. On phones this is then replaced by a second
		// fraction that has no floor.
		float height = 0.1402634f * Screen.height;

		if(height < 90f)
		{
			height = 90f;
		}

		float width = 0.69711536f * height;

		GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		float phoneHeight = 0.14131485f * Screen.height;

		float phoneWidth = 0.69711536f * phoneHeight;
            
		GetComponent<RectTransform>().sizeDelta = new Vector2(phoneWidth, phoneHeight);
	}
	
	// Update is called once per frame
	void Update ()
	{

		RectTransform rt = GetComponent<RectTransform>();

		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if(isEnter)
			{
				rt.localScale = Vector3.Lerp(rt.localScale,new Vector3(1.1f,1.1f,1.1f),Time.deltaTime * speed);
			}else{
				rt.localScale = Vector3.Lerp(rt.localScale,Vector3.one,Time.deltaTime * speed);
			}	
		}

			
		if(!isDrug)
		{	
			if(isClicked)
			{
				// Each frame closes a deltaTime*10 share of the gap, sliding to x = -width once
				// clicked and back to 0 otherwise; this is skipped during a drag so it does not
				// fight the finger.
				rt.anchoredPosition3D = Vector3.Lerp(rt.anchoredPosition3D,new Vector3(-rt.rect.width,rt.anchoredPosition3D.y,0),Time.deltaTime * speed);
			}else
			{
				rt.anchoredPosition3D = Vector3.Lerp(rt.anchoredPosition3D,new Vector3(0,rt.anchoredPosition3D.y,0),Time.deltaTime * speed);
			}
		}


        float height = 0.1402634f * Screen.height;

        if (height < 90f)
        {
            height = 90f;
        }

		// The check uses the desktop formula, and a mismatch, such as after a resolution change,
		// runs layout again.
		if(GetComponent<RectTransform>().rect.height != height)
		{
			layout();
		}

	}

    public void OnPointerEnter(PointerEventData eventData)
    {
		if(!MeridianController.Instance)
			return;

		// Hover state changes only while taps are enabled, which also keeps drags from starting
		// while taps are disabled.
		if(!MeridianController.Instance.EnableTap)
		{
			return;
		}

		if(!isEnter)
		{
			isEnter = true;
		}
    }

    public void OnPointerExit(PointerEventData eventData)
    {
		if(!MeridianController.Instance)
			return;		

		if(!MeridianController.Instance.EnableTap)
		{
			return;
		}

		if(isEnter)
		{
			isEnter = false;
		}
    }

	void OnDrag(DragGesture gesture)
	{
		if(!MeridianController.Instance)
			return;
		
		if(!MeridianController.Instance.EnableTap)
		{
			return;
		}

		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			if(isEnter)
				isDrug = true;

		}else if(gesture.Phase == ContinuousGesturePhase.Updated)
		{
			if(isDrug && gesture.DeltaMove != Vector2.zero)
			{
				RectTransform rt = GetComponent<RectTransform>();

				Vector3 pos = new Vector3(transform.position.x + gesture.DeltaMove.x, transform.position.y + gesture.DeltaMove.y,0);


				// x is limited to [0, W/2], and y is kept below the back button by half this
				// button's height; there is no lower limit.
				if(pos.x > Screen.width / 2f)
				{
					pos = new Vector3(Screen.width / 2f, pos.y, 0);
				}
				else if(pos.x < 0)
				{
					pos = new Vector3(0,pos.y,0);
				}
				if(pos.y > Screen.height - MeridianController.Instance.BackButton.GetComponent<RectTransform>().rect.height - rt.rect.height / 2)
				{
					pos = new Vector3(pos.x, Screen.height - MeridianController.Instance.BackButton.GetComponent<RectTransform>().rect.height - rt.rect.height / 2, 0);
				}

				transform.position = pos;
			}
		}else if(gesture.Phase == ContinuousGesturePhase.Ended)
		{
			if(isDrug)
			{
				StartCoroutine(SnapToLeftEdge());
			}

			isDrug = false;
			
		}
	}

	/// <summary>
	/// Each run waits for the end of the frame, then moves a deltaTime*10 share toward x = 0 and
	/// starts a fresh copy of itself, until x drops below 0.1, where it sets x to exactly 0 and
	/// stops.
	/// </summary>
	IEnumerator SnapToLeftEdge ()
	{
		yield return new WaitForEndOfFrame();

		if(transform.position.x < 0.1f)
		{
			transform.position = new Vector3(0,transform.position.y,0);
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position,new Vector3(0,transform.position.y,0), Time.deltaTime * speed);
			StartCoroutine(SnapToLeftEdge());
		}
	}
}
