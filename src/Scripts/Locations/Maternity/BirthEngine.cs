/*
 * Runs a two-way maternity machine driven by a bed, a cradle and one button. Bed and cradle events
 * set mother, isCharacterOnBed and newborn, and UpdateBirthEngine turns these into icons and
 * decides whether the button is live. Pressing the button closes the machine, and ProcessBirth
 * then takes one of two paths. In one, it takes a baby from newbornPool into cradleStorage and
 * swaps the mother's top for default clothes. In the other, it sends the cradle's baby back to the
 * pool and dresses her from gownPool. AnimationOpen follows two seconds later and ends by calling
 * UpdateBirthEngine.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;

public class BirthEngine : MonoBehaviour
{
    public Transform maternityButtonGlass;
    public Transform birthEngineWall;
    public Transform birthEngineFloor;
    public Transform birthEngineArm;
    public Transform birthEngineMetal;
    public Transform buttonCover;
    public GameObject buttonTapCollider;
    public GameObject icon1;
    public GameObject icon2;
    public GameObject icon3;
    public GameObject icon4;
    public Transform gestChair;
    public Transform wardrobe;
    public Transform lampLight;
    public Transform newbornPool;
    public Transform gownPool;
    public ReceiverStorage cradleStorage;
    public ParticleSystem newBornParticles;
    public ParticleSystem dustParticles;

    [Header("Outfit Release Position")]
    public Transform outfitReleasePosition;

    [Header("Pregnant women on Start")]
    public CharacterProperty[] pregnantWomenOnStart;

    /// <summary>
    /// Set and cleared by cradle events. AnimationOpen animates the baby in when this is not null,
    /// and ProcessBirth's branches depend on it.
    /// </summary>
    private Newborn newborn;
    /// <summary>
    /// Holds only an adult female who entered the bed. CharacterLeftBed clears it.
    /// </summary>
    private CharacterProperty mother;
    private bool isCharacterOnBed = false;
    #region API
    /// <summary>
    /// Closes the machine over 0.2 s. ProcessBirth runs when the metal rotation finishes, so the
    /// outfit and baby swaps happen while the machine is shut.
    /// </summary>
    public void ButtonPressed()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.birthButton);
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.birthBedUp);

        lampLight.DOScaleY(0, 0.2f);

        birthEngineWall.DOLocalRotate(new Vector3(35, 0, 0), 0.2f);
        birthEngineFloor.DOLocalRotate(new Vector3(90, 0, 0), 0.2f);
        birthEngineArm.DOLocalRotate(new Vector3(-30, 0, 0), 0.2f);
        birthEngineMetal.DOLocalRotate(new Vector3(-120, 0, 0), 0.2f).OnComplete(ProcessBirth);
    }

    /// <summary>
    /// Reverses ButtonPressed's rotations and snaps the chair and wardrobe up 0.3 at 0.2 s. They
    /// fall back with an overshoot starting at 0.21 s. The wardrobe tween's completion calls
    /// UpdateBirthEngine, so icons and button refresh only after about 0.61 s.
    /// </summary>
    void AnimationOpen()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.birthBedDown);

        lampLight.DOScaleY(1, 0.2f);

        birthEngineWall.DOLocalRotate(Vector3.zero, 0.2f);
        birthEngineFloor.DOLocalRotate(Vector3.zero, 0.2f);
        birthEngineArm.DOLocalRotate(Vector3.zero, 0.2f);
        birthEngineMetal.DOLocalRotateQuaternion(Quaternion.identity, 0.2f);

        gestChair.DOLocalMoveY(0.3f, 0f).SetDelay(0.2f);
        wardrobe.DOLocalMoveY(0.3f, 0f).SetDelay(0.2f).OnComplete(dustParticles.Play);

        // Return the objects to their initial position
        gestChair.DOLocalMoveY(0, 0.4f).SetDelay(0.21f).SetEase(Ease.OutBack);
        wardrobe.DOLocalMoveY(0, 0.4f).SetDelay(0.21f).SetEase(Ease.OutBack).OnComplete(UpdateBirthEngine);

        if (newborn != null)
        {
            // The baby starts two units up and drops in from 0.3 s while growing from the zero
            // scale that ProcessBirth set.
            newborn.transform.localPosition = new Vector3(0, 2, 0);

            newborn.transform.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f).OnStart(newBornParticles.Play);
            newborn.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutQuad).SetDelay(0.3f);
        }
    }

    void ActivateButton()
    {
        buttonTapCollider.SetActive(true);
        buttonCover.DOLocalRotate(new Vector3(100, 0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    void DeactivateButton ()
    {
        buttonTapCollider.SetActive(false);
        buttonCover.DOLocalRotateQuaternion(Quaternion.identity, 0.3f).SetEase(Ease.InBack);
    }

    public void CharacterEnteredInBed(CharacterProperty character)
    {
        bool isMother = character.characterAge == CharacterAge.Adult && character.characterGender == CharacterGender.Female;
        if (isMother)
        {
            mother = character;
        }

        isCharacterOnBed = true;

        UpdateBirthEngine();
    }

    public void CharacterLeftBed()
    {
        mother = null;
        isCharacterOnBed = false;

        UpdateBirthEngine();
    }

    public void NewbornIsInCradle(Newborn newbornOnCradle)
    {
        newborn = newbornOnCradle;

        UpdateBirthEngine();
    }

    public void NewbornLeftCradle()
    {
        newborn = null;

        UpdateBirthEngine();
    }

    void UpdateBirthEngine()
    {
        // Starts from the button off and all icons hidden, then enables one state. If the mother
        // cannot change outfit and the cradle is empty: button plus icon4. If she can change
        // outfit and the cradle holds a baby: button plus icon2 and icon3. If she can and the
        // cradle is empty: icon2 alone. If anyone else is in bed: icon1. A mother who cannot
        // change outfit while a baby is in the cradle gets nothing.
        DeactivateButton();

        icon1.SetActive(false);
        icon2.SetActive(false);
        icon3.SetActive(false);
        icon4.SetActive(false);

        if (mother != null)
        {
            if (!mother.outfit.isAllowedToChangeOutfit && newborn == null)
            {
                icon4.SetActive(true);
                ActivateButton();
            }
            else if (mother.outfit.isAllowedToChangeOutfit)
            {
                if(newborn != null)
                {
                    icon2.SetActive(true);
                    icon3.SetActive(true);
                    ActivateButton();
                }
                else
                {
                    icon2.SetActive(true);
                }
            }
        }
        else if(isCharacterOnBed)
        {
            icon1.SetActive(true);
        }
    }

    /// <summary>
    /// Rechecks state at the moment the machine is shut, so at most one branch runs, and a state
    /// change since the press can leave neither. AnimationOpen is scheduled either way.
    /// </summary>
    void ProcessBirth()
    {
        bool hasMother = mother != null;
        bool isAbleToBirth = hasMother && mother.outfit.isAllowedToChangeOutfit && newborn != null;
        bool isAbleToDress = hasMother && !mother.outfit.isAllowedToChangeOutfit && newborn == null;

        if (hasMother)
        {
            if(isAbleToDress)
            {
                if (newbornPool.childCount > 0)
                {
                    Newborn newbornObject = newbornPool.GetChild(0).GetComponent<Newborn>();
                    newbornObject.gameObject.SetActive(true);
                    newbornObject.transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup);
                    newbornObject.interactable.SetBusy(false);
                    newbornObject.SetSkinColor(mother.appearance.skinColor);
                    cradleStorage.StoreInteractable(newbornObject.interactable.storable, false);
                    // Scale is zeroed after storing so AnimationOpen can grow the baby in from
                    // nothing.
                    newbornObject.transform.localScale = Vector3.zero;

                    GameManager.instance.soundKit.PlayClip(SceneSound.instance.birthSequence);
                }

                if (mother.outfit.characterOutfitTop != null)
                {
                    OutfitProperty newOutfit = mother.outfit.characterOutfitTop;
                    newOutfit.ReleaseInteractable(outfitReleasePosition.position, true);
                    // The released top is parked hidden at the origin of gownPool, where the other
                    // branch and Start take gowns from child 0.
                    newOutfit.transform.SetParent(gownPool);
                    newOutfit.transform.localPosition = Vector3.zero;
                    newOutfit.gameObject.SetActive(false);
                }

                mother.outfit.isAllowedToChangeOutfit = true;

                mother.outfit.SetDefaultClothes();

                // Applause comes three seconds after ProcessBirth, about one second after
                // AnimationOpen starts at two.
                DOVirtual.DelayedCall(3f, ApplauseOnBirth);
            }
            else if(isAbleToBirth)
            {
                Newborn newbornObject = newborn;
                // The baby is released from storage, marked busy and hidden in newbornPool, where
                // the other branch can reuse it.
                newbornObject.interactable.storable.ReleaseFromStoring();
                newbornObject.interactable.SetBusy(true);
                newbornObject.transform.SetParent(newbornPool);
                newbornObject.gameObject.SetActive(false);

                if (mother.outfit.characterOutfitTop != null)
                {
                    mother.outfit.characterOutfitTop.ReleaseInteractable(outfitReleasePosition.position, false);
                    // Top and bottom are placed one unit forward and one unit back of
                    // outfitReleasePosition so they do not land on the same spot.
                    mother.outfit.characterOutfitTop.interactable.transform.position = outfitReleasePosition.position + Vector3.forward;
                }

                if (mother.outfit.characterOutfitBottom != null)
                {
                    mother.outfit.characterOutfitBottom.ReleaseInteractable(outfitReleasePosition.position, false);
                    mother.outfit.characterOutfitBottom.interactable.transform.position = outfitReleasePosition.position + Vector3.back;
                }

                mother.outfit.SetDefaultClothes();
                // GetChild(0) throws when gownPool has no children. The null check only covers a
                // child that has no OutfitProperty.
                OutfitProperty newOutfit = gownPool.GetChild(0).GetComponent<OutfitProperty>();

                if(newOutfit != null)
                {
                    newOutfit.gameObject.SetActive(true);
                    mother.outfit.ChangeOutfit(newOutfit, true);
                }
                
                // Clearing this after dressing her makes the next press take the baby-producing
                // branch.
                mother.outfit.isAllowedToChangeOutfit = false;

                GameManager.instance.soundKit.PlayClip(SceneSound.instance.reverseBirthSequence);
            }
        }

        DOVirtual.DelayedCall(2, AnimationOpen);
    }

    void ApplauseOnBirth()
    {
        for(int i =0; i < SceneNavigationController.instance.actualLocation.locationCharacters.Count; i++)
        {
            // Every character in the current location needs an Animator on its view, because the
            // GetComponent result is used without a check.
            SceneNavigationController.instance.actualLocation.locationCharacters[i].view.GetComponent<Animator>().SetTrigger("Clap");
        }
    }
    #endregion

    #region UNITY_EVENTS
    void Start()
    {
        UpdateBirthEngine();

        for(int i =0; i < gownPool.childCount; i++)
        {
            gownPool.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < pregnantWomenOnStart.Length; i++)
        {
            // Each woman takes the current child 0 of gownPool. She gets a separate gown only if
            // ChangeOutfit moves that child out of gownPool.
            OutfitProperty newOutfit = gownPool.GetChild(0).GetComponent<OutfitProperty>();

            if (newOutfit != null)
            {
                newOutfit.gameObject.SetActive(true);
                pregnantWomenOnStart[i].outfit.ChangeOutfit(newOutfit, true);
            }

            // Puts each listed woman in the state that UpdateBirthEngine and ProcessBirth treat as
            // ready to produce a baby.
            pregnantWomenOnStart[i].outfit.isAllowedToChangeOutfit = false;
        }

        for(int i=0; i < newbornPool.childCount; i++)
        {
            newbornPool.GetChild(i).GetComponent<Interactable>().SetBusy(false);
            newbornPool.GetChild(i).gameObject.SetActive(false);
        }
    }
    #endregion
}
