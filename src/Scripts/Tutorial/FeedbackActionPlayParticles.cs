using UnityEngine;
using UnityEngine.EventSystems;

public class FeedbackActionPlayParticles : MonoBehaviour, IFeedbackAction {

	public ParticleSystem particles;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		particles.Play ();
    }
}
