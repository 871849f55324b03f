using Coffee.UIEffects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One cup of the shell game. It covers a relic die, dips while the cups are mixed, and once the
/// mix is finished it glows under the pointer and reports a click to SellGameTemp.
/// </summary>
public class SellGameCupTemp : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Button sgCupBtn;
    [SerializeField] private UIEffect sgCupEff;
    [SerializeField] private ParticleSystem sgCupEnterEff;

    /// <summary>
    /// True only while a cup may be picked; SellGameTemp sets it after the mix and clears it on a pick.
    /// </summary>
    public bool isFinish;
    public System.Action<SellGameCupTemp> onClickAction;

    public Button SGCupBtn => sgCupBtn;
    public UIEffect SGCupEff => sgCupEff;
    public ParticleSystem SGCupEnterEff => sgCupEnterEff;
    public SellGameDiceTemp SGCupDiceDataTemp { get; private set; }

    private void Awake()
    {
        sgCupBtn.onClick.AddListener(OnClickCup);
    }

    public void SetCup(SellGameDiceTemp dice)
    {
        SGCupDiceDataTemp = dice;
    }

    public void MixCup()
    {
        isFinish = false;
        sgCupEff.shadowFade = 0f;
        transform.DOScale(0.9f, 0.2f).SetEase(Ease.OutSine);
    }

    public void FinishCup()
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isFinish) return;
        sgCupEff.shadowFade = 1f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isFinish) return;
        sgCupEff.shadowFade = 0f;
    }

    private void OnClickCup()
    {
        if (!isFinish) return;
        onClickAction?.Invoke(this);
    }
}
