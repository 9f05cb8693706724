using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Manages the whole behaviour of the character selection dock
/// </summary>
public class CharacterSelectionDock : MonoBehaviour
{
	/* Parent GameObject containing all the dragable character in the slider */
	public Transform charactersGroup;

	/* Slider control for the dock */
	public CharacterSelectionDockSlider slider;

	/* Dock button, placed at the bottom right of the screen */
	public Transform dockButton;

	/* Bottom right anchor for the ui */
	public Transform bottomRightAnchor;

	/* Bottom anchor for the ui */
	public Transform bottomAnchor;

	/* Here all the elements added to the dock are stored */
	[HideInInspector]
	public List<CharacterSelectionButton> characterSelectionButtons = new List<CharacterSelectionButton>();

	/* GameObject that detects any click outside of the dock */
	public GameObject backToLocationGlobalDetector;

	/* Here all the elements added to the list are stored */
	private List<CharacterSelectionButton> activeButtons = new List<CharacterSelectionButton>();

	/* Visible character margin on the dockk */
	public static float visibleCharacterMargin = 1.7f;

	/* Space between ui characters*/
	public static float spaceBetweenCharacters = 0.7f;

	/* Scale applied to the touch delta, divided by the screen height */
	private const float MAGIC_SIZE = 3.15f;

	/* Vertical threshold used when pulling a character from the dock */
	private const float PULL_Y_THRESHOLD = -100f;

	/* Horizontal scroll distance that cancels the pull */
	private const float PULL_X_THRESHOLD = 0.5f;

	/* Resistance applied to the pulled button */
	private const float SLIDE_RESISTANCE = 0.1f;

	/* Dock position when an even number of characters is shown */
	private const float CENTER_EVEN_CURVE_OFFSET = 0.35f;

	/* Vertical offset of the dock button */
	private const float DOCK_BUTTON_Y_OFFSET = -0.07f;

	/* Character that is currently pulled from its active button on the dock */
	private CharacterProperty actualCharacter;

	/* Control for the horizontal scrolling of the dock buttons */
	private Tweener scrollTweener;

	/* The upper button y position when pulling from the dock */
	private Tweener pullTweener;

	/* The minimum distance the dock can scroll */
	private float minScrollDist;
	/* The maximum distance the dock can scroll */
	private float maxScrollDist;

	/* This character touch start position */
	private Vector3 startingTouchPosition = Vector3.zero;

	/* This character touch last position */
	private Vector3 deltaTouchPosition = Vector3.zero;

	/* Half of the screen width */
	private float halfWidth;

	/* Button that is currently pulled on the dock */
	private CharacterSelectionButton actualButton;

	/* Flag used to stop pulling characters when beginning to drag the dock */
	private bool canPullCharacter;

	[Header("Edge Characters Arrows")]
	public GameObject leftCharacterArrow;
	public GameObject rightCharacterArrow;

	/// <summary>
	/// Shows the whole dock during the introduction
	/// </summary>
	public void ShowCharacterSelectionDock()
	{
		SetActiveButtons ();

		for (int i = 0; i < activeButtons.Count; i++) {
			activeButtons [i].Pop (0F);
		}

		Vector3 localPos = charactersGroup.localPosition;
		localPos.x = 0F;
		charactersGroup.localPosition = localPos;
	}

