/*
 * Opens and closes the dock by dragging or tapping a handle. A drag starts from the dock's current
 * height, moves it by the pointer's world-space vertical motion clamped to [0, expandedPosition],
 * and stretches the handle as it is pushed past either end. On release the dock opens if it ended
 * higher than it started; otherwise it closes. OpenDock and CloseDock also call the dock's Show
 * and Hide, and isDragging pauses the idle wobble in Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

/// <summary>
/// Slider handler that controls the opening and closing of the character selection dock
/// </summary>
public class CharacterSelectionDockSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler 
{
    /* CharacterSelectionDock it's controlling */
	public CharacterSelectionDock selectionDock;
    /* Whole dock */
    public Transform dockTransform;
    /* Dragger */
    public Transform dragger;
    /* Changes depending whether the dock is opened or closed */
    public bool dockOpened;

    private float expandedPosition = 0.83f;
    private float deltaTouchPosition;
    private float lastTouchPosition;
    private float collapsedPosition;
    private float deltaY;
    private float touchStart;
    private bool isDragging;

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;

        // The screen point is unprojected at the depth of the pressed object, so pointer motion
        // converts to world units at the dock's distance.
        var screenPos = new Vector3(eventData.position.x, eventData.position.y, Vector3.Distance(eventData.pointerPressRaycast.worldPosition, Camera.main.transform.position));
        Vector3 dragStart = Camera.main.ScreenToWorldPoint(screenPos);

        deltaY = dockTransform.localPosition.y;
		touchStart = deltaY;
        deltaTouchPosition = dragStart.y;
        lastTouchPosition = dragStart.y;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        isDragging = true;

        var screenPos = new Vector3(eventData.position.x, eventData.position.y, Vector3.Distance(eventData.pointerPressRaycast.worldPosition, Camera.main.transform.position));
        Vector3 dragCurrent = Camera.main.ScreenToWorldPoint(screenPos);

        // Only the per-event change is applied, which keeps the dock's offset from the touch
        // steady.
        deltaTouchPosition = dragCurrent.y - lastTouchPosition;
        lastTouchPosition = dragCurrent.y;

        deltaY += deltaTouchPosition;

        float deltaYClamp = deltaY;
        float damping = 0f;

        if (deltaYClamp < 0)
        {
            deltaYClamp = 0;
            damping = Mathf.Abs(deltaY * 0.5f);

            // Damping passes 1 when deltaY drops below -2; the drag is then ended by force and
            // pointerDrag is cleared, so no more drag events arrive.
            if (damping > 1f)
            {
                ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
                eventData.pointerDrag = null;
            }
        }
        else if (deltaYClamp > expandedPosition)
        {
            deltaYClamp = expandedPosition;
            // This is zero or negative. With expandedPosition 0.83 and deltaY 1.0, damping is
            // -0.17.
            damping = expandedPosition - Mathf.Abs(deltaY);

            // This threshold is reached once deltaY exceeds 1.18.
            if (damping < -0.35f)
            {
                ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
                eventData.pointerDrag = null;
            }
        }

        dockTransform.localPosition = new Vector3(0, deltaYClamp, 0);
        // Damping 0.5 gives scale (1.5, 0.75), and -0.17 gives (0.83, 1.085).
        dragger.localScale = new Vector3(1f + damping, 1f - (damping * 0.5f), 1);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
	    // This compares the dock's unclamped drag position with its height at drag start.
	    if (touchStart < deltaY)
	    {
		    OpenDock();
	    } else
	    {
		    CloseDock();
	    }

        // isDragging clears only after the elastic reset, so the idle wobble waits for it to
        // finish.
        dragger.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(() => { isDragging = false; });
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // A release after a drag also raises a click, so this check keeps a drag from toggling the
        // dock a second time.
        if (!eventData.dragging)
        {
            if (dockOpened)
            {
                CloseDock();
                dragger.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.1f);
            }
            else
            {
                OpenDock();
                dragger.DOScale(new Vector3(1.2f, 0.8f, 1f), 0.1f);
            }

            dragger.DOScale(Vector3.one, 0.5f).SetDelay(0.15f).SetEase(Ease.OutElastic);
        }
    }

    private void OpenDock()
    {
	    // Calling this while already open does nothing, so Show and the sound do not repeat.
	    if (!dockOpened)
	    {
		    this.selectionDock.Show();
		    dockOpened = true;
		    dockTransform.DOLocalMoveY(expandedPosition, 0.5f).SetEase(Ease.OutExpo);
		    Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OpenWindow, SoundKitChannel.SFX_CHANNEL);
	    }
    }

	public void CloseDock(bool shouldPlaySound = true)
    {
		if (dockOpened) 
		{
			this.selectionDock.Hide ();
			dockOpened = false;
			dockTransform.DOLocalMoveY (collapsedPosition, 0.5f).SetEase (Ease.OutExpo);
			if (shouldPlaySound) 
			{
				Singleton<GameManager>.instance.soundKit.PlayClip (Singleton<SceneSound>.instance.ParentalGateWrongButton, SoundKitChannel.SFX_CHANNEL);
			}
		}
    }

	/// <summary>
	/// This moves the dock below view without calling the dock's Hide.
	/// </summary>
	public void HideDockAnimated() {
		dockOpened = false;
		dockTransform.DOLocalMoveY(-0.7f, 0.5f).SetEase(Ease.OutExpo); 
	}

	public void ShowDockAnimated()
	{
		dockOpened = false;
		dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo);
	}

	public void HideDockForIntroduction()
	{
		dockTransform.localPosition = new Vector3(dockTransform.localPosition.x, -0.7f, dockTransform.localPosition.z);
	}

	public void ShowDockAfterIntroduction()
	{
		dockOpened = false;
		dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f);
	}

    void Update()
    {
        // The idle wobble would fight the drag and the scale tweens, so it runs only when no drag
        // is active.
        if (!isDragging)
        {
            float animX = 1f + 0.020f * Mathf.Cos(6 * Time.time);
            float animY = 1f + 0.020f * Mathf.Sin(6 * Time.time);

            dragger.transform.localScale = new Vector3(animX, animY, 1);
        }
    }
}
