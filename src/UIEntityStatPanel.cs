using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An entity's health bar with its power and shield badges; each badge pops in when first gained,
/// swells on a rise, shrinks on a drop and hides at zero.
/// </summary>
public class UIEntityStatPanel : MonoBehaviour
{
    [SerializeField] private HealthBar statHealthBar;

    [Header("힘")]
    [SerializeField] private GameObject powerObj;
    [SerializeField] private Text powerTxt;

    [Header("보호막")]
    [SerializeField] private GameObject shieldObj;
    [SerializeField] private Text shieldTxt;

    public HealthBar StatHealthBar => statHealthBar;

    public void ShowPower(int value) => PulseStat(powerObj, powerTxt, value, 0f);
    public void BuffPower(int value) => PulseStat(powerObj, powerTxt, value, 1.3f);
    public void WeakenPower(int value) => PulseStat(powerObj, powerTxt, value, 0.7f);
    public void HidePower() => powerObj.SetActive(false);

    public void ShowShield(int value) => PulseStat(shieldObj, shieldTxt, value, 0f);
    public void BuffShield(int value) => PulseStat(shieldObj, shieldTxt, value, 1.3f);
    public void WeakenShield(int value) => PulseStat(shieldObj, shieldTxt, value, 0.7f);
    public void HideShield() => shieldObj.SetActive(false);

    /// <summary>
    /// The badge jumps to startScale and settles back to 1, from 0 when first shown, larger for a rise
    /// and smaller for a drop.
    /// </summary>
    private void PulseStat(GameObject obj, Text txt, int value, float startScale)
    {
        txt.text = value.ToString();
        obj.SetActive(true);
        obj.transform.DOKill();
        obj.transform.localScale = Vector3.one * startScale;
        obj.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }
}
