/*
 * Shows which coloured liquid the beaker holds and runs its steam while it sits in a matching
 * storage slot. SetContent switches the visible child of contentGroup and tints the steam; the
 * storage callbacks start and stop the steam.
 */
using UnityEngine;

public class LabBeaker : MonoBehaviour, IStorableEvent
{
    public ParticleSystem steamParticles;
    public Transform contentGroup;

    /// <summary>
    /// Indexed directly by contentNum, so valid content numbers are 0 to 3.
    /// </summary>
    Color[] steamColors = {
        new Color(0.78f, 0.35f, 1),
        new Color(0.65f, 1, 0.24f),
        new Color(1, 0.33f, 0.74f),
        new Color(0.12f, 0.88f, 1)
    };

    public void SetContent(int contentNum)
    {
        ParticleSystem.MainModule pMain = steamParticles.main;

        for (int i = 0; i < contentGroup.childCount; i++)
        {
            // Child 0 is left for the empty state, so content 0 shows child 1 and uses colour 0.
            // The group needs at least contentNum + 2 children.
            contentGroup.GetChild(i).gameObject.SetActive(i == contentNum + 1);
        }

        pMain.startColor = steamColors[contentNum];
    }

    #region IStorableEvent

    void IStorableEvent.OnReleased(ReceiverStorage storage)
    {
        if (storage.storageType == StorableType.LabBeaker)
        {
            steamParticles.Stop();
        }
    }

    void IStorableEvent.OnStored(ReceiverStorage storage)
    {
        if (storage.storageType == StorableType.LabBeaker)
        {
            steamParticles.Play();
        }
    }

    #endregion

    private void Start()
    {
        // Starting at 1 keeps child 0 visible as the initial empty look.
        for (int i = 1; i < contentGroup.childCount; i++)
        {
            contentGroup.GetChild(i).gameObject.SetActive(false);
        }
    }
}
