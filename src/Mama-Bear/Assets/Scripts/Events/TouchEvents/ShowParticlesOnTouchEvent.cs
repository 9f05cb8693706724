/*
 * Plays the assigned particle system while a touch is held and stops it when the touch ends.
 */
using UnityEngine;
using CalviLioKit;
using UnityEngine.EventSystems;

public class ShowParticlesOnTouchEvent : TouchEvent
{
    public ParticleSystem particles;

    public override bool OnTouchStarted(PointerEventData eventData)
    {
        particles.Play();
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData)
    {
        particles.Stop();
        return false;
    }

    private void Start()
    {
        // Stopped in Start, so it does not run before the first touch.
        particles.Stop();
    }
}
