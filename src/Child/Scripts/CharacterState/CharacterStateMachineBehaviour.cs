/*
 * Attached to animator states, it reacts each time the state is entered. It sets the character's
 * eyes from three flags checked in order (normal, then smile, then surprise), and turns a
 * normal-eyes request into smile eyes while the controller is in SeatedHappy or LyingDownHappy, so
 * happy states survive pose animations. It then plays an optional clip, only once 2 seconds have
 * passed since the level loaded, and invokes an optional event. The CharacterProperty is looked up
 * from the animator's parents on first entry and cached.
 */
using UnityEngine;
using UnityEngine.Events;
using CalviLioKit;

public class CharacterStateMachineBehaviour : StateMachineBehaviour {
    [SerializeField]
    public AudioClip onEnterStateClip;

    public UnityEvent onEnterStateEvent;

    public bool showNormalEyes;
    public bool showSmileEyes;
    public bool showSurpriseEyes;

    CharacterProperty character;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (character == null)
            character = animator.transform.GetComponentInParent<CharacterProperty>();

        // If all eyes are false then do not show Eyes at all
        if (showNormalEyes) {
            // Show Eyes Normal
            if (character.stateController.characterState == CharacterState.LyingDownHappy || 
                character.stateController.characterState == CharacterState.SeatedHappy) {
                // Show Character Happy Eyes
                character.stateController.ShowEyesSmile();
            } else { 
                // Show Character Normal Eyes
                character.stateController.ShowEyesNormal();
            }
        } else if (showSmileEyes) {
            // Show Eyes Smile
            character.stateController.ShowEyesSmile();
        } else if (showSurpriseEyes) {
            // Show Eyes Suprise
            character.stateController.ShowEyesSurprise();
        }

        if (onEnterStateClip != null && Time.timeSinceLevelLoad > 2f) {
            Singleton<GameManager>.instance.soundKit.PlayClip(onEnterStateClip);
        }

        if (onEnterStateEvent != null) {
            onEnterStateEvent.Invoke();
        }
	}
}
