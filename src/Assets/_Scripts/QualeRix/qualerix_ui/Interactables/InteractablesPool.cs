/*
 * Holds pooled interactables as children of this transform, so the child count is the pool size
 * and the child index selects an item. Adding an item reparents it here and zeroes its local
 * position. Taking an item reparents it into the current location's interactables group, which
 * removes it from the count. Every IPoolReaction on this object is notified of each add and
 * removal. The reactions are collected in Awake so that Start's initial fill can already notify
 * them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractablesPool : MonoBehaviour {
 public Interactable[] interactablesInPoolOnStart;

 private IPoolReaction[] reactions;

 public void AddToPool(Interactable newInteractable) {
  newInteractable.transform.SetParent(transform);
  newInteractable.transform.localPosition = Vector3.zero;

  foreach (var reaction in reactions) {
   reaction.OnInteractableAddedToPool(newInteractable);
  }
 }

 public bool GetIfInteractableIsAvailableOnPool() {
  return transform.childCount > 0;
 }

 public int GetPoolChildCount() {
  return transform.childCount;
 }

 /// <summary>
 /// Reads an item without removing it; numChild must be a valid child index, and the child needs an
 /// Interactable component.
 /// </summary>
 public Interactable GetReferenceFromPool(int numChild = 0) {
  Interactable reference = transform.GetChild(numChild).gameObject.GetComponent<Interactable>();

  return reference;
 }

 public Interactable GetFromPool(int numChild = 0) {
  Interactable newInteractable = GetReferenceFromPool(numChild);
  newInteractable.transform.SetParent(CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);

  foreach (var reaction in reactions) {
   reaction.OnInteractableRemovedFromPool(newInteractable);
  }

  return newInteractable;
 }

 void Awake() {
  reactions = GetComponents<IPoolReaction>();
 }

 void Start() {
  foreach (Interactable interactable in interactablesInPoolOnStart) {
   AddToPool(interactable);
  }
 }
}
