/*
 * Controls one character slot in the selection dock. It owns a child View that pops up, drops down
 * or slides to a side, and a TouchDetector collider that is enabled while the slot is centered.
 * Awake links the button to its character, and Start registers it with the dock's button list and
 * hides the view. popTweener and edgeTweener are killed before each new vertical or horizontal
 * move, so only one of each runs.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterSelectionButton : MonoBehaviour {
	public CharacterProperty originalCharacter;
	public bool isIncludedInFreeVersion = false;

	[Header("Character position in dock")]
	[Space(12)]
	public float posY;

	public bool isAnimating {
		get;
		private set;
	}

	[HideInInspector] public Collider touchDetector;

	public int positionInDock;

	public bool isVisibleOnScreen {
		get;
		private set;
	}

	public int edgeSide {
		get;
		private set;
	}

	[HideInInspector] public Transform view;

	private const float hiddenVerticalPosition = -1.3f;

	Tweener popTweener;

	Tweener edgeTweener;

	/// <summary>
	/// Disables the button and returns true when the character is locked out of a non-full version
	/// or is already in the current location; otherwise enables it and returns false.
	/// </summary>
	public bool CheckIfCharacterIsInActualRoom()
	{
		if (!isIncludedInFreeVersion && !GameManager.instance.appDefinition.isFullVersion) {
			SetButtonEnabled (false);
			return true;
		} else if (SceneNavigationController.instance.actualLocation.CheckIfCharacterIsInLocation (originalCharacter)) {
			SetButtonEnabled (false);
			return true;	
		}

		SetButtonEnabled (true);
		return false;
	}

	public void SetButtonEnabled(bool isEnabled)
	{
		view.gameObject.SetActive (isEnabled);
		if (touchDetector != null){
			touchDetector.enabled = isEnabled;
		}
		gameObject.SetActive (isEnabled);
	}

	public void SetCharacterInDock()
	{
		originalCharacter.SetCharacterInSelectionBar();
	}

	public void AddCharacterToButton()
	{
		SetCharacterInDock();
		isAnimating = true;
		view.transform.localPosition = new Vector3 (0, 1, -0.4f);
		// Drops the view from y = 1 to posY with overshoot; isAnimating stays true until it lands.
		popTweener = view.transform.DOLocalMoveY (posY, 0.4f).SetEase(Ease.OutBack)
		.OnComplete(() => {
			isAnimating = false;
		});
	}
	
	public void Pop(float delay)
	{		
		if (popTweener != null)
			popTweener.Kill ();

		if (originalCharacter != null)
			SetCharacterInDock ();
		else	
			Debug.LogWarning("Character Button doesn't have a Character reference");
		
		// Restarts from the hidden height -1.3 and rises after the given delay.
		// CheckEdgePosition(true) then snaps the view to an edge or the center without a tween.
		view.transform.localPosition = new Vector3 (0, hiddenVerticalPosition, -0.4f);
		popTweener = view.transform.DOLocalMoveY (posY, 0.5f).SetDelay(delay).SetEase(Ease.OutQuint);
		CheckEdgePosition (true);
	}

	public void GoDown()
	{
		if (popTweener != null)
			popTweener.Kill ();

		popTweener = view.transform.DOLocalMoveY (hiddenVerticalPosition, 0.5f)
			.SetEase(Ease.OutExpo)
			.OnComplete(()=>{
				gameObject.SetActive(false);});
	}

	public void CheckEdgePosition(bool isStart = false)
	{
		// Takes the X position in the grandparent's space and compares it with the dock margin:
		// beyond it on the right goes to edge +1, beyond it on the left to -1, and inside it to
		// the center. Moves happen only when visibility changes, except on start, which always
		// applies one without animation. A value exactly at ±margin changes nothing.
		float relativeXLocation = transform.parent.parent.InverseTransformPoint (transform.position).x;

		if (relativeXLocation > CharacterSelectionDock.visibleCharacterMargin){
			if (isVisibleOnScreen || isStart) {
				GoToEdge (1, !isStart);
			}
		} else if (relativeXLocation < -CharacterSelectionDock.visibleCharacterMargin){
			if (isVisibleOnScreen || isStart) {
				GoToEdge (-1, !isStart);
			}
		} else if (Mathf.Abs(relativeXLocation) < CharacterSelectionDock.visibleCharacterMargin){
			if (!isVisibleOnScreen || isStart) 
				GoToCenter (!isStart);
		}
	}

	/// <summary>
	/// Moves the view to x = 3 × direction (for example -3 for the left edge) and disables touches,
	/// so an off-screen slot can't be dragged.
	/// </summary>
	void GoToEdge(int direction, bool useTransition = false)
	{
		if (edgeTweener != null)
			edgeTweener.Kill ();

		isVisibleOnScreen = false;
		edgeSide = direction;
		if (useTransition)
			edgeTweener = view.transform.DOLocalMoveX (3f*direction, 0.5f).SetEase (Ease.OutExpo);
		else
			view.transform.localPosition = new Vector3(3f*direction, view.transform.localPosition.y, view.transform.localPosition.z);

		touchDetector.enabled = false;
	}

	void GoToCenter(bool useTransition = false)
	{
		if (edgeTweener != null)
			edgeTweener.Kill ();

		isVisibleOnScreen = true;
		edgeSide = 0;

		if (useTransition)
			edgeTweener = view.transform.DOLocalMoveX (0, 0.5f).SetEase (Ease.OutExpo);
		else
			view.transform.localPosition = new Vector3(0, view.transform.localPosition.y, view.transform.localPosition.z);

		touchDetector.enabled = true;
	}

	void Awake()
	{	
		view = transform.Find ("View");
		touchDetector = transform.Find ("TouchDetector").GetComponent<Collider> ();

		originalCharacter.selectionButton = this;
	}

	void Start()
	{	
		GameUIManager.instance.characterSelectionDock.characterSelectionButtons.Add (this);

		view.transform.localPosition = new Vector3 (view.transform.localPosition.x, hiddenVerticalPosition, view.transform.localPosition.z);
	}

}
