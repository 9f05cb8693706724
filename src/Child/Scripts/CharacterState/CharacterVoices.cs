/*
 * Picks voice clips from SceneSound by the character's age first, then by gender or species, and
 * plays them through the GameManager sound kit. Pickup covers adults (including an
 * Android-specific clip), teens, kids, then cats, dogs and pigs by species, with a baby clip for
 * anything else. Dubious and open-mouth voices use age and gender only. PlayOpenMouthVoice returns
 * the playing source so CharacterStateController can stop it on the next state change.
 */
using UnityEngine;
using CalviLioKit;

public class CharacterVoices : MonoBehaviour {

	private CharacterProperty characterProperty;
	
	void Awake() {
		characterProperty = GetComponent<CharacterProperty>();
	}

	public void PlayPickupVoice() {
		// Gender is checked before species, so a male Android adult gets the adult male clip and
		// only non-male Androids get the droid clip.
		if (characterProperty.characterAge == CharacterAge.Adult) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultMalePickup);
			} else if (characterProperty.characterSpecies == CharacterSpecies.Android) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.droidPickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultFemalePickup);
			}
		} else if (characterProperty.characterAge == CharacterAge.Teen) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenMalePickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenFemalePickup);
			}
		} else if (characterProperty.characterAge == CharacterAge.Kid) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidMalePickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidFemalePickup);
			}
		} else if (characterProperty.characterSpecies == CharacterSpecies.Cat) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.cat1Pickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.cat2Pickup);
			}
		} else if (characterProperty.characterSpecies == CharacterSpecies.Dog) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.dog1Pickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.dog2Pickup);
			}
		} else if (characterProperty.characterSpecies == CharacterSpecies.Pig) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.pig1Pickup);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.pig2Pickup);
			}
		} else {
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.babyPickup);
		}
	}

	/// <summary>
	/// The AnimationEvent parameter is not read; the signature suits being called from an animation
	/// clip event.
	/// </summary>
	public void PlayDubiousVoice(AnimationEvent animationEvent) {
		if (characterProperty.characterAge == CharacterAge.Adult) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultMaleDubious);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultFemaleDubious);
			}
		} else if (characterProperty.characterAge == CharacterAge.Teen) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenMaleDubious);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenFemaleDubious);
			}
		} else if (characterProperty.characterAge == CharacterAge.Kid) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidMaleDubious);
			} else {
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidFemaleDubious);
			}
		} else {
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.babyDubious);
		}
	}

	public AudioSource PlayOpenMouthVoice() {
		if (characterProperty.characterAge == CharacterAge.Adult) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultMaleOpenMouth);
			} else {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.adultFemaleOpenMouth);
			}
		} else if (characterProperty.characterAge == CharacterAge.Teen) {
			if (characterProperty.characterGender == CharacterGender.Male) {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenMaleOpenMouth);
			} else {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.teenFemaleOpenMouth);
			}
		} else {
			if (characterProperty.characterGender == CharacterGender.Male) {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidMaleOpenMouth);
			} else {
				return Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.kidFemaleOpenMouth);
			}
		}
	}
}
