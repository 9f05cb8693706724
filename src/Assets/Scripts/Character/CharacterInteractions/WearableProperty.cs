/*
 * Lets an item be held in a character's hands or worn on allowed body parts.
 * CheckReactionConditions applies age limits for the arms, the captor's permissions and the item's
 * list of allowed body parts; a drop on a character leaves the decision to the character.
 * OnWearing parents the item to a body pivot, applies the wearing pose and makes it a
 * non-colliding, untouchable attachment. ReleaseFromWearing reverses that, returns the item to the
 * current location's group and can throw it off with a force. Sibling IWearableEvents components
 * hear about both changes.
 */
using UnityEngine;
using DG.Tweening;


public class WearableProperty : CharacterInteraction
{
    /// <summary>
    /// The receiving body part must appear here for the check to pass.
    /// </summary>
    public CharacterBodyPart[] allowedBodyPart;
    public CharacterAge allowedCharacterAge;

    [Space(12)]
    [Header("Is it a hat and does it hides the hair?")]
    public bool hideHairOnWearing = false;

    private IWearableEvents[] wearableEvents;
    /// <summary>
    /// Remembered so release can tell the character which part was freed.
    /// </summary>
    private CharacterBodyPart bodyPartWeared;

    [Space(12)]
    [Header("Transform values on wearing")]
    public Vector3 positionOnWearing = Vector3.zero;
    public Vector3 rotationOnWearing = Vector3.zero;
    public Vector3 scaleOnWearing = Vector3.one;

    public override bool shouldCharacterLook
    {
        get
        {
            return true;
        }
    }

    public CharacterProperty characterWearingThis { get; private set; }

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // Age limits apply only when holding the item in the arms; head placement ignores them.
        if (receiverBodyPart == CharacterBodyPart.LeftArm || receiverBodyPart == CharacterBodyPart.RightArm)
        {
            // Example: a Baby can hold only Baby items, and a Kid can hold Baby or Kid items but
            // not Teen or Adult; Teens and Adults have no age limit here.
            if (character.characterAge == CharacterAge.Baby && allowedCharacterAge != CharacterAge.Baby)
            { 
                return false;
            }

            if (character.characterAge == CharacterAge.Kid)
            {
                if (allowedCharacterAge == CharacterAge.Teen || allowedCharacterAge == CharacterAge.Adult)
                {
                    return false;
                }
            }
        }

        if (character.characterCaptor != null)
        {
            // A captor that forbids grabbing blocks both arms, and the head too unless it allows
            // outfit changes; a captor that allows grabbing skips both checks.
            if (!character.characterCaptor.allowGrabInteractables)
            {
                if (receiverBodyPart == CharacterBodyPart.LeftArm || receiverBodyPart == CharacterBodyPart.RightArm)
                {
                    return false;
                }

                if (receiverBodyPart == CharacterBodyPart.Head && !character.characterCaptor.allowChangeOutfit)
                {
                    return false;
                }
            }
        }

        for (int i = 0; i < allowedBodyPart.Length; i++)
        {
            if (allowedBodyPart[i] == receiverBodyPart)
            {
                return true;
            }
        }

        return false;
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // The character decides whether the drop takes the item.
        return character.OnDropInteractable(interactable, receiverBodyPart);
    }

    public void OnWearing(CharacterProperty character, Transform bodyPivot, CharacterBodyPart bodyPart)
    {
        interactable.SetBusy(true);
        interactable.touchDetector.SetActive(false);
        characterWearingThis = character;
        bodyPartWeared = bodyPart;

        // Listeners run before reparenting, while the item still sits where it was dropped.
        foreach (IWearableEvents wearableEvent in wearableEvents)
        {
            wearableEvent.OnWearing(character);
        }

        // worldPositionStays is false, so the local values that follow are relative to the pivot.
        transform.SetParent(bodyPivot, false);
        interactable.view.transform.localScale = scaleOnWearing;
        transform.localPosition = positionOnWearing;
        // The root rotation is cleared and the wearing rotation goes on the view, so the two do
        // not add up.
        interactable.transform.localRotation = Quaternion.identity;
        interactable.view.transform.localRotation = Quaternion.Euler(rotationOnWearing);
        interactable.interactableRigidbody.isKinematic = true;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        // Disabling the between-items collider and making the surface collider a trigger stops the
        // attached item from colliding physically.
        interactable.betweenInteractablesCollider.gameObject.SetActive(false);
        interactable.surfaceCollider.isTrigger = true;
    }

    public void ReleaseFromWearing(bool releaseWithForce = false)
    {
        // The item must currently be worn, since characterWearingThis is dereferenced below.
        interactable.SetBusy(false);

        foreach (IWearableEvents wearableEvent in wearableEvents)
        {
            // Listeners receive the wearer before it is cleared.
            wearableEvent.OnReleaseFromWearing(characterWearingThis);
        }

        characterWearingThis.OnReleasedWearable(bodyPartWeared);
        characterWearingThis = null;
        bodyPartWeared = CharacterBodyPart.None;
        // worldPositionStays is true, so the item keeps its on-body world position as it leaves
        // the pivot.
        transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup, true);
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        interactable.view.transform.localScale = Vector3.one;
        interactable.interactableRigidbody.isKinematic = false;
        interactable.surfaceCollider.isTrigger = false;
        interactable.betweenInteractablesCollider.gameObject.SetActive(true);

        if (releaseWithForce)
        {
            interactable.view.transform.localRotation = Quaternion.Euler(interactable.rotationOnDrop);
            interactable.view.transform.localScale = interactable.scaleOnDrop;
            interactable.interactableRigidbody.velocity = Vector3.zero;
            // Applied with the default force mode, this pushes the item up by 100 and along
            // negative z by 150.
            Vector3 releaseForce = new Vector3(0, 100, -150);
            interactable.interactableRigidbody.AddForce(releaseForce);
        }

        // Touch is turned back on last, after the item is fully detached.
        interactable.touchDetector.SetActive(true);
    }

    public override void Awake()
    {
        // base.Awake caches the Interactable used throughout this class.
        base.Awake();

        wearableEvents = GetComponents<IWearableEvents>();
    }
}
