/*
 * Shows the coin balance on a UI page and plays coin effects. Init reads the saved balance, the
 * UpdateCoin overloads show or add to DataManager.Coin, and ShowFloatingCoin spawns a short-lived
 * "+value" label at a world point's screen position.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class GlobalPage : MonoBehaviour {

    public TMP_Text coin;
    public Transform coinImage;

    public void Init()
    {
        coin.text = Saver.GetCoin().ToString();
        // Overwrites any inspector value, so coinImage becomes null if there is no "Coin/image"
        // child. InGamePage uses it as a coin VFX endpoint.
        coinImage = transform.Find("Coin/image");
    }

    public void UpdateCoin()
    {
        coin.text = DataManager.Coin.ToString();
    }

    public void UpdateCoin(int amount)
    {
        DataManager.Coin += amount;
        coin.text = DataManager.Coin.ToString();
        VFXManager.Instance.PlayUIVFX("coin", transform.Find("Coin"), transform, 40, 0, 10); 
    }


    #region floating number
    // 显示飞出去的金币
    public void ShowFloatingCoin(Vector3 position, Canvas c, int value)
    {
        RectTransform canvasRect = c.GetComponent<RectTransform>();
        // 世界转换为UGUi坐标
        Vector2 coinViewPos = Camera.main.WorldToViewportPoint(position);
        // Viewport coordinates run from 0 to 1, so scaling by the canvas size and subtracting half
        // gives an offset from the canvas centre: on a 1080 by 1920 canvas, viewport (0.75, 0.5)
        // becomes (270, 0).
        Vector2 coinUGUIPos = new Vector2(coinViewPos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, coinViewPos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        GameObject floatingNumGO = Instantiate(Resources.Load(Consts.Path_Prefab + "FloatingNum")) as GameObject;
        floatingNumGO.transform.SetParent(transform);
        RectTransform cRect = floatingNumGO.transform.GetComponent<RectTransform>();
        cRect.anchoredPosition = coinUGUIPos;
        floatingNumGO.transform.localScale = Vector3.zero;

        cRect.DOAnchorPosY(cRect.anchoredPosition.y + 50f, 1f);

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(floatingNumGO.transform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack));
        mySequence.Append(floatingNumGO.GetComponent<TMP_Text>().DOFade(0, 0.5f));
        floatingNumGO.GetComponent<TMP_Text>().text = "+" + value;
        // The 1 s rise runs alongside the 0.5 s pop-in followed by the 0.5 s fade, so the label is
        // destroyed as both finish.
        Destroy(floatingNumGO, 1f);
    }
    #endregion

}
