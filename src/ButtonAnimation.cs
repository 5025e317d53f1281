/*
 * Scales a UI element with DOTween in response to pointer events. While enabled, an object named
 * btn_start loops an idle pulse. Pressing plays the click sound, stops any running tweens and
 * squeezes the element to 0.9. Leaving bounces it back to 1. Disabling resets the scale and stops
 * every tween. The idle pulse only restarts when the object is enabled again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮动画适用用场景：当挂在遮罩上的时候要是不绘制也会点击，要是绘制图片则没有此问题。文字没有此问题。
/// </summary>
public class ButtonAnimation : EventTrigger
{    
    /// <summary>
    /// Set only by PlayIdleAnimation, so elements not named btn_start never store a sequence here.
    /// </summary>
    Sequence seqIdle;

    private void OnEnable()
    {
        // The idle pulse depends on the exact GameObject name; renaming the object turns it off.
        if (gameObject.name == "btn_start")
        {
            PlayIdleAnimation();
        }
    }

    private void OnDisable()
    {
        // Resets the scale so the element is at rest if it is enabled again mid-tween.
        transform.localScale = Vector2.one;
        ClearAnimation();
    }

    void PlayIdleAnimation()
    {
        ClearAnimation();
        seqIdle = DOTween.Sequence();
        // One cycle takes 2 seconds: the scale grows 1 to 1.1 over 1 s, then shrinks back over 1
        // s.
        seqIdle.Append(transform.DOScale(new Vector2(1.1f, 1.1f), 1f).SetEase(Ease.OutSine));
        seqIdle.Append(transform.DOScale(new Vector2(1f, 1f), 1f).SetEase(Ease.InSine));
        // -1 repeats the cycle forever, until ClearAnimation kills it.
        seqIdle.SetLoops(-1);
    }

    public override void OnPointerDown(PointerEventData data)
    {
        Singleton<Sound>.Instance.PlayEffect("click");
        ClearAnimation();
        // Starts the squeeze from full size rather than from wherever the idle pulse left off.
        transform.localScale = Vector2.one;
        Sequence seq = DOTween.Sequence();
        // Dips to 0.85 in 0.1 s, then settles at 0.9 in 0.08 s and stays there until the pointer
        // exits.
        seq.Append(transform.DOScale(new Vector2(0.85f, 0.85f), 0.1f));
        seq.Append(transform.DOScale(new Vector2(0.9f, 0.9f), 0.08f));       

    }

    public override void OnPointerExit(PointerEventData data)
    {
        // Does not kill running tweens first. It overshoots to 1.1, undershoots to 0.95 and
        // settles at 1, taking 0.2 s in total.
        Sequence seq = DOTween.Sequence();        
        seq.Append(transform.DOScale(new Vector2(1.1f, 1.1f), 0.1f));
        seq.Append(transform.DOScale(new Vector2(0.95f, 0.95f), 0.06f));
        seq.Append(transform.DOScale(new Vector2(1f, 1f), 0.04f));
    }

    public override void OnPointerClick(PointerEventData data)
    {
        
    }

    public void ClearAnimation()
    {
        // This kills the tweens made on this transform, not the sequences that nest them.
        DOTween.Kill(transform);
        seqIdle.Kill();
    }
}
