/*
 * Fades an Image from transparent to opaque, holds it for a second, fades it out and deactivates
 * the object. OnFadeInComplete runs after the fade in, and OnFadeOutComplete runs just before the
 * object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeInFadeOut : MonoBehaviour
{
    public float fadeInterval = 0.5f;

    public System.Action OnFadeInComplete, OnFadeOutComplete;

    public void FadeIn()
    {
        gameObject.SetActive(true);

        Image image = GetComponent<Image>();
        // Alpha is reset to zero first, so every FadeIn starts fully transparent whatever state an
        // earlier fade left.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);

        image.DOFade(1, fadeInterval).SetEase(Ease.Linear).OnComplete(()=>
        {
            // FadeOut is queued before OnFadeInComplete runs, so the fade out still follows if the
            // callback changes other state.
            FadeOut();

            if(OnFadeInComplete != null)
            {
                OnFadeInComplete();
            }
        });
    }

    void FadeOut()
    {
        gameObject.SetActive(true);

        Image image = GetComponent<Image>();
        image.DOFade(0, fadeInterval).SetDelay(1f).SetEase(Ease.Linear).OnComplete(()=>
        {
            if(OnFadeOutComplete != null)
            {
                OnFadeOutComplete();
            }

            gameObject.SetActive(false);
        });
    }
}
