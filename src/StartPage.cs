/*
 * Fades the start page out through the base class and scrolls its background texture left,
 * continuously in time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartPage : BaseUI
{
    private Image rend;
    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }

    void Start()
    {
        rend = transform.Find("bg").GetComponent<Image>();
    }
    float scrollSpeed = -1;
    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
