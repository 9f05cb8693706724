/*
 * Drives the full-version purchase screen. While enabled, it loops a colour-and-scale pulse on a
 * particle image. It also slides the screen group in from above or back out, and every frame it
 * scrolls two screenshot strips leftward with wraparound. EmitParticle and ResetTweener share the
 * tweener fields, so each new pulse first kills the previous one. A purchase is requested only
 * through the parental gate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuyFullVersionController : MonoBehaviour {


	#region Inspector Variables

	public RectTransform fullVersionScreenGroup;

	public Image Background;

	public Image ParticleImage;

	public RectTransform ParticleTransform;

	public Text buyButtonText;

	[Header ("Screenshots Slides")]
	[Space (12)]
	public RectTransform screenshotsGroup1;
	public RectTransform screenshotsGroup2;

	/// <summary>
	/// Handles to the running pulse tweens, kept so ResetTweener can kill them before a restart or
	/// on disable.
	/// </summary>
	Tweener fadeTweener, color1Tweener, color2Tweener, color3Tweener, color4Tweener, color5Tweener, scaleTweener;

	int actualScreenshot;
	bool isMovingScreenshot;

	public Color Color1 = Color.yellow;
	public Color Color2 = Color.green;
	public Color Color3 = Color.cyan;
	public Color Color4 = Color.magenta;
	public Color Color5 = Color.red;

	#endregion

	void OnEnable(){
		EmitParticle ();	
	}

	void OnDisable(){
	
		ResetTweener ();
	
	}

	void EmitParticle(){
	
		ResetTweener ();
	
		// The zero duration snaps to Color1. Each later colour starts 0.2 s after the last and
		// lasts 0.4 s, so the fades overlap. The 1.5 s scale tween ends by calling EmitParticle
		// again, giving an endless loop.
		color1Tweener = ParticleImage.DOColor (Color1, 0f);
		color2Tweener = ParticleImage.DOColor (Color2, 0.4f).SetDelay (0.4f);
		color3Tweener = ParticleImage.DOColor (Color3, 0.4f).SetDelay (0.6f);
		color4Tweener = ParticleImage.DOColor (Color4, 0.4f).SetDelay (0.8f);
		color5Tweener = ParticleImage.DOColor (Color5, 0.4f).SetDelay (1.0f);

		scaleTweener = ParticleTransform.DOScale (new Vector3 (1.35f, 1.5f, 1f), 1.5f).SetEase (Ease.OutQuint)
			.OnComplete (EmitParticle);
	
	}

	void ResetTweener(){
	
		if (color1Tweener != null)
			color1Tweener.Kill (false); 
		if (color2Tweener != null)
			color2Tweener.Kill (false); 
		if (color3Tweener != null)
			color3Tweener.Kill (false); 
		if (color4Tweener != null)
			color4Tweener.Kill (false); 
		if (color5Tweener != null)
			color5Tweener.Kill (false); 

		if (scaleTweener != null)
			scaleTweener.Kill (false); 
		
		// Restores the starting scale, so every pulse grows from (1, 0.74) to (1.35, 1.5).
		ParticleTransform.localScale = new Vector3 (1f, 0.74f, 1f);

	}

	public void OnBuyFullVersionTap(){
		
		// The purchase call is the callback, so it runs only when the gate invokes it.
		UIController.instance.parentalGate.Show ("Full Version", () => {
			
			GameManager.instance.storeKit.BuyProductID (GameManager.instance.appDefinition.inAppId);

		});
	}

	public void ShowBuyFullVersionScreen(){

		buyButtonText.text = GameManager.instance.storeKit.GetProductPrice(GameManager.instance.appDefinition.inAppId);

		GameUIManager.instance.lockFullVersion.lockTransform.gameObject.SetActive (false);
		GameUIManager.instance.lockFullVersion.circleTransform.gameObject.SetActive (false);

		GameUIManager.instance.HideBackLocationButton ();

		// Starts 2000 units above and slides to 0 in 0.5 s; HideBuyFullVersionScreen slides it
		// back to 2000.
		fullVersionScreenGroup.anchoredPosition = new Vector2 (0,2000f);
		fullVersionScreenGroup.transform.DOLocalMoveY(0f, 0.5f).SetEase (Ease.InOutQuad);


	}

	public void HideBuyFullVersionScreen(){
	
		GameUIManager.instance.lockFullVersion.lockTransform.gameObject.SetActive (true);
		GameUIManager.instance.lockFullVersion.circleTransform.gameObject.SetActive (true);

		fullVersionScreenGroup.transform.DOLocalMoveY(2000f, 0.5f).SetEase (Ease.InOutQuad).OnComplete(() => {

			// The back button is shown again only if the current location has one.
			if (SceneNavigationController.instance.actualLocation.backLocationNavigationButton != null){
				GameUIManager.instance.ShowBackLocationButton ();
			}

			GameUIManager.instance.lockFullVersion.lockTransform.gameObject.SetActive (true);
			GameUIManager.instance.lockFullVersion.circleTransform.gameObject.SetActive (true);

			fullVersionScreenGroup.gameObject.SetActive(false);
		});

	}




	void Update(){

		screenshotsGroup1.transform.Translate (Vector3.left);

		// Wraps the strip back to x = 0 once it has scrolled past -2672.4; the second strip moves
		// 1.6 times as far per frame.
		if (screenshotsGroup1.anchoredPosition.x <= -2672.4f)
			screenshotsGroup1.anchoredPosition = new Vector2 (0, 156f);


		screenshotsGroup2.transform.Translate (Vector3.left * 1.6f);

		if (screenshotsGroup2.anchoredPosition.x <= -2672.4f)
			screenshotsGroup2.anchoredPosition = new Vector2 (0, -156f);
	}


}
