/*
 * Counts captured characters and slides a switch between a busy position (x 0.18) and an empty
 * position (x -0.18) over 0.3 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class HallwaySwitcher : MonoBehaviour
{
    public Transform switchTransform;
    public CharacterCaptor wcCaptor;
    public CharacterCaptor standingCaptor;

    private int charactersCaptured;

    public void OnCharacterReleased()
    {
        // The switch moves back only when the count is exactly zero, so two captures need two
        // releases.
        charactersCaptured--;

        if (charactersCaptured == 0)
        {
            ShowEmptyWCSwitch();
        }
    }

    public void OnCharacterCaptured()
    {
        charactersCaptured++;
        ShowBusyWCSwitch();
    }

    private void ShowEmptyWCSwitch()
    {
        switchTransform.DOLocalMoveX(-0.18f, 0.3f);
    }

    private void ShowBusyWCSwitch()
    {
        switchTransform.DOLocalMoveX(0.18f, 0.3f);
    }

}
