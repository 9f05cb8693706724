/*
 * A tappable robot vacuum that wanders until its object is disabled. Each leg is a 2-second linear
 * move to the Front transform, followed by a random new heading for Destination. Touching a
 * "Boundary" trigger turns it back by roughly a half turn. A tap kills all tweens and switches
 * between a start animation that leads into wandering and a stop animation. Every movement step
 * first checks that the object is still active and, if not, cancels everything through Sleep.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class CleaningRobot : MonoBehaviour, IFeedbackAction
{
    public Transform Robot;
    public Transform Neon;
    public Transform Destination;
    public Transform Front;
    public ParticleSystem dustParticles;

    // Audio
    [Space(12)]
    [Header("AudioClips")]
    public AudioClip onRobotOnClip;
    public AudioClip onRobotOffClip;

    private bool isActive = false;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        OnTapOnRobot();
    }

    private void OnTapOnRobot()
    {
        // Killing tweens first stops any move in progress, so stopping actually halts the robot
        // and starting never doubles the motion.
        CancelTweens();

        if (isActive)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.cleaningRobotOff);
            StopCleaning();
        }
        else
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.cleaningRobotOn);
            StartCleaning();
        }
    }

    private void StartCleaning()
    {
        isActive = true;
        // Timeline: squash 0 to 0.1 s, hop up and stretch 0.1 to 0.2 s, fall back 0.2 to 0.4 s,
        // then an elastic return to normal size.
        Robot.DOScale(new Vector3(1.1f, 0.8f, 1.1f), 0.1f).SetEase(Ease.InOutSine);
        Robot.DOLocalMoveY(0.2f, 0.1f).SetEase(Ease.OutExpo).SetDelay(0.1f);
        Robot.DOScale(new Vector3(0.8f, 1.2f, 0.8f), 0.1f).SetDelay(0.1f);
        Robot.DOLocalMoveY(0f, 0.2f).SetDelay(0.2f).SetEase(Ease.InExpo);
        Robot.DOScale(Vector3.one, 0.5f).SetDelay(0.4f).SetEase(Ease.OutElastic);
        // Scaling the root to its own current size works only as a 0.5-second timer before
        // wandering begins.
        transform.DOScale(Vector3.one, 0.5f).OnComplete(() => AnimateToDirection());
    }

    private void StopCleaning()
    {
        isActive = false;
        dustParticles.Stop();
        Robot.DOScale(new Vector3(1.1f, 0.7f, 1.1f), 0.1f).SetEase(Ease.OutExpo);
        Robot.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).SetDelay(0.1f);
        // Rotates the light a quarter turn as the switch-off cue.
        Neon.DOLocalRotate(new Vector3(0f, 90f, 0f), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Boundary")
        {
            CancelTweens();
            HitAnimation();
        }
    }

    private void HitAnimation()
    {
        if (!gameObject.activeInHierarchy)
        {
            Sleep();
            return;
        }

        // Adds 140 to 220 degrees of yaw: a random value of 0.5 gives 180, a straight reversal.
        Destination.transform.rotation = Quaternion.Euler(Destination.transform.rotation.eulerAngles + new Vector3(0f, 140f + Random.value * 80f, 0f));
        AnimateToDirection();
    }

    private void OnArrival()
    {
        if (!gameObject.activeInHierarchy)
        {
            Sleep();
            return;
        }

        // After a normal arrival the heading is fully random rather than relative to the old one.
        Destination.transform.rotation = Quaternion.Euler(new Vector3(0f, Random.value * 360f, 0f));
        AnimateToDirection();
    }

    private void AnimateToDirection()
    {
        // Dust starts before the active check, so it can begin even when the robot then goes to
        // sleep.
        dustParticles.Play();

        if (!gameObject.activeInHierarchy)
        {
            Sleep();
            return;
        }

        // OnArrival chains the next leg, so movement loops until tweens are killed.
        transform.DOMove(Front.position, 2f, false).SetEase(Ease.Linear).OnComplete(() => OnArrival());
        Neon.DOLocalRotate(new Vector3(0f, 360f, 0f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
    }

    private void Sleep()
    {
        isActive = false;
        CancelTweens();
    }

    private void CancelTweens()
    {
        Robot.DOKill();
        Neon.DOKill();
        Destination.DOKill();
        transform.DOKill();
    }

    private void OnEnable()
    {
        // The robot starts wandering as soon as it is enabled, without a tap or the start
        // animation.
        isActive = true;
        OnArrival();
    }

    private void OnDisable()
    {
        dustParticles.Stop();
        CancelTweens();
        // Returns the robot to a fixed start spot so each enable begins from the same place.
        transform.localPosition = new Vector3(0f, 0f, -1f);
    }

}