	/// <summary>
	/// Pops buttons with no transition and hides the outside-click detector while the dock is open.
	/// </summary>
	public void Show()
	{
		backToLocationGlobalDetector.SetActive(false);

		SetActiveButtons(false);

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].Pop(0.0f);
		}
		SetArrows();

		Singleton<GameUIManager>.instance.HideBackLocationButton();
	}

	public void Hide()
	{
		backToLocationGlobalDetector.SetActive(true);

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].GoDown();
		}

		// The back button returns only if the current location has one.
		if (Singleton<SceneNavigationController>.instance.actualLocation.backLocationNavigationButton != null) {
			Singleton<GameUIManager>.instance.ShowBackLocationButton ();		
		}
	}

	public void OnDragBeginOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		// Bounds are recomputed on every drag start because the number of active buttons changes
		// as characters are added and pulled.
		CalculateScrollBounds();

		if (scrollTweener != null)
		{
			scrollTweener.Kill();
		}

		actualCharacter = button.originalCharacter;
		actualButton = button;

		startingTouchPosition = charactersGroup.localPosition;
		// Cleared by CancelCharacterPull, so one drag can stop pulling but can never restart it.
		canPullCharacter = true;
	}

	public void OnDragOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		//Scrolldock logic
		Vector3 delta = charactersGroup.localPosition;

		// Converts the pixel delta to dock units, e.g. 10 px on a 1080 px tall screen gives 10 *
		// 3.15 / 1080, about 0.029.
		deltaTouchPosition = eventData.delta * (MAGIC_SIZE / Screen.height);

		// With five or fewer buttons they all fit and the dock does not scroll.
		if (activeButtons.Count > 5)
		{
			// Past a scroll bound the group moves at 2% of the finger, giving rubber-band
			// resistance.
			if (delta.x > maxScrollDist && deltaTouchPosition.x > 0)
			{
				delta.x += deltaTouchPosition.x * 0.02F;
			}
			else if (delta.x < minScrollDist && deltaTouchPosition.x < 0)
			{
				delta.x += deltaTouchPosition.x * 0.02F;
			}
			else
			{
				delta.x += deltaTouchPosition.x;
			}

			charactersGroup.localPosition = delta;
		}

		//Pulling logic
		if (canPullCharacter)
		{
			Vector3 deltaPull = actualButton.view.transform.localPosition;

			// Moving down below its rest position, the button follows at 10% of the finger.
			if ((deltaPull.y < actualButton.posY && deltaTouchPosition.y < 0f) || (startingTouchPosition.y - deltaTouchPosition.y < PULL_Y_THRESHOLD))
			{
				deltaPull.y += deltaTouchPosition.y * SLIDE_RESISTANCE;
			}
			else
			{
				deltaPull.y += deltaTouchPosition.y;
			}

			actualButton.view.transform.localPosition = deltaPull;

			// Screen y grows upward, so this fires once the finger is more than 100 px above where
			// it pressed.
			if (eventData.pressPosition.y - eventData.position.y < PULL_Y_THRESHOLD)
			{
				PullCharacterFromDock(eventData);
			}
			else if (Mathf.Abs(startingTouchPosition.x - charactersGroup.localPosition.x) > PULL_X_THRESHOLD)
			{
				CancelCharacterPull();
			}
		}

		UpdateButtonsInEdge();
	}

	public void OnDragEndOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		CancelCharacterPull();

		int direction = 0;

		// Short swipes under 100 px step one slot in the swipe direction; longer drags only snap
		// to the nearest slot.
		if (Mathf.Abs(eventData.pressPosition.x - eventData.position.x) < 100)
		{
			if (eventData.pressPosition.x > eventData.position.x)
			{
				direction = -1;
			}
			else if (eventData.pressPosition.x < eventData.position.x)
			{
				direction = 1;
			}
		}

		SetCharactersGroupInPosition(direction);
	}

	/// <summary>
	/// direction -1 places the button before the first visible button right of the character,
	/// direction 1 after the last visible button left of it.
	/// </summary>
	public void AddCharacterToDock(CharacterProperty character, int direction, bool isOnStart = false)
	{
		var characterX = this.transform.InverseTransformPoint (character.transform.position).x;

		// Relies on activeButtons staying in positionInDock order, because the new button is
		// inserted at list index newPosition.
		foreach (CharacterSelectionButton characterButton in characterSelectionButtons)
		{
			if (characterButton.originalCharacter == character)
			{
				characterButton.SetButtonEnabled(true);
				characterButton.AddCharacterToButton();
				if (activeButtons.Count == 0)
				{
					characterButton.positionInDock = 0;
					activeButtons.Insert(0, characterButton);
					ReorderButtons(0, true);
					break;
				}

				int newPosition = 0;
				if (direction == -1)
				{
					newPosition = activeButtons.Count;

					foreach (CharacterSelectionButton activeButton in activeButtons)
					{
						float activeButtonX = this.transform.InverseTransformPoint (activeButton.transform.position).x;

						if (activeButton.isVisibleOnScreen && activeButtonX > characterX && activeButton.positionInDock < newPosition)
						{
							newPosition = activeButton.positionInDock;
						}
					}
				}
				else if (direction == 1)
				{
					newPosition = 0;

					foreach (CharacterSelectionButton activeButton in activeButtons)
					{
						float activeButtonX = this.transform.InverseTransformPoint (activeButton.transform.position).x;

						if (activeButton.isVisibleOnScreen && activeButtonX < characterX && activeButton.positionInDock >= newPosition)
						{
							newPosition = activeButton.positionInDock;
						}
					}
					newPosition++;
				}

				// Shifts every button at or after the slot up by one, keeping positions
				// contiguous.
				foreach (CharacterSelectionButton activeButton in activeButtons)
				{
					if (activeButton.positionInDock >= newPosition)
					{
						activeButton.positionInDock++;
					}
				}

				characterButton.positionInDock = newPosition;
				activeButtons.Insert(newPosition, characterButton);
				// Scrolls the group one slot opposite to the entry side.
				ReorderButtons(-direction, true);
				break;
			}
		}

		// At startup the character is not removed from its location.
		if (!isOnStart)
		{
			Singleton<SceneNavigationController>.instance.actualLocation.RemoveCharacterFromLocation(character, false);
		}
	}

	public void HideCharacterSelectionDock()
	{
		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].GoDown();
		}
	}

	public void OnUserBoughtFullVersion()
	{
		slider.CloseDock();
		CreateCharacterButtons(true);
	}

	public void SetCharactersGroupInPosition(float delta = 0f, bool useTransition = true)
	{
		if (scrollTweener != null)
		{
			scrollTweener.Kill();
		}

		CalculateScrollBounds();

		// Snaps to a whole slot before adding delta, e.g. x 1.5 rounds to slot 2, delta 1 gives
		// slot 3, so x = 2.1.
		float pos = Mathf.Round(charactersGroup.localPosition.x / spaceBetweenCharacters);

		pos += delta;
		pos *= spaceBetweenCharacters;

		if (activeButtons.Count > 5)
		{
			pos = Mathf.Clamp(pos, minScrollDist, maxScrollDist);
		} 
		else
		{
			// With an even count the group shifts half a slot to centre the buttons; see
			// ReorderButtons.
			if (activeButtons.Count % 2 == 0)
			{
				pos = CENTER_EVEN_CURVE_OFFSET;
			} 
			else
			{
				pos = 0;
			}
		}

		if (useTransition)
		{
			// Edge flags and arrows update on each tween step so they follow the scrolling
			// buttons.
			scrollTweener = charactersGroup.DOLocalMoveX (pos, 0.5F).SetEase(Ease.OutExpo).OnUpdate(UpdateButtonsInEdge);
		}
		else
		{
			charactersGroup.localPosition = new Vector3(pos, charactersGroup.localPosition.y, charactersGroup.localPosition.z);
		}
	}

	private void CancelCharacterPull()
	{
		if (canPullCharacter)
		{
			canPullCharacter = false;

			if (pullTweener != null)
			{
				pullTweener.Kill();
				pullTweener = null;
			}

			// Springs the button back to its rest height.
			pullTweener = actualButton.view.transform.DOLocalMoveY(actualButton.posY, 0.3f).SetEase(Ease.OutBack);
		}
	}

	private void UpdateButtonsInEdge()
	{       
		foreach (CharacterSelectionButton characterButton in activeButtons)
		{
			characterButton.CheckEdgePosition(false);
		}

		SetArrows();
	}

	private void PullCharacterFromDock(PointerEventData eventData)
	{
		actualButton.SetButtonEnabled(false);

		actualCharacter.transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.transform);
		actualCharacter.PullCharacterFromSelectionBar();
		// Hands the current touch to the character so the same drag keeps moving it.
		Interactable.TransferTouch(eventData, actualCharacter.gameObject);
		actualCharacter.MoveToNewLocation(Singleton<SceneNavigationController>.instance.actualLocation);

		Singleton<EffectsController>.instance.ShowSmokeParticles(eventData.position, false);

		// Puts the character on the touch ray at its camera distance plus 3.5 units along the
		// camera's forward axis.
		float distanceFromCam = Vector3.Distance(actualCharacter.transform.position + Camera.main.transform.forward * 3.5f, Camera.main.transform.position);
		Ray r = Camera.main.ScreenPointToRay(eventData.position);
		Vector3 intersectPosition = r.GetPoint(distanceFromCam);
		actualCharacter.transform.position = intersectPosition;

		actualCharacter.stateController.SetState(CharacterState.Idle);

		actualCharacter.GetComponent<Interactable>().betweenInteractablesCollider.enabled = false;

		activeButtons.Remove(actualButton);

		// Closes the gap left by the pulled button so positions stay contiguous.
		foreach (CharacterSelectionButton characterButton in characterSelectionButtons)
		{
			if (characterButton.positionInDock > actualButton.positionInDock)
			{
				characterButton.positionInDock--;
			}
		}

		ReorderButtons();
	}

	private void SetActiveButtons(bool useTransition = true)
	{
		UpdateActiveButtons();

		this.ReorderButtons (0F, useTransition);
	}

	/// <summary>
	/// Only characters absent from the current room get a button, numbered 0..n-1 in list order.
	/// </summary>
	private void UpdateActiveButtons()
	{
		activeButtons.Clear();

		foreach (CharacterSelectionButton characterButton in characterSelectionButtons)
		{
			if (!characterButton.CheckIfCharacterIsInActualRoom())
			{
				activeButtons.Add(characterButton);
			}
		}

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].positionInDock = i;
		}
	}

	private void ReorderButtons(float delta = 0f, bool useTransition = true)
	{
		// Left edge of the row, e.g. 4 buttons start at -1.4 and sit at -1.4, -0.7, 0, 0.7; the
		// 0.35 group offset centres them.
		float startingPoint = Mathf.Floor((activeButtons.Count / 2f)) * -spaceBetweenCharacters;

		foreach (CharacterSelectionButton activeButton in activeButtons)
		{
			if (activeButton.isAnimating || !useTransition)
			{
				activeButton.transform.localPosition = new Vector3(startingPoint + (activeButton.positionInDock * spaceBetweenCharacters), 0f, 0f);
			}
			else
			{
				activeButton.transform.DOLocalMoveX(startingPoint + (activeButton.positionInDock * spaceBetweenCharacters), 0.5f).SetEase(Ease.OutExpo);
			}
		}

		SetCharactersGroupInPosition(delta, useTransition);
	}

	/// <summary>
	/// Sets both arrows.
	/// </summary>
	private void SetArrows()
	{
		bool isLeftOcupied, isRightOcupied;
		
		isLeftOcupied = isRightOcupied = false;
		
		// An arrow shows when any active button reports itself on that edge.
		foreach (CharacterSelectionButton activeButton in activeButtons)
		{
			if (activeButton.edgeSide == -1)
			{
				isLeftOcupied = true;
			}
			else if (activeButton.edgeSide == 1)
			{
				isRightOcupied = true;
			}
		}
		
		leftCharacterArrow.SetActive(isLeftOcupied);
		rightCharacterArrow.SetActive(isRightOcupied);
	}

	private void CalculateScrollBounds()
	{
		if (activeButtons.Count > 5)
		{
			// e.g. 8 buttons: (8 - 5) / 2 = 1.5, so min = -0.7 and max = 1.4.
			minScrollDist = (Mathf.Floor(((activeButtons.Count - 5f) / 2f))) * -spaceBetweenCharacters;
			maxScrollDist = (Mathf.Ceil(((activeButtons.Count - 5f) / 2f))) * spaceBetweenCharacters;
		} 
		else
		{
			minScrollDist = 0;
			maxScrollDist = 0;
		}
	}
		
	/// <summary>
	/// Enables the character buttons included in the free version,
	/// or all of them in the full version.
	/// </summary>
	/// <param name="userBoughtFullVersion">If set to <c>true</c> user bought full version.</param>
	private void CreateCharacterButtons(bool userBoughtFullVersion = false)
	{
		foreach (var character in characterSelectionButtons)
		{
			// The full-version flag from appDefinition, not the argument, decides whether paid
			// characters show.
			character.gameObject.SetActive(
			    character.isIncludedInFreeVersion ||
				Singleton<GameManager>.instance.appDefinition.isFullVersion
				);		
		}
	}

	private void Start()
	{
		this.CreateCharacterButtons(false);
		this.SetActiveButtons(true);

		// Anchors the bottom-right viewport corner 5.5 units in front of the camera; its local x
		// is taken as half the screen width.
		bottomRightAnchor.position = Camera.main.ViewportToWorldPoint( new Vector3(1, 0f, 5.5f));
		halfWidth = bottomRightAnchor.localPosition.x;

		bottomAnchor.localPosition = new Vector3 (0F, bottomRightAnchor.localPosition.y, 5.5F);

		dockButton.localPosition = new Vector3(halfWidth - 0.5f, DOCK_BUTTON_Y_OFFSET, 0f);
	}
}
