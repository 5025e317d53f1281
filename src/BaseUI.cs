using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overloads taking a Transform use SetUpdate(true) so the fade still runs while time is scaled
/// to zero, as on the pause panel.
/// </summary>
public class BaseUI : MonoBehaviour {
    public void FadeInCanvasGroup(float duration = 0.3f)
    {
        gameObject.SetActive(true);
        // Needs a CanvasGroup on this object; a fade still running is killed and alpha reset first,
        // so every fade-in starts from clear and no earlier fade-out turns the object off.
        var cg = GetComponent<CanvasGroup>();
        DOTween.Kill(cg);
        cg.alpha = 0;
        cg.DOFade(1, duration);


    }

    public void FadeOutCanvasGroup(float duration = 0.3f)
    {
        // The object is turned off only after the fade ends; fading in again before then kills it.
        GetComponent<CanvasGroup>(). DOFade(0, duration).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void FadeInCanvasGroup(Transform t,float duration = 0.3f)
    {
        t.gameObject.SetActive(true);
        var cg = t.GetComponent<CanvasGroup>();
        DOTween.Kill(cg);
        cg.alpha = 0;
        cg.DOFade(1, duration).SetUpdate(true);


    }

    public void FadeOutCanvasGroup(Transform t, float duration = 0.3f)
    {
        t.GetComponent<CanvasGroup>().DOFade(0, duration).SetUpdate(true).OnComplete(() =>
         {
             t.gameObject.SetActive(false);
         });
    }

    public void OpenPolicyPage()
    {
        Application.OpenURL("https://policy.example/privacypolicy");
    }
}
