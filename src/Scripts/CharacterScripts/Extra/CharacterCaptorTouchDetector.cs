using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The <see cref="CharacterCaptorTouchDetector"/> script detect releasing a captured charater if it has a drag.
/// </summary>
public class CharacterCaptorTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    /// <summary>
    /// Touch collider for detect dragging on character.
    /// </summary>
    public Collider touchCollider { get; private set; }

    private CharacterCaptor characterCaptor;

    /// <summary>
    /// Empty, but the EventSystem only sends begin-drag to objects that also implement
    /// IDragHandler.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Starting a drag on the held character releases it and passes the touch on.
    /// </summary>
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        this.characterCaptor.ReleaseCapturedCharacter(eventData);
    }
  
    private void Awake()
    {
        this.touchCollider = GetComponent<Collider>();
        this.characterCaptor = GetComponentInParent<CharacterCaptor>();
    }
}
