/*
 * A scene-wide singleton that holds inspector-assigned clips for generic, UI, character and
 * hospital-room sounds and runs the background music rotation. Start begins the rotation.
 * PlayMusic plays one track through the game's sound kit on its music channel and schedules itself
 * for when that track ends. ChangeMusic fades the current track out before jumping to the next
 * one. musicSource holds the AudioSource of the track now playing and is shared by both methods.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class SceneSound : Singleton<SceneSound>
{
    [Header("Music & Ambiance Sounds")]
    public AudioClip[] backgroundMusics;

    [HideInInspector]
    public AudioSource musicSource;

    [HideInInspector]
    public AudioSource ambianceSource;

    [Header("Generic Sounds")]
    public AudioClip OnTapSound;
    public AudioClip OnSuccess;
    public AudioClip OnDrag;
    public AudioClip OnDrop;

    [Header("UI Sounds")]
    public AudioClip GenericButton;
    public AudioClip OpenWindow;
    public AudioClip CloseWindow;
    public AudioClip ParentalGateRightButton;
    public AudioClip ParentalGateWrongButton;
    public AudioClip ParentalGateSuccess;
    public AudioClip ChangeRoom;

    [Header("Character Generic Sounds")]
    public AudioClip characterClap;
    public AudioClip characterCaptured;

    [Header("Character Open Mouth Sounds")]
    public AudioClip adultMaleOpenMouth;
    public AudioClip adultFemaleOpenMouth;
    public AudioClip teenMaleOpenMouth;
    public AudioClip teenFemaleOpenMouth;
    public AudioClip kidMaleOpenMouth;
    public AudioClip kidFemaleOpenMouth;

    [Header("Character Generic Sounds")]
    public AudioClip characterDrinking;
    public AudioClip characterEating;

    [Header("Character Pickup Sounds")]
    public AudioClip adultMalePickup;
    public AudioClip adultFemalePickup;
    public AudioClip teenMalePickup;
    public AudioClip teenFemalePickup;
    public AudioClip kidMalePickup;
    public AudioClip kidFemalePickup;
    public AudioClip babyPickup;
    public AudioClip cat1Pickup;
    public AudioClip cat2Pickup;
    public AudioClip dog1Pickup;
    public AudioClip dog2Pickup;
    public AudioClip pig1Pickup;
    public AudioClip pig2Pickup;
    public AudioClip droidPickup;

    [Header("Character Dubious Sounds")]
    public AudioClip adultMaleDubious;
    public AudioClip adultFemaleDubious;
    public AudioClip teenMaleDubious;
    public AudioClip teenFemaleDubious;
    public AudioClip kidMaleDubious;
    public AudioClip kidFemaleDubious;
    public AudioClip babyDubious;

    [Header("Hotel")]
    public AudioClip taxiOpensDoor;
    public AudioClip taxiOpensTrunk;
    public AudioClip taxiClosesDoor;
    public AudioClip taxiDrivesAway;
    public AudioClip flushToilet;
    public AudioClip slime;

    [Space(24.0f)]
    [Header("----- HOSPITAL -----")]
    [Space(8.0f)]
    [Header("Generic")]
    [Space(4.0f)]
    public AudioClip clockClip;
    public AudioClip smokeBurst;
    public AudioClip liquidRefill;
    public AudioClip vendingMachineServed;
    public AudioClip bedLifted;
    public AudioClip bedRaised;
    public AudioClip heartMonitor;
    public AudioClip machineError;
    public AudioClip characterInfected;
    public AudioClip characterCured;

    [Space(12.0f)]
    [Header("Lobby")]
    [Space(4.0f)]
    public AudioClip wrapGift;
    public AudioClip openCashRegister;
    public AudioClip closeCashRegister;
    public AudioClip atmOnTap;
    public AudioClip ticketDispenserOnTap;
    public AudioClip elevatorOnFloor;
    public AudioClip ambulanceComing;
    public AudioClip ambulanceSirenComing;
    public AudioClip ambulanceGoing1;
    public AudioClip ambulanceGoing2;
    public AudioClip ambulanceSirenGoing;
    public AudioClip ambulanceOpenDoor;
    public AudioClip ambulanceCloseDoor;

    [Space(12.0f)]
    [Header("Hallways")]
    [Space(4.0f)]
    public AudioClip cleaningRobotOn;
    public AudioClip cleaningRobotOff;

    [Space(12.0f)]
    [Header("Doctor's Office")]
    [Space(4.0f)]
    public AudioClip printerOnTap;
    public AudioClip scannerProcessing;
    public AudioClip scannerFinished;
    public AudioClip heightAnalyzerFinished;
    public AudioClip officeArmOn;
    public AudioClip officeArmOff;

    [Space(12.0f)]
    [Header("Vet")]
    [Space(4.0f)]
    public AudioClip bowlRefill;
    public AudioClip bowlEat;
    public AudioClip vetScanner;
    public AudioClip scaleLid;

    [Space(12.0f)]
    [Header("Maternity")]
    [Space(4.0f)]
    public AudioClip birthButton;
    public AudioClip birthBedUp;
    public AudioClip birthSequence;
    public AudioClip birthBedDown;
    public AudioClip reverseBirthSequence;

    [Space(12.0f)]
    [Header("Lab")]
    [Space(4.0f)]
    public AudioClip healerDoorOpen;
    public AudioClip healerDoorClose;
    public AudioClip healerWorking;
    public AudioClip servoArm1;
    public AudioClip servoArm2;
    public AudioClip xRayOn;
    public AudioClip centrifugeOpen;
    public AudioClip centrifugeClose;
    public AudioClip centrifugeSpin;

    [Space(12.0f)]
    [Header("Operating")]
    [Space(4.0f)]
    public AudioClip respirator;
    public AudioClip subtleTech1;
    public AudioClip subtleTech2;

    [Space(12.0f)]
    [Header("Staff")]
    [Space(4.0f)]
    public AudioClip ovenWorking;
    public AudioClip ovenEnded;

    /// <summary>
    /// Index of the current track; it starts at 0 but is incremented before use, so the first track
    /// played is index 1.
    /// </summary>
    private int actualMusicNumber;

    /// <summary>
    /// Cycles through indices 1, 2, 0, 1 and so on. For example, after index 2 the increment gives
    /// 3, which wraps to 0. Only the first three entries of backgroundMusics are ever played, so
    /// the array needs at least three.
    /// </summary>
    private void PlayMusic()
    {
        actualMusicNumber++;
        if (actualMusicNumber >= 3)
        {
            actualMusicNumber = 0;
        }

        musicSource = GameManager.instance.soundKit.PlayClip(backgroundMusics[actualMusicNumber], SoundKitChannel.MUSIC_CHANNEL);

        // Clears any pending call first, so a call coming through ChangeMusic does not leave the
        // old track's timer running beside the new one. The next track follows one second after
        // this one's length. Invoke finds the method by its name string, so renaming PlayMusic
        // breaks the rotation.
        CancelInvoke("PlayMusic");
        Invoke("PlayMusic", (backgroundMusics[actualMusicNumber].length + 1.0f));
    }

    public void ChangeMusic()
    {
        // Fades to silence over half a second, then stops the source and sets its volume back to 1
        // after the fade left it at 0 before starting the next track.
        musicSource.DOFade(0.0f, 0.5f).OnComplete(()=>
        {
            musicSource.Stop();
            musicSource.volume = 1.0f;

            PlayMusic();
        });
    }

    private void Start()
    {
        // Starts the rotation that PlayMusic then keeps going through Invoke.
        PlayMusic();
    }
}
