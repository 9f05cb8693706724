using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Holds a character's body containers and worn items, and moves the character between its
/// location, a captor and the selection dock.
/// </summary>
public class CharacterProperty : InteractableProperty
{
    public CharacterAge characterAge;
    public CharacterGender characterGender;
    public CharacterSpecies characterSpecies;

    [Header("Containers")]
    public Transform containerHip;
    public Transform containerBody;
    public Transform containerArmUpL;
    public Transform containerArmDwL;
    public Transform containerHandL;
    public Transform containerArmUpR;
    public Transform containerArmDwR;
    public Transform containerHandR;
    public Transform containerEyesNormal;
    public Transform containerEyesSmile;
    public Transform containerEyesSuprise;
    public Transform containerEyesSick;
    public Transform containerHair;
    public Transform containerHead;
    public Transform containerMouth;
    public Transform containerMouthSick;
    public Transform containerBeard;
    public Transform containerLegUpL;
    public Transform containerLegDwL;
    public Transform containerFootL;
    public Transform containerLegUpR;
    public Transform containerLegDwR;
    public Transform containerFootR;

    public Transform view { get; private set; }
    public CharacterStateController stateController { get; private set; }
    public CharacterOutfit outfit { get; private set; }
    public CharacterAppearance appearance { get; private set; }
    public CharacterDisease disease { get; private set; }

    [Space(12)]
    [Header("Character Captor")]
    public CharacterCaptor characterCaptor;

    [Space(12)]
    [Header("Character location")]
    public LocationNavigationController characterLocation;

    [HideInInspector]
    public CharacterSelectionButton selectionButton;
    public bool isCharacterInDock { get; private set; }
    /// <summary>
    /// Filled by SaveCharacterTransformValues when entering the dock and read back when leaving it.
    /// If nothing was saved, the position is zero, the rotation is zero and the scale is one.
    /// </summary>
    Vector3 characterPosition = Vector3.zero;
    Vector3 characterRotation = Vector3.zero;
    Vector3 characterScale = Vector3.one;

    [Space(12)]
    [Header("Extremities Touch Detectors")]
    public Collider[] touchDetectors = new Collider[5];

    public WearableProperty leftHandInteractable { get; private set; }
    public WearableProperty rightHandInteractable { get; private set; }
    public WearableProperty headInteractable { get; private set; }
    public WearableProperty faceInteractable { get; private set; }

    public void SetCaptor(CharacterCaptor newCharacterCaptor)
    {
        characterCaptor = newCharacterCaptor;
    }
    // Restaurar a orientacao do personagem vezes que ele foi retirado da dock
    public void RestoreCharacterFromDock()
    {
        // Outside the dock this only reapplies the current state.
        if (isCharacterInDock)
        {
            SetTouchDetectorsState(true);
            interactable.transform.SetParent(characterLocation.transform);
            interactable.transform.localPosition = characterPosition;
            interactable.transform.localRotation = Quaternion.Euler(characterRotation);
            interactable.transform.localScale = characterScale;

            // Reverses the collider and gravity changes made by SetCharacterInSelectionBar.
            interactable.surfaceCollider.enabled = true;
            interactable.betweenInteractablesCollider.enabled = true;
            interactable.interactableRigidbody.useGravity = true;

            if(characterCaptor != null)
            {
                // A captor takes the character back and drives its state. Otherwise the stored
                // characterState is set again.
                characterCaptor.CaptureCharacter(interactable, false);
            }
            else
            {
                interactable.character.stateController.SetState(interactable.character.stateController.characterState);
            }
            isCharacterInDock = false;

        }
        else
        {
            interactable.character.stateController.SetState(interactable.character.stateController.characterState);
        }
    }

    // Salva as informacoes uteis do personagem
    public void SaveCharacterTransformValues()
    {
        // Local values are relative to the current parent, so this must run before the character
        // is reparented.
        characterPosition = interactable.transform.localPosition;
        characterRotation = interactable.transform.localRotation.eulerAngles;
        characterScale = interactable.transform.localScale;
    }

