/*
 * Passes the start of a drag on one body part collider to the parent CharacterProperty, together
 * with that body part.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The <see cref="CharacterExtremityTouchDetector"/> script detect touching character extremity.
/// </summary>
public class CharacterExtremityTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public CharacterBodyPart detectorBodyPart;

    private CharacterProperty character;

    /// <summary>
    /// The empty OnDrag is needed because Unity's event system sends begin-drag only to an object
    /// that also handles drag.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {       
        this.character.OnExtremityDrag(this.detectorBodyPart, eventData);
    }

    private void Awake()
    {
        this.character = GetComponentInParent<CharacterProperty>();
    }
}
