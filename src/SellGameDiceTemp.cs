using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Die of the shell game: a rarity face with the relic it holds; the relic icon starts hidden and
/// SellGameTemp pops it in.
/// </summary>
public class SellGameDiceTemp : MonoBehaviour
{
    [SerializeField] private Image sgDiceImg;
    [SerializeField] private Image sgRelicImg;
    [SerializeField] private ParticleSystem sgDiceEff;

    public Image SGRelicImg => sgRelicImg;
    public ParticleSystem SGDiceEff => sgDiceEff;
    public RelicSO SelectRelicSO { get; private set; }

    public void SetDice(Sprite diceSprite, RelicSO relic)
    {
        SelectRelicSO = relic;
        sgDiceImg.sprite = diceSprite;
        sgRelicImg.sprite = relic.SpawnSprite;
        sgRelicImg.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The picked die flashes and its relic grows.
    /// </summary>
    public void SelectDice()
    {
        sgDiceEff.Play();
        sgRelicImg.transform.DOScale(1.3f, 0.3f).SetEase(Ease.OutBack);
    }
}
