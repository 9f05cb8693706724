/*
 * Dresses a character in outfit objects. ChangeOutfit hides or shows the default sleeves, shirt
 * and briefs according to the body part, then releases any outfit the new one displaces. It then
 * moves the new outfit's pieces under the CharacterProperty body containers and records the outfit
 * as the current top or bottom. A whole-body outfit is stored as the top and clears the bottom, so
 * later top or bottom changes check for a whole-body top to restore the defaults it had covered.
 * Awake must run first to find the default clothing; Start then applies startingOutfit without a
 * state change and hands startingWearables to the character.
 */
using UnityEngine;

public class CharacterOutfit : MonoBehaviour
{
    /// <summary>
    /// Applied in array order by Start; a later entry can displace an earlier one through
    /// RegroupOlderOutfit.
    /// </summary>
    public OutfitProperty[] startingOutfit;

    /// <summary>
    /// Current upper outfit; it also holds a WholeBody outfit, in which case AttachInteractable
    /// sets characterOutfitBottom to null.
    /// </summary>
    public OutfitProperty characterOutfitTop { get; private set; }
    /// <summary>
    /// Current lower outfit; RegroupOlderOutfit compares it with characterOutfitTop so one object
    /// worn in both slots is released once.
    /// </summary>
    public OutfitProperty characterOutfitBottom { get; private set; }

    public WearableProperty[] startingWearables;

    Interactable interactable;
    CharacterProperty character;

    /// <summary>
    /// Found by name in Awake; ChangeOutfit and AttachInteractable test only defaultShirt for null
    /// before touching these four.
    /// </summary>
    Transform defaultLeftSleeve;
    Transform defaultRightSleeve;
    Transform defaultShirt;
    Transform defaultBriefs;

    Transform sleeveLeft = null;
    Transform sleeveRight = null;
    Transform sleeveLeftDw = null;
    Transform sleeveRightDw = null;
    Transform pelvis = null;
    Transform bodyUp = null;
    Transform leftLegUp = null;
    Transform leftLegDown = null;
    Transform rightLegUp = null;
    Transform rightLegDown = null;

    [Space(12)]
    [Header("Character Torso Reference")]
    public Transform torsoGroup;

    [Space(12)]
    [Header("Is Allowed to Change Outfit")]
    public bool isAllowedToChangeOutfit = true;

    /// <summary>
    /// isStart skips the ChangingClothes state change; Start passes true for the initial outfit.
    /// </summary>
    public void ChangeOutfit(OutfitProperty outfit, bool isStart = false)
    {
        if (!isStart)
        {
            interactable.character.stateController.SetState(CharacterState.ChangingClothes);
        }

        // Babies skip the torso and default-clothing toggles and go straight to releasing, placing
        // and recording the outfit.
        if (character.characterAge == CharacterAge.Baby)
        {
            RegroupOlderOutfit(outfit.bodyPart);
            UpdateClothesView(outfit);
            AttachInteractable(outfit);
            return;
        }

        // showTorso sets torso visibility only for outfits that cover the upper body.
        if (outfit.bodyPart == CharacterBodyPart.WholeBody || outfit.bodyPart == CharacterBodyPart.BodyTop)
        {
            torsoGroup.gameObject.SetActive(outfit.showTorso);
        }

        // SE ESTOU COLOCANDO UMA ROUPA INTEIRA
        if (outfit.bodyPart == CharacterBodyPart.WholeBody && defaultShirt != null)
        {
            // A whole-body outfit covers all four default pieces.
            defaultLeftSleeve.gameObject.SetActive(false);
            defaultRightSleeve.gameObject.SetActive(false);
            defaultShirt.gameObject.SetActive(false);
            defaultBriefs.gameObject.SetActive(false);
        }
        else if (outfit.bodyPart == CharacterBodyPart.BodyTop && defaultShirt != null)
        {
            defaultLeftSleeve.gameObject.SetActive(false);
            defaultRightSleeve.gameObject.SetActive(false);
            defaultShirt.gameObject.SetActive(false);

            // A top replacing a whole-body outfit uncovers the lower body, so the default briefs
            // return; for example, a dress followed by a shirt leaves the shirt plus briefs.
            if (characterOutfitTop != null)
            {
                if (characterOutfitTop.bodyPart == CharacterBodyPart.WholeBody)
                {
                    defaultBriefs.gameObject.SetActive(true);
                }
            }
        }
        else if (outfit.bodyPart == CharacterBodyPart.BodyBottom && defaultShirt != null)
        {
            defaultBriefs.gameObject.SetActive(false);

            // Likewise, a bottom replacing a whole-body outfit brings back the default shirt and
            // sleeves.
            if (characterOutfitTop != null)
            {
                if (characterOutfitTop.bodyPart == CharacterBodyPart.WholeBody)
                {
                    defaultLeftSleeve.gameObject.SetActive(true);
                    defaultRightSleeve.gameObject.SetActive(true);
                    defaultShirt.gameObject.SetActive(true);
                }
            }
        }

        // The old outfit is released while characterOutfitTop and characterOutfitBottom still
        // point at it, before AttachInteractable overwrites them.
        RegroupOlderOutfit(outfit.bodyPart);
        UpdateClothesView(outfit);
        AttachInteractable(outfit);
    }

