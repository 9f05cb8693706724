using UnityEngine;
using CalviLioKit;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Virus : CharacterInteraction
{
    public int numDisease;
    public GameObject infectionParticles;
    public ParticleSystem sickParticles;

    private Interactable interactable;

    private CharacterProperty characterToReact;
    private bool isCharacterHappy;

    public override bool shouldCharacterLook
    {
        get { return false; }
        protected set { }
    }

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
		if (character.characterSpecies != CharacterSpecies.Android)
        {
            if (receiverBodyPart == CharacterBodyPart.Head)
            {
                if (character.disease.isInfected == false)
                {
                    characterToReact = character;

                    isCharacterHappy = character.containerEyesSmile.gameObject.activeInHierarchy;

                    return true;
                }
            }        
        }  
        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
    {
        if (character == characterToReact)
        {
            characterToReact.stateController.ShowEyesSurprise();
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (character == characterToReact)
        {
            if (isCharacterHappy)
            {
                characterToReact.stateController.ShowEyesSmile();
            }
            else
            {
                characterToReact.stateController.ShowEyesNormal();
            }

            characterToReact = null;
        }
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        characterToReact = null;
        isCharacterHappy = false;

        if (receiverBodyPart == CharacterBodyPart.Head && character.disease.isInfected == false)
        {
            InfectCharacter(character);

            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.characterInfected);

            return true;
        }
        else
        {
            return false;
        }
    }

    public void InfectCharacter(CharacterProperty character)
    {
        character.disease.SetVirus(this);

        interactable.SetBusy(true);
        interactable.interactableRigidbody.useGravity = false;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        interactable.interactableRigidbody.isKinematic = true;
        interactable.surfaceCollider.enabled = false;
        interactable.touchDetector.SetActive(false);

        interactable.transform.SetParent(character.transform);

        sickParticles.transform.position = character.containerHead.position + new Vector3(0, 0.65f, -0.40f);
        sickParticles.Play();

        infectionParticles.transform.SetParent(character.disease.characterDiseasesContainer);
        infectionParticles.transform.localPosition = Vector3.zero;
        infectionParticles.transform.localRotation = Quaternion.identity;
        infectionParticles.transform.localScale = Vector3.one;
        infectionParticles.SetActive(true);
		
        interactable.gameObject.SetActive(false);
    }

    public void ReleaseInfection(bool useForce = true)
    {
        interactable.interactableRigidbody.useGravity = true;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        interactable.interactableRigidbody.isKinematic = false;
        interactable.surfaceCollider.enabled = true;
        interactable.touchDetector.SetActive(true);
        interactable.view.transform.localPosition = Vector3.zero;
        interactable.view.transform.localScale = Vector3.one;
        interactable.transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);

        infectionParticles.transform.SetParent(interactable.view.transform);
        infectionParticles.transform.localPosition = Vector3.zero;
        infectionParticles.SetActive(false);

        interactable.SetBusy(false);
        interactable.gameObject.SetActive(true);

        if (useForce)
        {
            Vector3 force = new Vector3(0, 100, -150);
            interactable.interactableRigidbody.AddForce(force);
        }
    }

    public void ReleaseInfectionAtPosition(Vector3 position)
    {
        ReleaseInfection(false);
        
        // Instanciate Effect
        Singleton<EffectsController>.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(position), false);

        // the interactable is asigned to a new container from the current scene, 
        // so we need to place it just to the desired position
        interactable.transform.position = position;
    }

    private void Awake()
    {
        interactable = GetComponent<Interactable>();
        infectionParticles.SetActive(false);
    }
}
