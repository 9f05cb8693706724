/*
 * Runs a baking sequence when an item is stored. It disables the door's touch collider and every
 * collider under storageColliders, then opens the door to zero rotation over 0.4 s. After that it
 * spins the destination two full turns about Y over 4 s with an oven sound, then plays steam,
 * re-enables the colliders and closes the door to -90° Y. Each step starts from the previous
 * tween's OnComplete callback.
 */
using DG.Tweening;
using UnityEngine;

// script to simulate backing food inside heat
public class HeaterStorageReceiver : MonoBehaviour, IStorageEvent
{
    public Transform heaterDoor;
    public Transform destination;

    public BoxCollider heaterDoorTouch;
    public GameObject storageColliders;

    public ParticleSystem steamParticles;

    /// <summary>
    /// Releasing an item needs no reaction.
    /// </summary>
    public void OnReleasedInteractable(Interactable interactable)
    {
        
    }

    public void OnStoredInteractable(Interactable interactable, bool isStart)
    {
        // disable doors collider
        heaterDoorTouch.enabled = false;
        // GetComponentsInChildren also returns a collider on storageColliders itself, so that one
        // is switched as well.
        Collider[] storageBoxes = storageColliders.GetComponentsInChildren<Collider>();
        foreach (Collider box in storageBoxes)
            box.enabled = false;

        // open heater
        heaterDoor.DOLocalRotate(Vector3.zero, 0.4f).SetEase(Ease.InBack).OnComplete(StartHeating);
    }

    /// <summary>
    /// FastBeyond360 keeps 720° as two whole turns, where it would otherwise be treated as the same
    /// as 0° and produce no spin.
    /// </summary>
    private void StartHeating()
    {
        // heat ans stop
        destination.DOLocalRotate(new Vector3(0f, 720f, 0f), 4f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(StopHeating);

        // music
        PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.ovenWorking);
    }

    private void StopHeating()
    {
        // play steam particles
        steamParticles.Play();

        // enable collider before animation
        EnableColliders();

        // close heater
        heaterDoor.DOLocalRotate(new Vector3(0f, -90f, 0f), 0.4f).SetEase(Ease.OutBack).OnComplete(EnableColliders);

        //music
        PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.ovenEnded);
    }

    /// <summary>
    /// Called twice per bake, before the door closes and again when it has closed; enabling
    /// already-enabled colliders has no effect.
    /// </summary>
    private void EnableColliders()
    {
        // enable collider
        heaterDoorTouch.enabled = true;
        Collider[] storageBoxes = storageColliders.GetComponentsInChildren<Collider>();
        foreach(Collider box in storageBoxes)
            box.enabled = true;
    }
}
