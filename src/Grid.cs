/*
 * One level cell. Removing its item hides the "item" child and reports the eat to LevelManager.
 * OnBump squashes the cell to 85% and springs it back.
 */
using DG.Tweening;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public int Row, Col;
    public bool hasItem;

    public void OnRemoveItem()
    {
        // The guard makes a cell count only once toward level progress.
        if (!hasItem)
        {
            return;
        }
        hasItem = false;
        transform.Find("item").gameObject.SetActive(false);
        LevelManager.Instance.OnEatItem();
    }

    public void OnBump()
    {
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOScale(Vector3.one * 0.85f, 0.05f));
        s.Append(transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack));
    }
}