    // Mover para o apartamento
    public void MoveToNewLocation(LocationNavigationController newLocation)
    {
        // Leaves any captor first. If newLocation is the current one, only the captor release
        // happens.
        if (characterCaptor != null)
        {
            characterCaptor.ReleaseCapturedCharacter(null);
        }

        if (characterLocation != newLocation)
        {
            if(characterLocation != null)
            {
                characterLocation.RemoveCharacterFromLocation(this, false);
            }

            newLocation.AddCharacterToLocation(this, false);


        }

        characterLocation = newLocation;
    }

    // Metodo executado quando o personagem aceita um item sendo arrastado em cima
    public bool OnDropInteractable(Interactable interactable, CharacterBodyPart bodyPart)
    {
        // Returning false rejects the drop and leaves the item where it is.
        if (!interactable.wearable)
        {
            return false;
        }

        // The hand restrictions below apply only while the character is in a captor. Outside one,
        // a new hand item simply replaces the old one.
        if (characterCaptor != null)
        {
            /*
             * Se o personagem que eu estou controlando esta num captor que nao permite o uso de itens na mao
             * E eu estou tentando vestir algo na mao do personagem 
             */
            if (!characterCaptor.allowGrabInteractables)
            {
                if (bodyPart == CharacterBodyPart.LeftArm || bodyPart == CharacterBodyPart.RightArm)
                {
                    return false;
                }
            }
             /* Outra verificacao que eu faco eh se o personagem que esta dentro do captor ja tem algo na mao
             * E se eu estou tentando vestir outro itema na parte do corpo de mesmo nome
             * Se atender a condicao, nao permite vestir outro item na mesma parte do corpo
             */
            if ((bodyPart == CharacterBodyPart.LeftArm && leftHandInteractable != null) || (bodyPart == CharacterBodyPart.RightArm && rightHandInteractable != null))
            {
                return false;
            }
        }

        // Head and Face share containerHead but keep separate slots.
        Transform bodyPartTransform = null;

        switch (bodyPart)
        {
            case CharacterBodyPart.LeftArm:
                {
                    // Any item already in the slot is released before the new one is recorded, so
                    // a slot never holds two items.
                    if (leftHandInteractable != null)
                    {
                        leftHandInteractable.ReleaseFromWearing(true);
                    }
                    bodyPartTransform = containerHandL;
                    leftHandInteractable = interactable.wearable;

                    break;
                }
            case CharacterBodyPart.RightArm:
                {
                    if (rightHandInteractable != null)
                    {
                        rightHandInteractable.ReleaseFromWearing(true);
                    }
                    bodyPartTransform = containerHandR;
                    rightHandInteractable = interactable.wearable;
                    break;
                }
            case CharacterBodyPart.Head:
                {
                    if (headInteractable != null)
                    {
                        headInteractable.ReleaseFromWearing(true);
                    }
                    bodyPartTransform = containerHead;
                    headInteractable = interactable.wearable;
                    break;
                }
            case CharacterBodyPart.Face:
                {
                    if (faceInteractable != null)
                    {
                        faceInteractable.ReleaseFromWearing(true);
                    }
                    bodyPartTransform = containerHead;
                    faceInteractable = interactable.wearable;
                    break;
                }
        }
        interactable.wearable.OnWearing(this, bodyPartTransform, bodyPart);
        return true;
    }

    // Metodo executado quando um item eh libberado do personabem, ja sendo por meio do botao de soltar ou por ter sido arrastado
    public void OnReleasedWearable(CharacterBodyPart bodyPart)
    {
        // Clears only the slot. The item itself is handled by the caller.
        switch (bodyPart)
        {
            case CharacterBodyPart.LeftArm:
                {
                    leftHandInteractable = null;
                    break;
                }
            case CharacterBodyPart.RightArm:
                {
                    rightHandInteractable = null;
                    break;
                }
            case CharacterBodyPart.Head:
                {
                    headInteractable = null;
                    break;
                }
            case CharacterBodyPart.Face:
                {
                    faceInteractable = null;
                    break;
                }
        }
    }

