/*
 * Runs the title screen's entrance and idle animations with DOTween. Start waits 2.3 seconds,
 * ignoring time scale, then clears firstShow and calls Show. Show resets every element to hidden
 * and then tweens the heart, hospital, stories and play button in at staggered delays. Once the
 * heart has scaled in, Pump keeps it breathing forever. Update adds a continuous sway on top of
 * these tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Manage the Title Animation presented during the showing content of the page
/// </summary>
public class GameTitleController : MonoBehaviour 
{
	/******* Inspector Components *******/
	public RectTransform heartTransform;
	public RectTransform centralHopsital;
	public RectTransform storiesTransform;
	public Image storiesImage;

	/******* Public *******/
	public Image buttonPlayImage;
	public RectTransform buttonPlayTransform;

	/// <summary>
	/// While true, Show only hides everything, so nothing animates in before Opening runs.
	/// </summary>
	private bool firstShow = true;

	public void Show()
	{
		ResetAll();

		gameObject.SetActive(true);

		if (firstShow) 
		{
			return;
		}
		
		// After a 0.2 s delay the heart grows to full size, and its completion starts the Pump
		// loop.
		heartTransform.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack).SetDelay (0.2f).OnComplete (Pump);
		centralHopsital.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack);
		storiesTransform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutQuad).SetDelay (0.5f);
		storiesTransform.DOLocalJump (new Vector3 (0, -220, 0), 20, 1, 0.4f).SetEase (Ease.OutQuad).SetDelay (0.5f);
		storiesImage.DOFade (1, 0.3f).SetEase (Ease.OutQuad).SetDelay (0.5f);
		buttonPlayImage.DOFade (1, 0.5f).SetEase (Ease.OutQuad).SetDelay (0.8f);
	}

	/// <summary>
	/// Killing the heart's tweens stops a running Pump chain, so showing again does not stack a
	/// second loop.
	/// </summary>
	private void ResetAll()
	{
		// Kill all active tweeners
		heartTransform.DOKill();

		centralHopsital.localScale = Vector3.zero;
		heartTransform.localScale = Vector3.zero;

		Color imageColor = storiesImage.color;
		imageColor.a = 0;
		storiesImage.color = imageColor;
		storiesTransform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);

		imageColor = buttonPlayImage.color;
		imageColor.a = 0;
		buttonPlayImage.color = imageColor;
	}

	/// <summary>
	/// Each call schedules its own next call, alternating squash and stretch every 0.5 s.
	/// </summary>
	private void Pump()
	{
		heartTransform.DOScale(new Vector3(1.02f, 0.98f, 1), 0.5f);
		heartTransform.DOScale (new Vector3 (0.98f, 1.02f, 1), 0.5f).SetDelay (0.5f).OnComplete (Pump);
	}

	void Update()
	{
		//Stories move
		float animRotation = 2f * Mathf.Sin(3 * Time.time);
		storiesTransform.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, animRotation));

		//AppTitle move
		float animMove = 70 + 6f * Mathf.Cos(1.5f * Time.time);
		// This overwrites the position every frame, bobbing between y 64 and 76.
		centralHopsital.transform.localPosition = new Vector3 (0, animMove, 0);

		//PlayButton move
		float animX = 1f + 0.020f * Mathf.Cos(8 * Time.time);
		// X and Y move in opposite directions, so the button squashes by up to 2 percent at 8
		// radians per second.
		float animY = 1f - 0.020f * Mathf.Cos(8 * Time.time);

		buttonPlayTransform.transform.localScale = new Vector3(animX, animY, 1);
	}

	private void Opening() 
	{
		firstShow = false;
		this.Show ();
	}

	void Start()
	{
		DOVirtual.DelayedCall (2.3f, this.Opening, true);
	}
}
