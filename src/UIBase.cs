/*
 * Gives pages DOTween scale helpers: ShowPannel pops a transform to full scale with OutBack,
 * HidePannel shrinks it to zero with InBack without deactivating it, and ShowTurnPannel activates
 * it, pops it, then shrinks it after the given duration.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIBase : MonoBehaviour
{
    private float showPannelTime = 0.2f;
    private float hidePannelTIme = 0.2f;
    private void ShowPage()
    {
        gameObject.SetActive(true);
    }

    private void HidePage()
    {
        gameObject.SetActive(false);
    }

    public void ShowTurnPannel(Transform t, float duration)
    {
        t.gameObject.SetActive(true);
        ShowPannel(t);
        // The coroutine runs on this component, so disabling it stops the delayed hide.
        StartCoroutine(IEHidePannel(t, duration));
    }

    private IEnumerator IEHidePannel(Transform t, float duration)
    {
        yield return new WaitForSeconds(duration);
        HidePannel(t);
    }

    public void ShowPannel(Transform t)
    {
        t.DOScale(Vector2.one, showPannelTime).SetEase(Ease.OutBack);
    } 

    public void HidePannel(Transform t)
    {
        t.DOScale(Vector2.zero, hidePannelTIme).SetEase(Ease.InBack);
    }
}
