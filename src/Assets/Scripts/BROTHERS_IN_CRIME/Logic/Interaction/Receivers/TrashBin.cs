using UnityEngine;
using DG.Tweening;

public class TrashBin : ReceiverReaction {
    public Transform binCover;
    public Transform binView;

    public Vector3 particlesPosDelta;
    public ParticleSystem customParticles;

    [Space(12)]
    [Header("Open/Close Bin References")]
    public Vector3 binCoverRotationOpened;
    public Vector3 binCoverRoationClosed;

    [Space(12)]
    [Header("AudioClip")]
    public AudioClip onOpenedCoverClip;
    public AudioClip onClosedCoverClip;
    public AudioClip onDisposeClip;

    private bool isBinOpen;

    /// <summary>
    /// Accepts only a disposable that is currently allowed to dispose, and only while no object is
    /// stored.
    /// </summary>
    public override bool CheckReactionConditions(Interactable interactable) {
        //since interactableToReact is null, this event is applied to all kinds of receivers:
        if (interactableToReact == null && interactable.disposable) {
            if(interactable.disposable.isAllowedToDispose) {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The bin opens on drag-over rather than in the condition check.
    /// </summary>
    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false) {
        //if this result was the one stored as the receiver's interactable:
        if (interactableToReact == interactable) {
            //only the object that interacted with this receiver should open it
            OpenBin();
            return true;
        }
        return false;
    }

    public override void OnDragExit(Interactable interactable) {
        //if this result was the one stored as the receiver's interactable:
        if (interactableToReact == interactable) {
            //only the object that interacted with this receiver should close it
            CloseBin();
            interactableToReact = null;
        }
    }

    public override bool OnDropOver(Interactable interactable) {
        //if this result was the one stored as the receiver's interactable:
        if (interactableToReact == interactable) {
            //because the conditions are fulfilled, dispose the object
            if (customParticles != null) {
                customParticles.Play();
            } else {
                EffectsController.instance.ShowSmokeParticles(transform.position + particlesPosDelta, true);
            }

            if(onDisposeClip != null) {
                GameManager.instance.soundKit.PlayClip(onDisposeClip);
            }

            if (binView != null) {
                // Squashes to 0.8 x 1.3 x 0.8, then springs back to 1 over 0.7 s.
                binView.localScale = new Vector3(.8f, 1.3f, .8f);
                binView.DOScale(Vector3.one, .7f).SetEase(Ease.OutElastic);
            }

            // The cover closes only after the object's dispose events have run.
            interactable.disposable.Dispose();
            CloseBin();
            interactableToReact = null;
            return true;
        }
        return false;
    }

    public override void OnDropWithoutReaction(Interactable interactable) {
        //nothing
    }

    /// <summary>
    /// isBinOpen stops the tween and clip replaying on each drag-over; running cover tweens are
    /// killed first.
    /// </summary>
    private void OpenBin() {
        if (!isBinOpen && binCover != null) {
            isBinOpen = true;
            binCover.DOKill();
            binCover.DOLocalRotate(binCoverRotationOpened, .3f).SetEase(Ease.OutExpo);
            if (onOpenedCoverClip != null) {
                GameManager.instance.soundKit.PlayClip(onOpenedCoverClip);
            }
        }
    }

    /// <summary>
    /// Does nothing if already closed; closing uses a slower 1 s elastic swing.
    /// </summary>
    private void CloseBin() {
        if (isBinOpen && binCover != null) {
            isBinOpen = false;
            binCover.DOLocalRotate(binCoverRoationClosed, 1f).SetEase(Ease.OutElastic);
            if (onClosedCoverClip != null) {
                GameManager.instance.soundKit.PlayClip(onClosedCoverClip);
            }
        }
    }
}
