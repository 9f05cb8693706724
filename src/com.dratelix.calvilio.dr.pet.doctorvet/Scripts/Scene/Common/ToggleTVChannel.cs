/*
 * Cycles through TV channel objects on each click and shows only the current one. A one-second
 * cooldown ignores clicks in between. Start shows startingChannel. Each accepted click advances
 * and wraps the index, plays the tap clip if one is set, and shows tap particles at the pointer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleTVChannel : MonoBehaviour, IPointerClickHandler
{
    public GameObject[] tvChannels;

    public int startingChannel;

    public AudioClip clipOnTap;

    private int numChannel;

    private bool isCoolingDown;

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (!isCoolingDown)
        {
            isCoolingDown = true;
            numChannel++;
            // Wraps at the array length; with 3 channels and a start at 0, the order is 1, 2, 0.
            if (numChannel == tvChannels.Length)
            {
                numChannel = 0;
            }
            if (clipOnTap != null)
            {
                CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(clipOnTap, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
            UpdateChannels();
            CalviLioKit.Singleton<EffectsController>.instance.ShowTapParticles(eventData.position);
            DOVirtual.DelayedCall(1f, EndCoolingDown);
        }
    }

    private void UpdateChannels()
    {
        for (int i = 0; i < tvChannels.Length; i++)
        {
            // Exactly one channel is active while numChannel is within the array.
            tvChannels[i].SetActive(numChannel == i);
        }
    }

    private void EndCoolingDown()
    {
        isCoolingDown = false;
    }

    private void Start()
    {
        numChannel = startingChannel;
        UpdateChannels();
    }
}