    public void SetDefaultClothes()
    {
        defaultLeftSleeve.gameObject.SetActive(true);
        defaultRightSleeve.gameObject.SetActive(true);
        defaultBriefs.gameObject.SetActive(true);
        defaultShirt.gameObject.SetActive(true);

        characterOutfitTop = null;
        characterOutfitBottom = null;
    }

    /// <summary>
    /// Drops displaced outfits at the character's position through ReleaseInteractable; when the
    /// current top or the incoming outfit is whole-body, both slots are released.
    /// </summary>
    void RegroupOlderOutfit(CharacterBodyPart bodyPart)
    {
        // Se a roupa da parte de cima for inteira ou for o corpo inteiro
        if ((characterOutfitTop != null && characterOutfitTop.bodyPart == CharacterBodyPart.WholeBody) || bodyPart == CharacterBodyPart.WholeBody)
        {
            // Apenas colocar a roupa anterior em cima, de roupa da parte de cima
            if (characterOutfitTop != null)
            {
                characterOutfitTop.ReleaseInteractable(interactable.transform.position, true);
            }

            /* Se a roupa da parte de baixo nao for null E a roupa da parte de cima for diferente da da parte de baixo
             * Isso permite que meu personagem mantenha a mesma roupa em cima e embaixo mas nao entra na possibitilidade de trocar a calca mas deixar a mesma camisa, pois sao o mesmo objeto
             */
            if (characterOutfitBottom != null && characterOutfitTop != characterOutfitBottom)
            {
                characterOutfitBottom.ReleaseInteractable(interactable.transform.position, true);
            }
        }
        // Aqui eu sei que nao estou nenhuma roupa inteira
        else if (bodyPart == CharacterBodyPart.BodyTop)
        {
            // Se eu pegar uma roupa de cima, eu apenas enveio a roupa atual para a parte de baixo
            if (characterOutfitTop != null)
            {
                characterOutfitTop.ReleaseInteractable(interactable.transform.position, true);
            }
        }
        // Sei tambem que nao peguei uma da parte cima, tento encaxar as duas possibilidadas para caso o personagem tenha uma roupa inteira ou nao
        else if (bodyPart == CharacterBodyPart.BodyBottom)
        {
            // Se estiver uma roupa da parte de baixo e se a roupa da parte de cima nao for a mesma
            // Eu libero essa roupa da parte de baixo
            if (characterOutfitBottom != null && characterOutfitTop != characterOutfitBottom)
            {
                characterOutfitBottom.ReleaseInteractable(interactable.transform.position, true);
            }
        }
    }

    /// <summary>
    /// Ten piece slots are each moved to their body container; null pieces are skipped by
    /// UpdateClothes.
    /// </summary>
    void UpdateClothesView(OutfitProperty outfit)
    {
        bool isWearingDress = (outfit.bodyPart == CharacterBodyPart.WholeBody);
        // Shorts means a bottom with no lower-left-leg piece.
        bool isWearingShorts = (outfit.bodyPart == CharacterBodyPart.BodyBottom && outfit.legDownLeft == null);

        UpdateClothes(outfit.sleeveLeft, ref sleeveLeft, character.containerArmUpL, isWearingDress);
        UpdateClothes(outfit.sleeveRight, ref sleeveRight, character.containerArmUpR, isWearingDress);
        UpdateClothes(outfit.sleeveLeftDw, ref sleeveLeftDw, character.containerArmDwL, isWearingDress);
        UpdateClothes(outfit.sleeveRightDw, ref sleeveRightDw, character.containerArmDwR, isWearingDress);

        UpdateClothes(outfit.pelvis, ref pelvis, character.containerHip, isWearingDress, isWearingShorts);
        UpdateClothes(outfit.bodyUp, ref bodyUp, character.containerBody, isWearingDress);

        UpdateClothes(outfit.legUpLeft, ref leftLegUp, character.containerLegUpL, isWearingDress);
        UpdateClothes(outfit.legDownLeft, ref leftLegDown, character.containerLegDwL, isWearingDress, isWearingShorts);

        UpdateClothes(outfit.legUpRight, ref rightLegUp, character.containerLegUpR, isWearingDress);
        UpdateClothes(outfit.legDownRight, ref rightLegDown, character.containerLegDwR, isWearingDress, isWearingShorts);
    }

