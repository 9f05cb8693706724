using CalviLioKit;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The <see cref="PlayClipOnCharacterDrag"/> script uses to play audio clips on dragging body parts of the character on <see cref="CharacterExtremityReceiver"/> script.
/// </summary>
public class PlayClipOnCharacterDrag : CharacterInteraction
{
    //Character Age. By default works for any age
    public CharacterAge characterAge;

    //Character Body Part. By default works for any body part
    public CharacterBodyPart characterBodyPart;

    public AudioClip clipOnCharacterDrag;

    private bool isPlayingSound;

    /// <summary>
    /// Undefined in either field acts as a wildcard that matches any age or body part.
    /// </summary>
    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (this.characterAge != CharacterAge.Undefined && this.characterAge != character.characterAge)
        {
            return false;
        }

        if (this.characterBodyPart != CharacterBodyPart.Undefined && this.characterBodyPart != receiverBodyPart)
        {
            return false;
        }

        return true;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable=false)
    {
        // isPlayingSound blocks replays until the delayed call clears it.
        if (this.clipOnCharacterDrag != null && isPlayingSound == false)
        {
            isPlayingSound = true;

            GameManager.instance.soundKit.PlayClip(this.clipOnCharacterDrag);

            // A fixed 3-second lockout, independent of the clip length.
            float animationTime = 3;

            // The last argument makes the delay ignore time scale, so the lockout also ends while
            // the game is paused.
            var tween = DOVirtual.DelayedCall(animationTime, () => {

                this.RestoreSound();

            }, true);
        }
    }

    private void RestoreSound()
    {
        isPlayingSound = false;
    }
}
