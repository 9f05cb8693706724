/*
 * Plays a looping sound and a particle burst when a drink dispense starts, and stops both about 1
 * s later. The end event does nothing.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class WaterTeaMachineDispenser : MonoBehaviour, IDrinkDispenserEvent
{
    public ParticleSystem particles;
    public AudioClip audioClip;

    private AudioSource source;

    void IDrinkDispenserEvent.OnDispenseEnded()
    {

    }

    void IDrinkDispenserEvent.OnDispenseStarted()
    {
        // Stops the sound from a previous dispense so two loops never overlap.
        if (source != null)
        {
            source.Stop();
        }
        source = Singleton<GameManager>.instance.soundKit.PlayClip(audioClip);
        // The clip loops until StopParticles stops it one second later.
        source.loop = true;

        particles.Play();

        DOVirtual.DelayedCall(1, () => StopParticles());
    }

    private void StopParticles()
    {
        // Clearing loop keeps the pooled AudioSource from looping when it is reused.
        if(source != null)
        {
            source.Stop();
            source.loop = false;
        }
        particles.Stop();

    }
}