    /// <summary>
    /// Reparents a non-null piece under pivot and resets its local scale, position and rotation so
    /// it sits at the container's origin; the bodyPart argument is returned as passed.
    /// </summary>
    Transform UpdateClothes(Transform newOutfit, ref Transform bodyPart, Transform pivot, bool isWearingDress, bool isWearingShorts = false)
    {
        if (newOutfit != null)
        {
            newOutfit.SetParent(pivot);
            newOutfit.localScale = Vector3.one;
            newOutfit.localPosition = Vector3.zero;
            newOutfit.localRotation = Quaternion.identity;
        }
        return bodyPart;
    }

    /// <summary>
    /// Records the outfit and hides its carrier object by turning its colliders off, reparenting it
    /// next to the character view and deactivating it. Deactivating it does not hide the pieces
    /// that UpdateClothesView already reparented under the body containers.
    /// </summary>
    void AttachInteractable(OutfitProperty outfit)
    {
        if (outfit.bodyPart == CharacterBodyPart.BodyTop || outfit.bodyPart == CharacterBodyPart.WholeBody)
        {
            characterOutfitTop = outfit;
            characterOutfitTop.interactable.surfaceCollider.enabled = false;
            characterOutfitTop.interactable.betweenInteractablesCollider.enabled = false;
            characterOutfitTop.transform.SetParent(character.view.parent.transform);
            characterOutfitTop.gameObject.SetActive(false);

            if (outfit.bodyPart == CharacterBodyPart.WholeBody)
            {
                // A whole-body outfit fills both slots through characterOutfitTop alone.
                characterOutfitBottom = null;
                if (defaultShirt != null)
                {
                    defaultBriefs.gameObject.SetActive(false);
                }
            }
        }
        else if (outfit.bodyPart == CharacterBodyPart.BodyBottom)
        {
            // A bottom replacing a whole-body top leaves no top recorded.
            if (characterOutfitTop != null)
            {
                if (characterOutfitTop.bodyPart == CharacterBodyPart.WholeBody)
                {
                    characterOutfitTop = null;
                }
            }

            characterOutfitBottom = outfit;
            characterOutfitBottom.interactable.surfaceCollider.enabled = false;
            characterOutfitBottom.interactable.betweenInteractablesCollider.enabled = false;
            characterOutfitBottom.transform.SetParent(character.view.parent.transform);
            characterOutfitBottom.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs Interactable and CharacterProperty on the same object, with CharacterProperty's
    /// containers assigned before these name lookups.
    /// </summary>
    void Awake()
    {
        interactable = GetComponent<Interactable>();
        character = GetComponent<CharacterProperty>();

        defaultLeftSleeve = character.containerArmUpL.Find("Character_Shirt_Default_Sleeve_L");
        defaultRightSleeve = character.containerArmUpR.Find("Character_Shirt_Default_Sleeve_R");
        defaultShirt = character.containerBody.Find("Character_Shirt_Default");
        defaultBriefs = character.containerHip.Find("Character_Brief");
    }

    void Start()
    {
        // Runs after the scene's Awake calls, so the default clothing references are already set.
        for (int i = 0; i < startingOutfit.Length; i++)
        {
            ChangeOutfit(startingOutfit[i], true);
        }

        // Each wearable goes to the first entry of its allowedBodyPart, through the same path as a
        // drop onto the character.
        for (int i = 0; i < startingWearables.Length; i++)
        {
            character.OnDropInteractable(startingWearables[i].interactable, startingWearables[i].allowedBodyPart[0]);
        }
    }
}
