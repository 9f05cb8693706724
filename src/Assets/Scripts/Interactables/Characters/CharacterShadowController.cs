/*
 * Hides the character's shadow while the character is touched. It shows the shadow again, with a
 * short scale tween, once the character rests on a surface-layer collider at about that collider's
 * height. The character must also be free of a captor and placed in a location. Start hides the
 * shadow, so it first appears only after a qualifying collision.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterShadowController : TouchEvent
{
    public GameObject shadowTransform;
    CharacterProperty characterProperty;
    /// <summary>
    /// Physics layer index compared against the touching collider's layer.
    /// </summary>
    const int surfaceLayerNum = 14;
    bool isTouching;

    public Vector3 shadowScale = Vector3.one;

    bool isShowingShadow = true;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        SetShadow(false);
        isTouching = true;
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData = null)
    {
        isTouching = false;
        return false;
    }

    //Torna a sombra do personagem visivel
    public void SetShadow(bool newShadowState)
    {
        if (newShadowState)
        {
            shadowTransform.SetActive(true);

            shadowTransform.transform.DOScale(shadowScale, .2f).SetEase(Ease.OutExpo);
        }
        else
        {
            shadowTransform.SetActive(false);
            shadowTransform.transform.DOKill();
            // Resets scale to 0.4 so the next show tweens up from there to shadowScale.
            shadowTransform.transform.localScale = new Vector3(.4f, .4f, .4f);
        }

        isShowingShadow = newShadowState;
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        if (!isShowingShadow && !isTouching)
        {
            if (characterProperty.characterCaptor == null)
            {
                if (characterProperty.characterLocation != null)
                {
                    // Only a 0.2-unit band around the collider object's y qualifies; with a
                    // surface at y = 1, positions strictly between 0.9 and 1.1 pass.
                    float normalRangeHigh = collisionInfo.transform.position.y + 0.1f;
                    float normalRangeBottom = collisionInfo.transform.position.y - 0.1f;

                    if (collisionInfo.collider.gameObject.layer == surfaceLayerNum)
                    {
                        if (transform.position.y < normalRangeHigh)
                        {
                            if (transform.position.y > normalRangeBottom)
                            {
                                SetShadow(true);
                            }
                        }
                    }
                }
            }
        }
    }

    private void Start()
    {
        characterProperty = GetComponent<CharacterProperty>();
        SetShadow(false);
    }
}
