/*
 * Forwards the start of a drag on this object to the parent storage's release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StorageTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    private ReceiverStorage receiverStorage;

    /// <summary>
    /// Unity's event system only sends begin-drag to an object that handles drag, so this empty
    /// handler is kept.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        receiverStorage.ReleaseStoredInteractable(eventData);
    }

    void Awake()
    {
        receiverStorage = GetComponentInParent<ReceiverStorage>();
    }
}