    // Ao tentar arrastar uma extremidade
    public void OnExtremityDrag(CharacterBodyPart bodyPart, PointerEventData eventData)
    {
        // Se o personagem estiver num captor, ele mesmo gerencia se o jogador pode ou nao remover esse personagem
        if (characterCaptor != null)
        {
            // While the character is captured, the captor alone decides whether the drag may pull
            // the character out.
            characterCaptor.ReleaseCapturedCharacter(eventData);
        }
        else
        {
            /* Caso contrario eu puxo o item segurado caso eu esteja tentando arrastar o membro que segura algo
             * Se nao, eu libero o arraste para o personagem
             */
            WearableProperty itemHolding = null;
            if (bodyPart == CharacterBodyPart.LeftArm && leftHandInteractable != null)
            {
                itemHolding = leftHandInteractable;
            }
            else if (bodyPart == CharacterBodyPart.RightArm && rightHandInteractable != null)
            {
                itemHolding = rightHandInteractable;
            }
            else if (bodyPart == CharacterBodyPart.Head && headInteractable != null)
            {
                itemHolding = headInteractable;
            }
            else if (bodyPart == CharacterBodyPart.Face && faceInteractable != null)
            {
                itemHolding = faceInteractable;
            }

            // Dragging a limb that holds something pulls that item off and hands it the drag.
            // Otherwise the drag moves the character itself.
            if (itemHolding != null)
            {
                itemHolding.ReleaseFromWearing(false);
                Interactable.TransferTouch(eventData, itemHolding.interactable.gameObject);
            }
            else
            {
                Interactable.TransferTouch(eventData, interactable.gameObject);
            }
        }
    }

    // Levar o personagem por de baixo da tela para enviar para o esquema de selecao
    public void SetCharacterInSelectionBar()
    {
        // A second call would overwrite the saved transform with dock values, so it is ignored.
        if (isCharacterInDock)
        {
            return;
        }

        stateController.SetState(CharacterState.InSelectionBar);
        isCharacterInDock = true;

        // Preparar o personagem para ser arrastado
        interactable.interactableRigidbody.useGravity = false;
        interactable.interactableRigidbody.isKinematic = true;
        interactable.interactableRigidbody.isKinematic = false; // Esses dois ultimos servem para permitir o arraste
        interactable.surfaceCollider.enabled = false;
        interactable.betweenInteractablesCollider.enabled = false;
        SetTouchDetectorsState(false);

        // Saved before reparenting so the values stay relative to the location.
        SaveCharacterTransformValues();
        interactable.transform.SetParent(selectionButton.view.transform);
        // Placed 0.7 units below the selection button's view, upright and at unit scale.
        interactable.transform.localPosition = new Vector3(0, -0.7f, 0);
        interactable.transform.localRotation = Quaternion.Euler(Vector3.zero);
        interactable.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Unlike RestoreCharacterFromDock, this leaves the parent, position, gravity and
    /// betweenInteractablesCollider unchanged.
    /// </summary>
    public void PullCharacterFromSelectionBar()
    {
        // Restaura
        interactable.transform.localScale = characterScale;
        interactable.transform.localRotation = Quaternion.identity; // Nao posso restaurar a rotacao to personagem, entao coloco sempre pra cima
        interactable.surfaceCollider.enabled = true;
        SetTouchDetectorsState(true);
        interactable.interactableRigidbody.isKinematic = false;
        isCharacterInDock = false;
    }

    // Desabilitar o toque nas extremidades e no personagem em si
    public void SetTouchDetectorsState(bool isEnabled)
    {
        interactable.touchDetector.SetActive(isEnabled);
        // Every touchDetectors entry must be assigned. A null entry throws here.
        for (int i = 0; i < touchDetectors.Length; i++)
        {
            touchDetectors[i].enabled = isEnabled;
        }
    }

    public override void Awake()
    {
        base.Awake();
        stateController = GetComponent<CharacterStateController>();
        outfit = GetComponent<CharacterOutfit>();
        appearance = GetComponent<CharacterAppearance>();
        disease = GetComponent<CharacterDisease>();
        // view is the child named "View"; it is null if there is none.
        view = transform.Find("View");
    }

    System.Collections.IEnumerator Start()
    {
        // Waiting for the end of the first frame lets the other components run their own setup
        // before the location and captor register this character.
        yield return new WaitForEndOfFrame();

        if (characterLocation != null)
        {
            characterLocation.AddCharacterToLocation(this, false);
        }
        if (characterCaptor != null)
        {
            characterCaptor.CheckReactionConditions(interactable);
            characterCaptor.OnDropOver(interactable);
        }
    }
}
