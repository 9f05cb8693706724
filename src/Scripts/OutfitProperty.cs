using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class OutfitProperty : CharacterInteraction
{
    public CharacterAge restrictCharacterAge;
    public CharacterBodyPart bodyPart;

    [Space(12)]
    [Header("Outfit parts group")]
    public Transform outfitPartsGroup;

    [Space(12)]
    [Header("Outfit parts")]
    public Transform sleeveLeft;

    public Transform sleeveRight;
    public Transform sleeveLeftDw;
    public Transform sleeveRightDw;
    public Transform head;
    public Transform bodyUp;
    public Transform pelvis;
    public Transform legUpLeft;
    public Transform legUpRight;
    public Transform legDownLeft;
    public Transform legDownRight;

    [Space(12)]
    [Header("Hide Torso When Weared")]
    public bool showTorso = false;

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        bool characterOutfitAvailable = character.outfit != null && character.outfit.isAllowedToChangeOutfit;

        bool isAgeAllowed = restrictCharacterAge != CharacterAge.Baby;
        if (character.characterAge == CharacterAge.Baby)
        {
            isAgeAllowed = restrictCharacterAge == CharacterAge.Baby;
        }

        bool isBodyPartAllowed = receiverBodyPart == CharacterBodyPart.WholeBody;

        bool isAllowedToBeCaptured = character.characterCaptor == null || (character.characterCaptor != null && character.characterCaptor.allowChangeOutfit);

        return characterOutfitAvailable && isAgeAllowed && isBodyPartAllowed && isAllowedToBeCaptured;
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        character.outfit.ChangeOutfit(this, false);

        ShowParticles(character.transform.position);
        return true;
    }

    public void ReleaseInteractable(Vector3 position, bool useForce = true)
    {
        interactable.gameObject.SetActive(true);

        interactable.transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);


        if (sleeveLeft != null)
            sleeveLeft.SetParent(outfitPartsGroup);

        if (sleeveRight != null)
            sleeveRight.SetParent(outfitPartsGroup);

        if (sleeveLeftDw != null)
            sleeveLeftDw.SetParent(outfitPartsGroup);

        if (sleeveRightDw != null)
            sleeveRightDw.SetParent(outfitPartsGroup);

        if (head != null)
            head.SetParent(outfitPartsGroup);

        if (bodyUp != null)
            bodyUp.SetParent(outfitPartsGroup);

        if (pelvis != null)
            pelvis.SetParent(outfitPartsGroup);

        if (legUpLeft != null)
            legUpLeft.SetParent(outfitPartsGroup);

        if (legUpRight != null)
            legUpRight.SetParent(outfitPartsGroup);

        if (legDownLeft != null)
            legDownLeft.SetParent(outfitPartsGroup);

        if (legDownRight != null)
            legDownRight.SetParent(outfitPartsGroup);


        position.y += 0.5f;
        position.z -= 0.5f;

        interactable.transform.position = position;
        interactable.transform.localScale = Vector3.one;
        interactable.transform.localRotation = Quaternion.identity;

        interactable.surfaceCollider.enabled = true;
        interactable.betweenInteractablesCollider.enabled = true;

        interactable.interactableRigidbody.velocity = Vector3.zero;

        if (useForce)
        {
            Vector3 force = new Vector3(0, 100, -150);
            interactable.interactableRigidbody.AddForce(force);
        }
    }

    private void ShowParticles(Vector3 position)
    {
        Singleton<EffectsController>.instance.ShowChangeClothesParticles(position);
        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnSuccess, SoundKitChannel.SFX_CHANNEL);
    }

    public override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        outfitPartsGroup.gameObject.SetActive(false);
    }
}
