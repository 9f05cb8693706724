/*
 * Starts and stops the sponge's particle system when the sponge receiver asks.
 */
using UnityEngine;

public class SpongeParticles : MonoBehaviour
{
	public ParticleSystem particles;

	public void OnDraggingOverShower()
	{
		particles.Play();
	}

	public void OnDragEndOverShower()
	{
		particles.Stop();
	}
}
