/*
 * Drives a health readout and spawns floating damage numbers that pop in from zero scale, rise,
 * and destroy themselves after half a second.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    // 血量文字
    public Text health;

    // 血条
    public Image fill;
    public void Init()
    {
    }

    public void UpdateHealth(int currentHP, int maxHP)
    {
        health.text = currentHP.ToString();
        // The float cast avoids integer division: 30 of 100 gives 0.3 instead of 0.
        fill.fillAmount = (float)currentHP / maxHP;
    }

    public void FloatingNumber(int damageAmount)
    {
        GameObject hud_damageNum = Instantiate(Resources.Load("UI/hud_damage", typeof(GameObject))) as GameObject;
        hud_damageNum.GetComponent<Text>().text = damageAmount.ToString();
        hud_damageNum.transform.SetParent(this.transform);
        // Set after parenting so the number starts at the HUD's own origin.
        hud_damageNum.transform.localPosition = Vector2.zero;
        hud_damageNum.transform.DOLocalMoveY(2f, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            EndFloatingText(hud_damageNum);
        });
        hud_damageNum.transform.DOScale(Vector2.zero, 0.3f).From().SetEase(Ease.OutBack);
    }

    void EndFloatingText(GameObject go)
    {
        Destroy(go);
    }
}
