/*
 * Places a draggable marker image, with a child crosshair and a confirm button, and sizes all
 * three as fractions of the screen. Every frame it casts a physics ray from the marker's position.
 * The object hit, the text colours of MeridianController's buttons and the find-point quiz state
 * together set CanShowYesButtn, which fades the button in or hides it. Clicking the button passes
 * the hit collider's object to MeridianController.Tap_on_Object, so the hit field written in
 * Update is the state the click handler reads. A drag starts only on the UI element named
 * "zhenImage" and turns MeridianController.EnableTap off until the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ArrawImageController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the instance that awoke most recently is the one returned.
	/// </summary>
	private static ArrawImageController instance;

	private Image img;
	private Image zx;

	private Button yesButton;
	/// <summary>
	/// Public, but Update rewrites it every frame from the raycast result, so a value set from
	/// outside lasts at most one frame.
	/// </summary>
	public bool CanShowYesButtn;

	/// <summary>
	/// Last physics raycast result; the click listener acts only when its collider is non-null.
	/// </summary>
	RaycastHit hit;

	/// <summary>
	/// True from a drag start on "zhenImage" until the drag ends or the marker is clamped at a
	/// screen edge.
	/// </summary>
	bool canDrag;

	/// <summary>
	/// Offset from the gesture point to the marker's anchored position, taken at drag start so the
	/// marker keeps its grip point instead of jumping under the finger.
	/// </summary>
	Vector2 dV2;

	/// <summary>
	/// EnableTap as it was before the drag; restored whenever canDrag is cleared.
	/// </summary>
	bool preEnableTap;

	/// <summary>
	/// Replaced by a new list on every getLimitRectList call.
	/// </summary>
	private System.Collections.Generic.List<Rect> limitRectsList;

	public static ArrawImageController Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// The lookups run once; the children "zx" and "Button" must exist, or GetComponent on the
		// null Find result throws.
		if (img == null)
		{
			img = GetComponent<Image>();
			zx = transform.Find("zx").GetComponent<Image>();
			yesButton = transform.Find("Button").GetComponent<Button>();
		}

		RectTransform imgRt = img.rectTransform;

		// Position and size are screen fractions and are recomputed on each enable, for example a
		// 1000x1000 screen gives x = 693.3 and y = 239.9.
		float x = 0.6933333f * Screen.width;
		float y = 0.23988006f * Screen.height;

		// On Windows, macOS and Linux players and in the Windows editor both offsets are negated,
		// which places the marker on the opposite side of its anchor.
		if(Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer)
		{
			x = -x;
			y = -y;
		}

		float width = 0.088f * Screen.width;
		float height = 0.089955024f * Screen.height;

		imgRt.sizeDelta = new Vector2(width, height);
		imgRt.anchoredPosition3D = new Vector3(x, y, 0);

		float buttonWidth = 0.13333334f * Screen.width;
		var buttonHeight = 0.044977512f * Screen.height;

		yesButton.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonWidth, buttonHeight);

	}

	// Use this for initialization
	void Start ()
	{
		// The crosshair is square, with its side a fraction of the screen height only, so its
		// shape does not change with the aspect ratio.
		float zxWh = 0.0074962517f * Screen.height;
		zx.rectTransform.sizeDelta = new Vector2(zxWh, zxWh);

		// Registered once in Start; it acts on whatever the latest Update raycast stored in hit.
		yesButton.onClick.AddListener(() => { 
			Debug.Log("===> 点击了箭头的确定");

			if(hit.collider)
			{
                Debug.Log("==> " + hit.collider.name);
				MeridianController.Instance.Tap_on_Object(hit.collider.gameObject);
			}
		});
	}

	// Update is called once per frame
	void Update ()
	{
		// The text colour is read before any alpha change, so its RGB is kept and only the alpha
		// is animated.
		Color currColor = yesButton.GetComponentInChildren<Text>().color;
		if (CanShowYesButtn) {

			if (!yesButton.gameObject.activeSelf) {
				//实现过渡
				yesButton.gameObject.SetActive (true);
				// When the button first becomes active, both alphas start at 0 so the Lerp below
				// fades it in.
				yesButton.image.color = new Color (1, 1, 1, 0);
				yesButton.GetComponentInChildren<Text> ().color = new Vector4 (currColor.r, currColor.g, currColor.b, 0);
			}
		} else if (yesButton.gameObject.activeSelf) {

			//实现动画显示
			yesButton.gameObject.SetActive (false);
		}

		if (CanShowYesButtn) {

			//动画实现
			yesButton.image.color = Vector4.Lerp (yesButton.image.color, new Vector4 (1, 1, 1, 1), Time.deltaTime * 1);
			yesButton.GetComponentInChildren<Text> ().color = Vector4.Lerp (yesButton.GetComponentInChildren<Text> ().color, new Vector4 (currColor.r, currColor.g, currColor.b, 1), 5 * Time.deltaTime);
		}

		// The marker's transform position is passed as a screen point, so the ray goes through
		// whatever lies under the marker.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(transform.position), out hit))
		{
			MeridianController _meridianController = MeridianController.Instance;

			// Non-"Body" hits show the button, except during the quiz, where they show it only for
			// the quiz's target objects; "Body" hits depend on the two fixed-point buttons.
			if(!hit.collider.name.StartsWith("Body"))
			{
				//如果上个状态不是选择题，显示对钩按钮
				if(_meridianController.FixedPointsTestButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor)
				{
					// Quiz mode: the button is shown only when the hit object is one of
					// FindObjects; if FindObjects is null, CanShowYesButtn keeps its value.
					if(FindPointTestTextController.Instance && FindPointTestTextController.Instance.isTransparent) //在做选择题时
					{
						if(_meridianController.FindObjects != null)
						{
							bool isFind = false;
							// Matching is by name, so any collider sharing a target's name also
							// counts as found.
							for (int i = 0; i < _meridianController.FindObjects.Count; i++)
							{
								if(_meridianController.FindObjects[i].name == hit.collider.name)
								{
									isFind = true;
									break;
								}
							}

							if(isFind)
							{
								CanShowYesButtn = true;
							}else{
								CanShowYesButtn = false;
							}
						}
					}else{
						if(!CanShowYesButtn)
						{
							Debug.Log("===> 碰撞到：" + hit.collider.name);
							CanShowYesButtn = true;
						}
					}
				}else{
					if(!CanShowYesButtn)
					{
						Debug.Log("===> 碰撞到：" + hit.collider.name);
						CanShowYesButtn = true;
					}
				}
			}else{
				// On a "Body" hit the button is hidden during the quiz; otherwise it shows only
				// while either fixed-point button's text is not TextNormalColor.
				if(_meridianController.FixedPointsTestButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor)
				{
					if(FindPointTestTextController.Instance && FindPointTestTextController.Instance.isTransparent) //在做选择题时
					{
						CanShowYesButtn = false;
					}else{
						if(MeridianController.Instance.FixedPointsTestButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor
							|| MeridianController.Instance.AccuraeFixedPointsButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor)
						{
							if(!CanShowYesButtn)
							{
								CanShowYesButtn = true;
							}
						}else if(CanShowYesButtn)
						{
							CanShowYesButtn = false;
						}
					}
				}else{
					if(MeridianController.Instance.FixedPointsTestButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor
						|| MeridianController.Instance.AccuraeFixedPointsButton.GetComponentInChildren<Text>().color != MeridianController.Instance.TextNormalColor)
					{
						if(!CanShowYesButtn)
						{
							CanShowYesButtn = true;
						}
					}else if(CanShowYesButtn)
					{
						CanShowYesButtn = false;
					}
				}
				
			}
		}else{
			// A miss hides the button, which also leaves hit with no collider for the click
			// handler.
			if(CanShowYesButtn)
			{
                CanShowYesButtn = false;
			}
		}

		if (!img.gameObject.activeSelf) {
			yesButton.gameObject.SetActive (true);
		}
		// Keeps the button to the right of and below the marker by one marker width and one marker
		// height each frame.
		yesButton.transform.position = new Vector3 (img.transform.position.x + img.rectTransform.rect.width, img.transform.position.y - img.rectTransform.rect.height);
	}



	/// <summary>
	/// Builds three or four rectangles from the layouts of other panels; the main panel adds one
	/// only when its anchored x is positive. For example, anchored (100, -50), size 300x400 and a
	/// screen height of 1000 give Rect(0, 450, 400, 400).
	/// </summary>
	private System.Collections.Generic.List<Rect> getLimitRectList ()
	{
		MeridianController _meridianController = MeridianController.Instance;

		limitRectsList = new System.Collections.Generic.List<Rect>();

		RectTransform mainPanelRect = MainPanelController.Instance.gameObject.GetComponent<RectTransform>();
		//mainPanel矩形
		if(mainPanelRect.anchoredPosition3D.x > 0)
		{
			limitRectsList.Add(new Rect(0, mainPanelRect.anchoredPosition3D.y + Screen.height / 2f, mainPanelRect.rect.width + mainPanelRect.anchoredPosition3D.x, mainPanelRect.rect.height));
		}

		RectTransform funcButtonRect = FuncButtonController.Instance.gameObject.GetComponent<RectTransform>();
		//funcButton矩形
		if(FuncButtonController.Instance.gameObject.GetComponentInChildren<Text>().color == _meridianController.TextNormalColor)
		{
			limitRectsList.Add(new Rect(Screen.width - funcButtonRect.rect.width, Screen.height + funcButtonRect.anchoredPosition3D.y,
				funcButtonRect.rect.width,
				- _meridianController.BrushButton.GetComponent<RectTransform>().anchoredPosition3D.y + _meridianController.BrushButton.GetComponent<RectTransform>().rect.height));	
		}else{
			limitRectsList.Add(new Rect(Screen.width - funcButtonRect.rect.width, Screen.height + funcButtonRect.anchoredPosition3D.y,
				funcButtonRect.rect.width,
				_meridianController.BtsjButton.GetComponent<RectTransform>().rect.height));
		}

		limitRectsList.Add(new Rect(0, Screen.height, 
			_meridianController.BtsjButton.GetComponent<RectTransform>().rect.width,
			_meridianController.BtsjButton.GetComponent<RectTransform>().rect.height));

		// The other panel's rectangle grows by the button's height while the confirm button is
		// active.
		if (yesButton.gameObject.activeSelf) {
			limitRectsList.Add (new Rect (0, OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.height + yesButton.GetComponent<RectTransform> ().rect.height + GetComponent<RectTransform>().rect.height,
				OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.width,
				OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.height + yesButton.GetComponent<RectTransform> ().rect.height + GetComponent<RectTransform> ().rect.height));			
		} else {
			limitRectsList.Add (new Rect (0, OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.height + GetComponent<RectTransform> ().rect.height,
				OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.width,
				OtherPanelController.Instance.gameObject.GetComponent<RectTransform> ().rect.height + GetComponent<RectTransform> ().rect.height));	
		
		}



		return limitRectsList;
	}



	/// <summary>
	/// Ignored while a brush or pop-up is active. At Started, only a hit whose top UI result is
	/// "zhenImage" enables dragging; dV2 is recorded either way.
	/// </summary>
	void OnDrag(DragGesture gesture)
	{
		if(MeridianController.Instance.IsBrushOrPopActivity())
			return;
		
		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				PointerEventData data = new PointerEventData(EventSystem.current);
				data.pressPosition = Input.mousePosition;
				data.position = Input.mousePosition;

				var results = new System.Collections.Generic.List<RaycastResult>();
				MeridianController.Instance.GRUI.GetComponent<GraphicRaycaster>().Raycast(data, results);

				if(results.Count > 0)
				{
					if(results[0].gameObject.name == "zhenImage")
					{
						canDrag = true;

						preEnableTap = MeridianController.Instance.EnableTap;
						MeridianController.Instance.EnableTap = false;
					}
				}
					

				// The gesture position is subtracted from the anchored position: anchored (500,
				// 300) and a gesture at (520, 310) give dV2 (-20, -10), so a later gesture at
				// (600, 400) moves the marker to (580, 390).
				dV2 = new Vector2(img.rectTransform.anchoredPosition3D.x - gesture.Position.x, img.rectTransform.anchoredPosition3D.y - gesture.Position.y);
			}else if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				// On phones a drag can begin only with exactly one touch.
				if(Input.touchCount == 1)
				{
					PointerEventData data = new PointerEventData(EventSystem.current);
					data.pressPosition = Input.touches[0].position;
					data.position = Input.touches[0].position;

					var results = new System.Collections.Generic.List<RaycastResult>();
					MeridianController.Instance.GRUI.GetComponent<GraphicRaycaster>().Raycast(data, results);

					if(results.Count > 0)
					{
						if(results[0].gameObject.name == "zhenImage")
						{
							canDrag = true;

							preEnableTap = MeridianController.Instance.EnableTap;
							MeridianController.Instance.EnableTap = false;
						}
						
					}
				}
					
				dV2 = new Vector2(img.rectTransform.anchoredPosition3D.x - gesture.Position.x, img.rectTransform.anchoredPosition3D.y - gesture.Position.y);
			}
			
		}else if(gesture.Phase == ContinuousGesturePhase.Updated)
		{
			if(canDrag)
			{
				RectTransform rt = img.rectTransform;


				Vector3 pos = new Vector3(gesture.Position.x + dV2.x, gesture.Position.y + dV2.y, 0);
				bool outRange = true;
				// The test uses the current position, not pos. Inside x in [0, W - width] and y in
				// [height, H], outRange stays true and pos is applied; outside, the marker is set
				// 2 px inside each violated bound and the drag ends.
				if(img.rectTransform.anchoredPosition3D.x < 0 || 
					img.rectTransform.anchoredPosition3D.x > Screen.width - img.rectTransform.rect.width ||
					img.rectTransform.anchoredPosition3D.y < img.rectTransform.rect.height || 
					img.rectTransform.anchoredPosition3D.y > Screen.height)
				{
					outRange = false;
					if(img.rectTransform.anchoredPosition3D.x < 0)
					{
						// rt is the same RectTransform as img.rectTransform, so each clamp reads
						// the result of the one before and corrections on both axes are combined.
						img.rectTransform.anchoredPosition3D = new Vector3(2, rt.anchoredPosition3D.y, 0);
					}

					if(img.rectTransform.anchoredPosition3D.x > Screen.width - img.rectTransform.rect.width)
					{
						img.rectTransform.anchoredPosition3D = new Vector3(Screen.width - img.rectTransform.rect.width - 2, rt.anchoredPosition3D.y, 0);
					}

					if(img.rectTransform.anchoredPosition3D.y < img.rectTransform.rect.height)
					{
						img.rectTransform.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, img.rectTransform.rect.height + 2, 0);
					}

					if(img.rectTransform.anchoredPosition3D.y > Screen.height)
					{
						img.rectTransform.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, Screen.height - 2, 0);
					}

				}

				if(outRange)
				{
					GetComponent<Image>().rectTransform.anchoredPosition3D = pos;
				}else{
					canDrag = false;
					MeridianController.Instance.EnableTap = preEnableTap;
				}

			}
		}else if(gesture.Phase == ContinuousGesturePhase.Ended)
		{
			// EnableTap is restored only when this gesture had actually started a drag, so
			// gestures elsewhere do not overwrite it.
			if(canDrag)
			{
				canDrag = false;
				MeridianController.Instance.EnableTap = preEnableTap;
			}
			
		}


	}
}
