/*
 * Toggles a sink faucet on click: running water plays particles and a looping water sound, and
 * turning it off stops both. A one-second lock ignores clicks in between. Disabling stops the
 * output without changing isRunningWater, so enabling again restores the running state without the
 * faucet clip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class HotelRoomSink : MonoBehaviour, IPointerClickHandler
{
	public Transform faucetView;

	public ParticleSystem waterParticles;

	[Space(12f)]
	[Header("Faucet AudioClips")]
	public AudioClip faucetClip;

	public AudioClip runningWaterClip;

	private AudioSource runningWaterSource;

	private bool isRunningWater;

	private bool isGameStarted;

	/// <summary>
	/// Starts true so the first click is accepted.
	/// </summary>
	private bool isFaucetReady = true;

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (isFaucetReady)
		{
			isFaucetReady = false;
			isRunningWater = !isRunningWater;
			SetFaucetParticlesAndSound();
			// Re-arms the faucet 1 s later; any click before then is dropped.
			DOVirtual.DelayedCall(1f, delegate
			{
				SetFaucetReady();
			});
		}
	}

	private void SetFaucetParticlesAndSound(bool isOnEnable = false)
	{
		if (isRunningWater)
		{
			waterParticles.Play();
			runningWaterSource = CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(runningWaterClip);
			runningWaterSource.loop = true;
		}
		else
		{
			waterParticles.Stop();
			if (runningWaterSource != null)
			{
				runningWaterSource.loop = false;
				runningWaterSource.Stop();
			}
		}
		// isGameStarted is set in Start, after the first OnEnable, and isOnEnable mutes later
		// re-enables, so the faucet clip plays only for clicks.
		if (isGameStarted && !isOnEnable)
		{
			CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(faucetClip);
		}
	}

	private void OnEnable()
	{
		SetFaucetParticlesAndSound(true);
	}

	private void OnDisable()
	{
		waterParticles.Stop();
		if (runningWaterSource != null)
		{
			runningWaterSource.loop = false;
			runningWaterSource.Stop();
		}
	}

	private void SetFaucetReady()
	{
		isFaucetReady = true;
	}

	private void Start()
	{
		isGameStarted = true;
	}
}
