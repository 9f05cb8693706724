/*
 * When a feedback tap arrives, the scene's SceneSound changes the music.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class FeedbackActionChangeMusic : MonoBehaviour, IFeedbackAction
{
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        Singleton<SceneSound>.instance.ChangeMusic();
    }
}
