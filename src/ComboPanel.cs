using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Combo counter: pops in with each new marble in the run's color and fades out when the run ends.
/// </summary>
public class ComboPanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup comboCG;
    [SerializeField] private Text comboCountTxt;

    public void SetComboText(int count, Color comboColor)
    {
        comboCG.DOKill();
        comboCG.alpha = 1f;
        comboCountTxt.text = count.ToString();
        comboCountTxt.color = comboColor;

        comboCountTxt.transform.DOKill();
        comboCountTxt.transform.localScale = Vector3.one * 1.4f;
        comboCountTxt.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        comboCG.DOKill();
        comboCG.DOFade(0f, 0.3f);
    }
}
