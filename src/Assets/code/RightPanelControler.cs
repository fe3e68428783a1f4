/*
 * Drives a vertical toolbar of model tools: it sizes and stacks its child buttons from the screen
 * height, wires each button to a handler, and turns each click into changes on the shared
 * Controller.Instance state (body model, current selection, popup panel, label text, search flag).
 * Split, multiple choice, brush and search are toggles whose flag picks sprite index 1 when on and
 * 0 when off, and brush and search also dim every other button through makeButton while active.
 * undo pops the newest undoAction from undoActionList and replays it through the restore method
 * chosen by its type. showAll clears that list and the cached search items, reloads the body
 * prefab asynchronously and rebuilds colliders and tracking lists once the asset arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using almevel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Attach to the toolbar panel itself: layout, layoutButtons and makeButton all walk this
/// transform's children as the button stack.
/// </summary>
public class RightPanelControler : MonoBehaviour
{
	/// <summary>
	/// layout does not size VideodadaButton, but makeButton always toggles it along with the child
	/// buttons.
	/// </summary>
	public Button LookAtButton, SplitButton, SearchButton, BrushButton, MultipleChoiceButton, ShowHidedButton, ShowAllButton, UndoButton, VideodadaButton;

	/// <summary>
	/// Guard for showAll: a reload only starts while this is true, and showAll clears it at once,
	/// so repeated clicks start one reload; this class never sets it back to true.
	/// </summary>
	public bool canReShowModel;

	public InputField InputField;

	public Sprite[] LookAtButtonSprites;

	/// <summary>
	/// Each toggle's sprite array uses index 0 for the off state and index 1 for the on state, so
	/// it needs at least two entries.
	/// </summary>
	public Sprite[] SplitSprites;

	public Sprite[] SearchSprites;

	public Sprite[] BrushSprites;

	public Sprite[] MultipleChoiceSprites;

	public Sprite[] ShowAllSprites;

	/// <summary>
	/// Undo history with the newest entry last; undo consumes from the end, showHided drops every
	/// type 3 entry and showAll clears it.
	/// </summary>
	public List<undoAction> undoActionList;

	/// <summary>
	/// Private toggle flags; each handler flips its flag and reports the new value to
	/// Controller.Instance.
	/// </summary>
	bool isBrushing, isMultipleChoicing, isSpliting;

	/// <summary>
	/// searchOnClick copies this into Controller.Instance.isSearching after every toggle.
	/// </summary>
	public bool isSearching = false;

	/// <summary>
	/// Brush line width at a 60 degree field of view; brushOnClick scales it by fieldOfView / 60,
	/// so at 30 degrees the line is 0.0004 wide.
	/// </summary>
	private float brushWidth = 0.0008f;

	/// <summary>
	/// The undo list must exist before any handler runs, and the search field starts hidden until
	/// searchOnClick shows it; layout sizes the buttons before their listeners are attached.
	/// </summary>
	void Start()
	{
		Debug.Log("===> 屏幕尺寸：" + Screen.width + ", " + Screen.height);
		undoActionList = new List<undoAction>();
		InputField.gameObject.SetActive(false);
		layout();
		buttons();
	}


	/// <summary>
	/// Sizes every toolbar button to the height-derived value, scales label fonts with the screen,
	/// then sets the panel width to that same value, which Update later compares against. On a
	/// 1080-pixel-high screen the height is about 38.6 and the font size (int)22.5 = 22; below
	/// about 672 pixels the height is clamped to 24 while the font keeps shrinking.
	/// </summary>
	void layout()
	{
		float buttonHeight = 0.0357142873108387f * Screen.height;

		if (buttonHeight < 24)
		{
			buttonHeight = 24;
		}

		int fontSize = (int) (0.0208333339542151f * Screen.height);

		// A sizeDelta width of 0 leaves each button as wide as its anchors make it; only the
		// height is set.
		Vector2 sizeDelta = new Vector2 (0, buttonHeight);
		LookAtButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		LookAtButton.GetComponentInChildren<Text>().fontSize = fontSize;

		SplitButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		SplitButton.GetComponentInChildren<Text>().fontSize = fontSize;

		SearchButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		SearchButton.GetComponentInChildren<Text>().fontSize = fontSize;

		BrushButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		BrushButton.GetComponentInChildren<Text>().fontSize = fontSize;

		MultipleChoiceButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		MultipleChoiceButton.GetComponentInChildren<Text>().fontSize = fontSize;

		ShowHidedButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		ShowHidedButton.GetComponentInChildren<Text>().fontSize = fontSize;

		ShowAllButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		ShowAllButton.GetComponentInChildren<Text>().fontSize = fontSize;

		UndoButton.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
		UndoButton.GetComponentInChildren<Text>().fontSize = fontSize;

		// The panel's own width equals the button height, so the toolbar is one button wide;
		// Update relies on this to detect a resize.
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (buttonHeight, GetComponent<RectTransform> ().sizeDelta.y);

		// Positioning is deferred to a coroutine because it reads rect heights and label preferred
		// heights that should reflect the sizes just set.
		StartCoroutine (this.layoutButtons ());
	}

	/// <summary>
	/// Stacks all children top to bottom, each slot being padding plus label preferred height plus
	/// button height. For n children the panel height is n*h + (n-1)*p + n*t with h and t taken
	/// from LookAtButton, and child i sits at y = -i*(p + t + h) using its own values. On a
	/// 1080-pixel screen p is about 48.2, so with h = 38.6 and t = 22 the second child sits near
	/// -108.8.
	/// </summary>
	IEnumerator layoutButtons()
	{
		// Waits until the end of the frame so the values written by layout are in place before
		// they are read.
		yield return new WaitForEndOfFrame ();

		float padding = 0.04464286f * Screen.height;

		GetComponent<RectTransform> ().sizeDelta = new Vector2 (GetComponent<RectTransform> ().rect.width, LookAtButton.GetComponent<RectTransform> ().rect.height * transform.childCount + padding * (transform.childCount - 1) + LookAtButton.GetComponentInChildren<Text> ().preferredHeight * transform.childCount);

		for (int i = 0; i < transform.childCount; i++)
		{
			RectTransform rectTransform = transform.GetChild (i).GetComponent<RectTransform> ();
			float posy = -(padding * i + transform.GetChild (i).GetComponentInChildren<Text> ().preferredHeight * i + rectTransform.rect.height * i);

			rectTransform.anchoredPosition3D = new Vector3 (0, posy, 0);
		}

		// Shifts the whole panel left by a screen-scaled margin plus one label height, using
		// ShowAllButton's label as the measure.
		float posx = -(0.01488095f * Screen.height + ShowAllButton.GetComponentInChildren<Text> ().preferredHeight);
		GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (posx, 0, 0);
	}

	/// <summary>
	/// Listeners are added and never removed, so each call attaches another copy of every handler;
	/// Start calls this once.
	/// </summary>
	void buttons()
	{
		LookAtButton.onClick.AddListener (lookAtOnClick);

		SplitButton.onClick.AddListener (splitOnClick);

		SearchButton.onClick.AddListener (searchOnClick);

		BrushButton.onClick.AddListener (brushOnClick);

		MultipleChoiceButton.onClick.AddListener (multipleChoiceOnClick);

		ShowHidedButton.onClick.AddListener (showHided);

		ShowAllButton.onClick.AddListener (showAll);

		UndoButton.onClick.AddListener (undo);
	}

	/// <summary>
	/// Flips multiple-choice mode, swapping label colour and sprite, and passes the new state to
	/// Controller.Instance.OnMultipleChoicing; like every handler here it first hides an open popup
	/// panel.
	/// </summary>
	void multipleChoiceOnClick()
	{
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		Color white = new Color (1, 1, 1);
		Color orange = new Color (0.9372549f, 0.654902f, 0.2549019f);

		if (!isMultipleChoicing)
		{
			MultipleChoiceButton.GetComponentInChildren<Text> ().color = orange;
			isMultipleChoicing = true;
			MultipleChoiceButton.image.sprite = MultipleChoiceSprites [1];
		} else
		{
			MultipleChoiceButton.GetComponentInChildren<Text> ().color = white;
			isMultipleChoicing = false;
			MultipleChoiceButton.image.sprite = MultipleChoiceSprites [0];
		}

		Controller.Instance.OnMultipleChoicing(isMultipleChoicing);
	}

	/// <summary>
	/// Reveals every object in the popup panel's hidden list, adds them all to the current
	/// selection and puts them on layer 8; for the Controller.Pifu_skin object it also adds a
	/// MeshCollider, reactivates the 皮肤 subtree and moves each renderer there to layer 8. The last
	/// revealed object becomes the current model with its label set, the hidden list is emptied and
	/// the popup opens at that object's screen position. With an empty hidden list only the removal
	/// of type 3 undo entries has any effect.
	/// </summary>
	void showHided()
	{
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		PopupPanelController popupPanelController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ();
		string showObjsNames = string.Empty;

		Controller.Instance.CurrentSelectedObjestsList.AddRange (popupPanelController.hidedObjectsList);

		foreach (GameObject item in popupPanelController.hidedObjectsList)
		{
			showObjsNames += (" " + item.name);
			item.SetActive (true);
			if (item.name == Controller.Pifu_skin)
			{
				item.AddComponent<MeshCollider> ();
				GameObject pifuObj = Controller.Instance.body.transform.Find ("皮肤").gameObject;
				pifuObj.SetActive (true);
				AlmeVel.Each (pifuObj, true, (AlmeVel.EachResult er) => {
					MeshRenderer mesh = er.item.GetComponent<MeshRenderer>();
					if (mesh)
					{
						er.item.layer = 8;
					}
				});
			}
			else
			{
				item.layer = 8;
			}
		}

		// Every type 3 (hidden) entry is dropped, since the objects such entries refer to have
		// just been made visible.
		undoActionList.RemoveAll ((undoAction ua) => {
			return ua.type == 3;
		});

		if (popupPanelController.hidedObjectsList.Count != 0)
		{
			// Read before the list is cleared below, since it takes the list's last element.
			Controller.Instance.CurrentModelObject = popupPanelController.hidedObjectsList [popupPanelController.hidedObjectsList.Count - 1];
			// Label rule shared with the undo methods: the skin object shows 皮肤, a part whose
			// parent is one of the four listed groups shows parent--name, and anything else shows
			// its own name.
			if (Controller.Instance.CurrentModelObject.name == Controller.Pifu_skin)
			{
				Controller.Instance.LocalText.text = "皮肤";
			} else if (Controller.Instance.CurrentModelObject.transform.parent.name == "下肢骨" || Controller.Instance.CurrentModelObject.transform.parent.name == "右上肢骨" || Controller.Instance.CurrentModelObject.transform.parent.name == "左上肢骨" || Controller.Instance.CurrentModelObject.transform.parent.name == "胸廓")
			{
				Controller.Instance.LocalText.text = Controller.Instance.CurrentModelObject.transform.parent.name + "--" + Controller.Instance.CurrentModelObject.name;
			}else
			{
				Controller.Instance.LocalText.text = Controller.Instance.CurrentModelObject.name;
			}

			popupPanelController.hidedObjectsList.Clear ();

			Vector3 impos = Camera.main.WorldToScreenPoint (Controller.Instance.CurrentModelObject.transform.position);
			popupPanelController.SetPositionAndShow (new Vector2 (impos.x, impos.y), Controller.Instance.CurrentModelObject);

			Debug.Log ("===> 显示 " + showObjsNames + "的隐藏状态！");
		}
	}

	/// <summary>
	/// Turning brushing on dims every other button, instantiates a fresh line prefab from Resources
	/// under the lineRoot object and configures its LineRenderer; turning it off re-enables the
	/// buttons and destroys every line under lineRoot. Requires an object named lineRoot in the
	/// scene and a Resources prefab named line carrying LineController and LineRenderer components.
	/// </summary>
	void brushOnClick()
	{
		Debug.Log ("===> " + BrushButton.name);
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		if (!isBrushing)
		{
			List<Button> buttons = new List<Button> ();
			buttons.Add (BrushButton);
			makeButton (false, buttons);
			BrushButton.image.sprite = BrushSprites [1];

			isBrushing = true;

			GameObject lineRoot = GameObject.Find ("lineRoot");

			GameObject line = GameObject.Instantiate (Resources.Load<GameObject> ("line"));
			line.name = "line";
			line.transform.SetParent (lineRoot.transform);
			LineController lineController = line.GetComponent<LineController> ();
			lineController.MainCamera = Camera.main;
			lineController.Enable = true;
			Color color = new Color (1, 0, 0);
			line.GetComponent<LineRenderer> ().material.SetColor ("_Color", color);
			// positionCount 0 starts the stroke empty, and useWorldSpace false makes its points
			// relative to the line's own transform.
			line.GetComponent<LineRenderer> ().positionCount = 0;
			line.GetComponent<LineRenderer> ().startWidth = brushWidth / 60 * Camera.main.fieldOfView;
			line.GetComponent<LineRenderer> ().endWidth = brushWidth / 60 * Camera.main.fieldOfView;
			line.GetComponent<LineRenderer> ().useWorldSpace = false;
		} else
		{
			List<Button> buttons = new List<Button> ();
			buttons.Add (BrushButton);
			makeButton (true, buttons);
			BrushButton.image.sprite = BrushSprites [0];
			isBrushing = false;

			GameObject lineRoot = GameObject.Find ("lineRoot");
			// Destroy only takes effect at the end of the frame, so childCount and the indices
			// stay stable while this loop runs.
			for (int i = 0; i < lineRoot.transform.childCount; i++)
			{
				GameObject.Destroy (lineRoot.transform.GetChild (i).gameObject);
			}
		}

		Controller.Instance.OnBrushing(isBrushing);
	}

	/// <summary>
	/// Enables or dims every child button of this panel except those in buttons, setting image
	/// alpha to 1 or 0.2 and changing only the alpha of each label while keeping its RGB.
	/// VideodadaButton is toggled regardless of the exclusion list. Every child is expected to
	/// carry a Button with a Text below it.
	/// </summary>
	void makeButton(bool isEnabled, List<Button> buttons)
	{
		for (int i = 0; i < this.transform.childCount; i++)
		{
			Button button = transform.GetChild (i).GetComponent<Button> ();
			if (!buttons.Contains(button))
			{
				button.enabled = isEnabled;
				button.image.color = isEnabled ? new Color (1, 1, 1, 1) : new Color (1, 1, 1, 0.2f);
				Color tmp = button.GetComponentInChildren<Text> ().color;
				button.GetComponentInChildren<Text> ().color = isEnabled ? new Color (tmp.r, tmp.g, tmp.b, 1) : new Color (tmp.r, tmp.g, tmp.b, 0.2f);
			}
		}
		VideodadaButton.enabled = isEnabled;
		VideodadaButton.image.color = isEnabled ? new Color (1, 1, 1, 1) : new Color (1, 1, 1, 0.2f);
	}

	/// <summary>
	/// Turning search on highlights the button, dims the others, builds the search candidate list
	/// if it is null or empty, and shows and focuses the input field. Turning it off hides the
	/// field and results, clears the search target and selection, resets the current model to the
	/// body and restores each object candidate's layer, collider, shader and colour. The candidate
	/// list stays cached across toggles, so it is built once until showAll clears it.
	/// </summary>
	public void searchOnClick()
	{
		Debug.Log ("===> " + SearchButton.name);
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		InputFieldController ifc = InputField.GetComponent<InputFieldController> ();
		Color white = new Color (1, 1, 1);
		Color orange = new Color (0.9372549f, 0.654902f, 0.2549019f);

		if (!isSearching)
		{
			SearchButton.GetComponentInChildren<Text> ().color = orange;
			List<Button> buttons = new List<Button> ();
			buttons.Add (SearchButton);
			makeButton (false, buttons);
			isSearching = true;
			SearchButton.image.sprite = SearchSprites [1];

			// Candidates are object items (type 0), one per object with a MeshCollider under the
			// searched root, followed by a single video item (type 1).
			if (ifc.allSearchItemsLsit == null || ifc.allSearchItemsLsit.Count == 0)
			{
				if (ifc.allSearchItemsLsit == null)
				{
					ifc.allSearchItemsLsit = new List<InputFieldController.searchItem> ();
				}
				// Only the subtree named by ShowSystem is searched, except for the two ShowSystem
				// values tested next, for which the whole body is walked.
				Transform obj = Controller.Instance.body.transform.Find(Controller.Instance.ShowSystem);
				if (Controller.Instance.ShowSystem == "妇产科讲解" || Controller.Instance.ShowSystem == "妊娠系统讲解")
				{
					obj = Controller.Instance.body.transform;
				}

				AlmeVel.Each (obj.gameObject, true, (AlmeVel.EachResult er) => {
					MeshCollider mc = er.item.GetComponent<MeshCollider>();
					if (mc)
					{
						bool isCheck = true;

						if (isCheck)
						{
							InputFieldController.searchItem searchItem = new InputFieldController.searchItem ();
							searchItem.type = 0;
							searchItem.obj = er.item;
							ifc.allSearchItemsLsit.Add (searchItem);
						}
					}
				});

				// Video item choice: for 循环系统, clip 0 when no model is switched or 心脏 is switched,
				// clip 1 otherwise; every other system uses clip 2, so VideoClips needs at least
				// three entries.
				if (Controller.Instance.ShowSystem == "循环系统")
				{
					LeftPanelController lc = Controller.Instance.LeftPanel.GetComponent<LeftPanelController> ();
					if (lc.switchedName == string.Empty || lc.switchedName == "心脏")
					{
						for (int i = 0; i < 1; i++)
						{
							InputFieldController.searchItem searchItem = new InputFieldController.searchItem ();
							searchItem.type = 1;
							searchItem.VideoClip = Controller.Instance.VideoClips [i];
							ifc.allSearchItemsLsit.Add (searchItem);
						}
					}else
					{
						InputFieldController.searchItem searchItem = new InputFieldController.searchItem ();
						searchItem.type = 1;
						searchItem.VideoClip = Controller.Instance.VideoClips [1];
						ifc.allSearchItemsLsit.Add (searchItem);
					}
				}else
				{
					InputFieldController.searchItem searchItem = new InputFieldController.searchItem ();
					searchItem.type = 1;
					searchItem.VideoClip = Controller.Instance.VideoClips [2];
					ifc.allSearchItemsLsit.Add (searchItem);
				}
			}
			InputField.gameObject.SetActive (true);
			InputField.ActivateInputField ();
		} else
		{
			SearchButton.GetComponentInChildren<Text> ().color = white;
			List<Button> buttons = new List<Button> ();
			buttons.Add (SearchButton);
			makeButton (true, buttons);
			isSearching = false;
			SearchButton.image.sprite = SearchSprites [0];
			InputField.gameObject.SetActive (false);
			InputField.GetComponent<InputFieldController> ().ResultPanel.SetActive (false);
			Controller.Instance.SearchedObject = null;
			Controller.Instance.CurrentModelObject = Controller.Instance.body;
			Controller.Instance.CurrentSelectedObjestsList.Clear ();
			Controller.Instance.LocalText.text = string.Empty;

			// Restores each object candidate: layer 0, then either its opaque look (collider
			// present, std shader, alpha 1) or, if the popup lists it as transparent, the
			// transparent shader. Video items (type 1) are skipped.
			foreach (InputFieldController.searchItem item in ifc.allSearchItemsLsit)
			{
				if (item.type == 0)
				{
					if (item.obj.layer != 0)
					{
						item.obj.layer = 0;
					}
					MeshRenderer mr = item.obj.GetComponent<MeshRenderer> ();
					if (!Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ().TransparentObjectsList.Contains (item.obj))
					{
						if (!item.obj.GetComponent<MeshCollider> ())
						{
							item.obj.AddComponent<MeshCollider> ();
						}

                        // The skin object is restored through every renderer under the body's 皮肤
                        // child, and its sibling named 眼睛 is shown again.
                        if (item.obj.name == Controller.Pifu_skin) {
                            AlmeVel.Each(Controller.Instance.body.transform.Find("皮肤").gameObject, true, (AlmeVel.EachResult er) => {
                                mr = er.item.GetComponent<MeshRenderer>();
                                if (mr)
                                {
                                    for (int k = 0; k < mr.materials.Length; k++)
                                    {
                                        if (mr.materials[k].shader != Controller.Instance.std)
                                        {
                                            mr.materials[k].shader = Controller.Instance.std;
                                        }
                                        Color old = mr.materials[k].GetColor("_Color");
                                        mr.materials[k].SetColor("_Color", new Color(old.r, old.g, old.b, 1));
                                    }
                                }
                            });
                            item.obj.transform.parent.Find("眼睛").gameObject.SetActive(true);
                        }
                        else {
                            for (int k = 0; k < mr.materials.Length; k++)
                            {
                                if (mr.materials[k].shader != Controller.Instance.std)
                                {
                                    mr.materials[k].shader = Controller.Instance.std;
                                }
                                Color old = mr.materials[k].GetColor("_Color");

                                // 生殖系统 is forced to opaque white instead of keeping its previous
                                // RGB.
                                if (item.obj.name == "生殖系统")
                                {
                                    mr.materials[k].SetColor("_Color", new Color(1, 1, 1, 1));
                                }
                                else
                                {
                                    mr.materials[k].SetColor("_Color", new Color(old.r, old.g, old.b, 1));
                                }
                            }
                        }
					} else
					{
						// A transparent skin keeps its RGB at alpha 0.15 and hides the 眼睛 sibling;
						// other transparent objects only get the transparent shader and a
						// MeshCollider if they lack one.
						if (item.obj.name == Controller.Pifu_skin)
						{
							AlmeVel.Each (Controller.Instance.body.transform.Find ("皮肤").gameObject, true, (AlmeVel.EachResult er) => {
								mr = er.item.GetComponent<MeshRenderer> ();
								if (mr)
								{
									for (int k = 0; k < mr.materials.Length; k++)
									{
										if (mr.materials [k].shader != Controller.Instance.transparent)
										{
											mr.materials [k].shader = Controller.Instance.transparent;
										}

										Color old = mr.materials [k].GetColor ("_Color");
										mr.materials[k].SetColor("_Color", new Color(old.r, old.g, old.b, 0.15f));
									}
								}
							});
							item.obj.transform.parent.Find ("眼睛").gameObject.SetActive (false);
						} else
						{
							for (int j = 0; j < mr.materials.Length; j++)
							{
								if (mr.materials [j].shader != Controller.Instance.transparent)
								{
									mr.materials [j].shader = Controller.Instance.transparent;
								}
							}
							if (!item.obj.GetComponent<MeshCollider> ())
							{
								item.obj.AddComponent<MeshCollider> ();
							}
						}

					}
				}
			}
		}
		// Synced after both branches so Controller.Instance always matches this panel's flag.
		Controller.Instance.isSearching = isSearching;
	}

	/// <summary>
	/// Flips split mode, swapping sprite and label colour, and reports the new state to
	/// Controller.Instance.OnSpliting.
	/// </summary>
	void splitOnClick()
	{
		Debug.Log ("===> " + SplitButton.name);
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		Color white = new Color (1, 1, 1);
		Color orange = new Color (0.9372549f, 0.654902f, 0.2549019f);

		if (!isSpliting)
		{
			isSpliting = true;
			SplitButton.image.sprite = SplitSprites [1];
			SplitButton.GetComponentInChildren<Text> ().color = orange;
		} else
		{
			isSpliting = false;
			SplitButton.image.sprite = SplitSprites [0];
			SplitButton.GetComponentInChildren<Text> ().color = white;
		}

		Controller.Instance.OnSpliting (isSpliting);
	}

	/// <summary>
	/// Resets the body's rotation at once, then through AlmeVel.Instance.executeCommandWhen
	/// restores its position and scale and recentres it. Position and scale come from the left
	/// panel's switched values when a model is switched, otherwise (0, 0, -8) and scale 1.
	/// </summary>
	public void lookAtOnClick()
	{
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}

		GameObject body = Controller.Instance.body;
		body.transform.rotation = Quaternion.identity;
		AlmeVel.Instance.executeCommandWhen (-1f, () => {
			Debug.Log ("===> 正视");
			PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();

			Vector2 scrennCenterPoint = new Vector2(Screen.width / 2f, Screen.height / 2f);

			LeftPanelController leftPanelController = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();
			if (leftPanelController.switchedName != string.Empty)
			{
				body.transform.position = leftPanelController.swithedPosition;
				body.transform.localScale = leftPanelController.switchedScale;
			} else
			{
				body.transform.position = new Vector3 (0, 0, -8);
				body.transform.localScale = Vector3.one;
			}

			// Both the screen centre and the current rotate position are projected at the depth
			// halfway between the popup's minz and maxz; translating the body by their difference
			// brings the rotate point to the middle of the screen, which then becomes
			// CurrentRotatePos.
			Vector2 pos = popupController.getRotatePos();
			Vector3 worldCenterPosOfScreen = Camera.main.ScreenToWorldPoint (new Vector3 (scrennCenterPoint.x, scrennCenterPoint.y, AlmeVel.Instance.ScreenzToWorldz (Camera.main, (popupController.maxz - popupController.minz) / 2 + popupController.minz)));
			Vector3 worldOldCenterPos = Camera.main.ScreenToWorldPoint (new Vector3 (pos.x, pos.y, AlmeVel.Instance.ScreenzToWorldz (Camera.main, (popupController.maxz - popupController.minz) / 2 + popupController.minz)));

			if (Controller.Instance.CurrentRotatePos != worldCenterPosOfScreen)
			{
				Controller.Instance.CurrentRotatePos = worldCenterPosOfScreen;
			}

			if (worldOldCenterPos != worldCenterPosOfScreen)
			{
				body.transform.Translate (worldCenterPosOfScreen - worldOldCenterPos);
			}

			if (popupController.ModelCenterPosImage.gameObject.activeSelf)
			{
				popupController.ModelCenterPosImage.transform.position = scrennCenterPoint;
			}

            // These two ShowSystem values turn the body 180 degrees about Y after recentring; for
            // 妊娠系统讲解 only when no model is switched.
            if (Controller.Instance.ShowSystem == "妇产科讲解") {
                body.transform.Rotate(new Vector3(0, 180, 0));
            }

            if (Controller.Instance.ShowSystem == "妊娠系统讲解") {
                if (Controller.Instance.LeftPanel.GetComponent<LeftPanelController>().switchedName == String.Empty) {
                    body.transform.Rotate(new Vector3(0, 180, 0));
                }
            }
        });

	}

	/// <summary>
	/// Starts a full reload of the body model when canReShowModel allows it: clears search
	/// candidates and undo history, resets the left panel when nothing is switched, detaches
	/// pinchObj, then loads a body prefab asynchronously whose path depends on ShowSystem,
	/// defaulting to xunhuanxiaohua. Controller.Instance.showAll is called right after the load is
	/// started, without waiting for its callback.
	/// </summary>
	public void showAll()
	{
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		if (canReShowModel)
		{
			LeftPanelController lp = Controller.Instance.LeftPanel.GetComponent<LeftPanelController>();

			Debug.Log ("===> 正在显示全部模型...");

			canReShowModel = false;
			// IsReady stays false until the load callback has rebuilt the body and its lists.
			Controller.Instance.IsReady = false;
			if (InputField.GetComponent<InputFieldController> ().allSearchItemsLsit != null)
			{
				InputField.GetComponent<InputFieldController> ().allSearchItemsLsit.Clear ();
			}

			if (undoActionList.Count != 0)
			{
				undoActionList.Clear ();
			}
			if (Controller.Instance.PopupPanel.activeSelf)
			{
				Controller.Instance.PopupPanel.SetActive (false);
			}
			if (lp.switchedName == String.Empty)
			{
				Controller.Instance.LeftPanel.GetComponent<LeftPanelController> ().undoButtons (null, -1);
			}
			// Detached so that, if it sits under the old body, destroying that body below does not
			// take it along.
			Controller.Instance.pinchObj.transform.SetParent (null);

			string resourcePath = "xunhuanxiaohua";
			if (Controller.Instance.ShowSystem == "妇产科讲解")
			{
				resourcePath = "xitong/nvxing";
			} else if (Controller.Instance.ShowSystem == "妊娠系统讲解")
			{
				resourcePath = "xitong/yunfu";
			} 

			AlmeVel.LoadResourcesAsync<GameObject> (resourcePath, (float progress, UnityEngine.Object asset, ResourceRequest rr) => {
				// Work is done only for a callback that carries the loaded asset.
				if (asset != null)
				{
					// The selection list and pending select object are nulled together with the
					// old body, so nothing keeps pointing into the destroyed model while the new
					// instance is created.
					Destroy (Controller.Instance.body);
					Controller.Instance.body = null;
					Controller.Instance.CurrentSelectedObjestsList = null;
					Controller.Instance.currentWaitSelectObject = null;
					Controller.Instance.body = Instantiate((asset as GameObject));
					GameObject body = Controller.Instance.body;
					if (Controller.Instance.ShowSystem == "循环系统")
					{
						// Heart objects are found by fixed child indices, so the 循环系统 prefab's
						// hierarchy order must match these paths.
						Controller.Instance.xinzangDong = body.transform.GetChild (0).GetChild (0).gameObject;
						Controller.Instance.xinzangJing = body.transform.GetChild (0).GetChild (1).GetChild (0).Find("心脏").gameObject;
					}
					Controller.Instance.CurrentModelObject = Controller.Instance.body;
					GameObject showSystemObj = Controller.Instance.CurrentModelObject;
					// For these two systems only the child named after ShowSystem and the 人体 child
					// stay active.
					if (Controller.Instance.ShowSystem == "循环系统" || Controller.Instance.ShowSystem == "消化系统")
					{
						for (int i = 0; i < showSystemObj.transform.childCount; i++)
						{
							Transform child = showSystemObj.transform.GetChild (i);
							if (child.name == Controller.Instance.ShowSystem || child.name == "人体")
							{
								if (!child.gameObject.activeSelf)
								{
									child.gameObject.SetActive (true);
								}
							} else
							{
								if (child.gameObject.activeSelf)
								{
									child.gameObject.SetActive (false);
								}
							}
						}
					}
					// Collider rules per system: for 循环系统 and 消化系统, every renderer except ones
					// named 皮肤 or starting with Box; for the two other listed values, every
					// renderer except Female_Body*, 左眼 and 右眼 names, with Controller.Pifu_skin
					// always included. Other ShowSystem values get no colliders here.
					AlmeVel.Each (showSystemObj, this.transform, (AlmeVel.EachResult er) => {
						MeshRenderer mr = er.item.GetComponent<MeshRenderer> ();
						if (mr)
						{
							if (Controller.Instance.ShowSystem == "循环系统" || Controller.Instance.ShowSystem == "消化系统")
							{
								if (er.item.transform.name != "皮肤" && !er.item.name.StartsWith ("Box"))
								{
									er.item.AddComponent<MeshCollider> ();
								}
							} else if(Controller.Instance.ShowSystem == "妊娠系统讲解")
							{
								bool isCheck = true;
								if (er.item.name.StartsWith("Female_Body") || er.item.name.Contains("左眼") || er.item.name.Contains("右眼"))
								{
									isCheck = false;
								}
								if (er.item.name == Controller.Pifu_skin)
								{
									isCheck = true;
								}
								if (isCheck)
								{
									er.item.AddComponent<MeshCollider>();
								}
							}else if(Controller.Instance.ShowSystem == "妇产科讲解")
							{
								bool isCheck = true;
								if (er.item.name.StartsWith("Female_Body") ||er.item.name.Contains("左眼") || er.item.name.Contains("右眼"))
								{
									isCheck = false;
								}
								if (er.item.name == Controller.Pifu_skin)
								{
									isCheck = true;
								}
								if (isCheck)
								{
									er.item.AddComponent<MeshCollider>();
								}
							}
						}
					});

					// Selection and popup tracking lists are replaced with empty ones before
					// IsReady is set, then the rotate point is placed at the new body's position
					// and, if a model was switched, the left panel reapplies it.
					Controller.Instance.CurrentSelectedObjestsList = new List<GameObject> ();
					Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ().TransparentObjectsList = new List<GameObject> ();
					Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ().hidedObjectsList = new List<GameObject> ();
					Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ().bofangHidedObjectList = new List<GameObject> ();
					Controller.Instance.IsReady = true;
					Controller.Instance.isUseBody = true;
					Controller.Instance.CurrentModelObject = body;
					Controller.Instance.CurrentRotatePos = body.transform.position;

					PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ();
					if (popupController.ModelCenterPosImage.gameObject.activeSelf)
					{
						popupController.ModelCenterPosImage.transform.position = Camera.main.WorldToScreenPoint (Controller.Instance.CurrentRotatePos);
					}

					if (lp.switchedName != string.Empty)
					{
						lp.switchModel (lp.switchedName);
					}

					Debug.Log ("===> 全部模型已经显示完毕！");
				}
			});

			Controller.Instance.showAll ();
		}
	}

	/// <summary>
	/// Pops the newest undoAction and restores by type: 0 removes its objects from the selection, 1
	/// re-selects them, 2 clears transparency, 3 unhides, 4 moves them back; other types are just
	/// removed. Afterwards CurrentRotatePos is recomputed from the popup's rotate position at the
	/// mid depth between minz and maxz. With an empty list it only logs.
	/// </summary>
	void undo()
	{
		if (Controller.Instance.PopupPanel.activeSelf)
		{
			Controller.Instance.PopupPanel.SetActive (false);
		}
		if (undoActionList.Count != 0)
		{
			undoAction ua = undoActionList [undoActionList.Count - 1];
			switch (ua.type)
			{
			case 0:
				undoSelectedState (ua.undoObjectList, true);
				break;
			case 1:
				undoSelectedState (ua.undoObjectList, false);
				break;
			case 2:
				undoTransparentState (ua.undoObjectList);
				break;
			case 3:
				undoHiedState (ua.undoObjectList);
				break;
			case 4:
				undoPosState (ua.undoObjectList, ua.pos);
				break;
			}

			undoActionList.Remove (ua);

			PopupPanelController popupController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
			Vector2 pos = popupController.getRotatePos();
			Controller.Instance.CurrentRotatePos = Camera.main.ScreenToWorldPoint (new Vector3 (pos.x, pos.y, AlmeVel.Instance.ScreenzToWorldz (Camera.main, (popupController.maxz - popupController.minz) / 2 + popupController.minz)));
		} else
		{
			Debug.Log ("===> 没有任何可以撤销的内容！");
		}
	}

	/// <summary>
	/// With isCancleSelectedState true, each object leaves the selection, gets back the std shader
	/// or, if listed as transparent, the transparent shader, and moves to layer 0; with false it
	/// rejoins the selection and moves to layer 8. For the skin object the layer change goes to
	/// every renderer under 皮肤 instead. Then the last remaining selected object becomes current
	/// with label and popup, or an empty selection resets to the body and hides the popup.
	/// </summary>
	void undoSelectedState(List<GameObject> undolist, bool isCancleSelectedState)
	{
		List<GameObject> curSelectedList = Controller.Instance.CurrentSelectedObjestsList;
		GameObject popupPanel = Controller.Instance.PopupPanel;
		string showObjNames = string.Empty;
		foreach (GameObject item in undolist)
		{
			showObjNames += (" " + item.name);
			if (isCancleSelectedState)
			{
				curSelectedList.Remove (item);
			} else
			{
				curSelectedList.Add (item);
			}
			MeshRenderer mesh = item.GetComponent<MeshRenderer> ();
			if (isCancleSelectedState)
			{
				if (!popupPanel.GetComponent<PopupPanelController> ().TransparentObjectsList.Contains (item))
				{
					for (int j = 0; j < mesh.materials.Length; j++)
					{
						if (mesh.materials [j].shader != Controller.Instance.std)
						{
							mesh.materials [j].shader = Controller.Instance.std;
						}
					}
				} else
				{
					for (int j = 0; j < mesh.materials.Length; j++)
					{
						if (mesh.materials [j].shader != Controller.Instance.transparent)
						{
							mesh.materials [j].shader = Controller.Instance.transparent;
						}
					}
				}

				if (item.name == Controller.Pifu_skin)
				{
					GameObject backskin = Controller.Instance.body.transform.Find ("皮肤").gameObject;
					AlmeVel.Each(backskin, true, (AlmeVel.EachResult er) => {
						MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
						if (mr)
						{
							er.item.layer = 0;
						}
					});
				}else
				{
					item.layer = 0;
				}
			}else
			{
				if (item.name == Controller.Pifu_skin)
				{
					GameObject backskin = Controller.Instance.body.transform.Find ("皮肤").gameObject;
					AlmeVel.Each(backskin, true, (AlmeVel.EachResult er) => {
						MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
						if (mr)
						{
							er.item.layer = 8;
						}
					});
				}else
				{
					item.layer = 8;
				}
			}
		}

		Debug.Log ("===> " + (isCancleSelectedState ? "撤销" : "恢复") + showObjNames + "选中状态!");

		if (curSelectedList.Count == 0)
		{
			Controller.Instance.CurrentModelObject = Controller.Instance.body;
			Controller.Instance.LocalText.text = String.Empty;
			if (popupPanel.activeSelf)
			{
				popupPanel.SetActive (false);
			}
		} else
		{
			GameObject theLastSelectedObject = curSelectedList [curSelectedList.Count - 1];
			Controller.Instance.CurrentModelObject = theLastSelectedObject;
			if (theLastSelectedObject.name == Controller.Pifu_skin)
			{
				Controller.Instance.LocalText.text = "皮肤";
			} else if (theLastSelectedObject.transform.parent.name == "下肢骨" || theLastSelectedObject.transform.parent.name == "右上肢骨" || theLastSelectedObject.transform.parent.name == "左上肢骨" || theLastSelectedObject.transform.parent.name == "胸廓")
			{
				Controller.Instance.LocalText.text = theLastSelectedObject.transform.parent.name + "--" + theLastSelectedObject.name;
			}else
			{
				Controller.Instance.LocalText.text = Controller.Instance.CurrentModelObject.name;
			}
			Vector3 impos = Camera.main.WorldToScreenPoint (theLastSelectedObject.transform.position);
			popupPanel.GetComponent<PopupPanelController> ().SetPositionAndShow (new Vector2 (impos.x, impos.y), theLastSelectedObject);
		}
	}

	/// <summary>
	/// Re-selects the objects, focuses the last one with label and popup, and removes each from the
	/// transparent list. The skin object gets a collider, the std shader at alpha 1 and layer 8 on
	/// every renderer under 皮肤, plus its 眼睛 sibling shown; other objects are only moved to layer 8.
	/// An empty list does nothing.
	/// </summary>
	void undoTransparentState(List<GameObject> undoList)
	{
		if (undoList.Count != 0)
		{
			GameObject popupPanel = Controller.Instance.PopupPanel;
			Controller.Instance.CurrentSelectedObjestsList.AddRange (undoList);
			GameObject lastObj = undoList [undoList.Count - 1];
			Controller.Instance.CurrentModelObject = lastObj;
			if (lastObj.name == Controller.Pifu_skin)
			{
				Controller.Instance.LocalText.text = "皮肤";
			} else if (lastObj.transform.parent.name == "下肢骨" || lastObj.transform.parent.name == "右上肢骨" || lastObj.transform.parent.name == "左上肢骨" || lastObj.transform.parent.name == "胸廓")
			{
				Controller.Instance.LocalText.text = lastObj.transform.parent.name + "--" + lastObj.name;
			}else
			{
				Controller.Instance.LocalText.text = Controller.Instance.CurrentModelObject.name;
			}
			Vector3 impos = Camera.main.WorldToScreenPoint (lastObj.transform.position);
			popupPanel.GetComponent<PopupPanelController> ().SetPositionAndShow (new Vector2 (impos.x, impos.y), lastObj);
			string showObjNames = String.Empty;
			List<GameObject> transparentObjects = Controller.Instance.PopupPanel.GetComponent<PopupPanelController> ().TransparentObjectsList;
			foreach (GameObject item in undoList)
			{
				showObjNames += (" " + item.name);
				transparentObjects.Remove (item);
				if (item.name == Controller.Pifu_skin)
				{
					item.AddComponent<MeshCollider> ();
					AlmeVel.Each(Controller.Instance.body.transform.Find("皮肤").gameObject, true, (AlmeVel.EachResult er) => {
						MeshRenderer mr = er.item.GetComponent<MeshRenderer>();
						if (mr)
						{
							for (int k = 0; k < mr.materials.Length; k++)
							{
								if (mr.materials[k].shader != Controller.Instance.std)
								{
									mr.materials[k].shader = Controller.Instance.std;
								}

								Color old = mr.materials[k].GetColor("_Color");
								mr.materials[k].SetColor("_Color", new Color(old.r, old.g, old.b, 1));
							}
							er.item.layer = 8;
						}
					});
                    item.transform.parent.Find("眼睛").gameObject.SetActive(true);
                }else
				{
					item.layer = 8;
				}
			}
			Debug.Log ("===> 撤销" + showObjNames + "的透明状态！");
		}
	}

	/// <summary>
	/// Reactivates each object, re-selects it, moves it to layer 8 and removes it from the popup's
	/// hidden list; the skin object instead reactivates the 皮肤 subtree, gets a collider and moves
	/// its renderers to layer 8. The last object becomes current and the popup opens at it,
	/// labelled by the skin or plain-name rule only. The guard tests undoActionList, so undolist
	/// must itself hold at least one object.
	/// </summary>
	void undoHiedState(List<GameObject> undolist)
	{
		if (undoActionList.Count != 0)
		{
			string showObjsNames = string.Empty;

			Controller.Instance.CurrentSelectedObjestsList.AddRange (undolist);
			PopupPanelController popupPanelController = Controller.Instance.PopupPanel.GetComponent<PopupPanelController>();
			foreach (GameObject item in undolist)
			{
				showObjsNames += (" " + item.name);
				if (item.name == Controller.Pifu_skin)
				{
					GameObject pifuObj = Controller.Instance.body.transform.Find ("皮肤").gameObject;
					pifuObj.SetActive (true);
					item.AddComponent<MeshCollider> ();
					AlmeVel.Each (pifuObj, true, (AlmeVel.EachResult er) => {
						MeshRenderer mesh = er.item.GetComponent<MeshRenderer>();
						if (mesh)
						{
							er.item.layer = 8;
						}
					});
				} else
				{
					item.SetActive (true);
					item.layer = 8;
				}
				popupPanelController.hidedObjectsList.Remove (item);
			}
			Controller.Instance.CurrentModelObject = undolist [undolist.Count - 1];
			if (Controller.Instance.CurrentModelObject.name == Controller.Pifu_skin)
			{
				Controller.Instance.LocalText.text = "皮肤";
			}else
			{
				Controller.Instance.LocalText.text = Controller.Instance.CurrentModelObject.name;
			}

			Vector3 impos = Camera.main.WorldToScreenPoint (Controller.Instance.CurrentModelObject.transform.position);
			popupPanelController.SetPositionAndShow (new Vector2 (impos.x, impos.y), Controller.Instance.CurrentModelObject);

			Debug.Log ("===> 撤销" + showObjsNames + "的隐藏状态！");
		}
	}

	/// <summary>
	/// Moves every listed object to the single stored world position pos; an empty list does
	/// nothing.
	/// </summary>
	void undoPosState(List<GameObject> undolist, Vector3 pos)
	{
		if (undolist.Count != 0)
		{
			foreach (GameObject item in undolist)
			{
				item.transform.position = pos;
			}
		}
	}

	/// <summary>
	/// Recomputes the clamped button height each frame and reruns layout when the panel width
	/// differs from it, as after a screen height change: going from 1080 to 720 pixels moves the
	/// target from about 38.6 to about 25.7.
	/// </summary>
	void Update()
	{
		float buttonHeight = 0.0357142873108387f * Screen.height;
		if (buttonHeight < 24)
		{
			buttonHeight = 24;
		}
		RectTransform rc = GetComponent<RectTransform> ();
		if (rc.rect.width != buttonHeight)
		{
			layout ();
		}
	}

	/// <summary>
	/// One undo step: type selects the restore path in undo, undoObjectList holds the affected
	/// objects, and pos is read only for type 4.
	/// </summary>
	public class undoAction
	{
		public int type;
		public List<GameObject> undoObjectList;//0: selected 1: cancleSelected 2: transparent 3: hided 4: pos
		public Vector3 pos;
	}
}
