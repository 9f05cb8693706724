/*
 * Switches a particle system on and off with each tap. The chosen state is reapplied whenever the
 * object is enabled again, and isEnabledOnStart gives the state used from Start onward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class FeedbackActionToggleParticles : MonoBehaviour, IFeedbackAction
{
    public ParticleSystem particles;
    public bool isEnabledOnStart;

    private bool isEnabled;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        isEnabled = isEnabled ? false : true;
        ShowParticles();
    }

    private void ShowParticles()
    {
        if (isEnabled)
        {
            particles.Play();
        }
        else
        {
            particles.Stop();
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first enable, so this first call stops the particles
        // until Start applies isEnabledOnStart.
        ShowParticles();
    }

    private void Start()
    {
        isEnabled = isEnabledOnStart;
        ShowParticles();
    }
}
