/*
 * At disposal start, before deactivation, shows smoke at this object's screen position.
 */
using UnityEngine;

public class SmokeParticlesAfterDisposeEvent : MonoBehaviour, IDisposableEvent {

    void IDisposableEvent.OnDisposeEnd() { }

    void IDisposableEvent.OnDisposeStart() {
        EffectsController.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(transform.position), false);
    }
}
