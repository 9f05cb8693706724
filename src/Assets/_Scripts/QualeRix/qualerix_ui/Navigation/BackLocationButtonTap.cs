/*
 * Back arrow. A click taps the current location's back navigation button and fades the image out,
 * and enabling the object fades it back in. Each frame it also bobs vertically around its starting
 * y.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BackLocationButtonTap : MonoBehaviour, IPointerClickHandler {
 public Image buttonImage;
 private RectTransform arrowTransform;
 private float initPosY;
 public float amplitudeY = 0.02f;
 public float speedY = 4;

 void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
  CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.backLocationNavigationButton.NavigationButtonTapped();
  // Kills any running fades so that the pending enable fades cannot override the fade-out.
  buttonImage.DOKill();
  buttonImage.DOFade(0f, 0.3f).SetEase(Ease.OutQuint);
 }

 void OnEnable() {
  buttonImage.DOKill();

  Color clearBlack = buttonImage.color;
  clearBlack.a = 0f;
  buttonImage.color = clearBlack;

  // Fades to full alpha over 0.5 s, then to half alpha over 2 s once the first fade has finished.
  buttonImage.DOFade(1f, 0.5f).SetEase(Ease.OutQuad);
  buttonImage.DOFade(0.5f, 2f).SetEase(Ease.InOutQuad).SetDelay(0.5f);
 }

 void Start() {
  arrowTransform = GetComponent<RectTransform>();
  initPosY = arrowTransform.anchoredPosition.y;
 }

 void Update() {
  // Sine bob: with amplitude 0.02 and speed 4, y swings 0.02 either side of its start with a
  // period of about 1.57 s; x is always set to 0.
  float moveY = initPosY + amplitudeY * Mathf.Sin(speedY * Time.time);
  arrowTransform.anchoredPosition = new Vector2(0f, moveY);
 }
}
