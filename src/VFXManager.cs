/*
 * Each effect loads a prefab by name from the effects folder and instantiates it. PlayUIVFX places
 * the effect at an offset from a transform and destroys it after one second. PlayUIMovingVFX flies
 * the effect to a target over 0.8 s, then pays and saves the coins.
 */
using DG.Tweening;
using UnityEngine;

public class VFXManager : Singleton<VFXManager>
{
    public void PlayUIVFX(string name, Transform at, Transform parent, float scale, float x, float y)
    {
        GameObject go = Instantiate(Resources.Load(Consts.Path_VFX + name)) as GameObject;
        go.transform.SetParent(parent);
        // The offset is added in world space to the anchor's position.
        go.transform.position = at.position + new Vector3(x, y, 0);
        go.transform.localScale = Vector3.one * scale;
        Destroy(go, 1f);
    }

    // The coins are paid and saved when the effect reaches `to`.
    public void PlayUIMovingVFX(string name, Transform to, Transform from, int amount)
    {
        GameObject go = Instantiate(Resources.Load(Consts.Path_VFX + name)) as GameObject;
        // When `to` has no parent, the effect goes under this manager instead.
        go.transform.SetParent(to.parent != null ? to.parent : transform);
        go.transform.position = from.position;
        go.transform.localScale = Vector3.one;
        go.transform.DOMove(to.position, 0.8f).OnComplete(() =>
        {
            Destroy(go);
            UI.Instance.globalPage.UpdateCoin(amount);
            // Saves whatever DataManager.Coin holds after UpdateCoin has run.
            Saver.SaveCoin(DataManager.Coin);
        });
    }
}
