/*
 * Shows one deck entry in a removal or reroll list. Setup sets sprites and colors from the scroll
 * visual asset and, in Reroll mode, fills the description object. AnimateIn grows the entry from
 * zero with an OutBack overshoot. The two Play methods pair a sound with particle bursts for a
 * change or a removal.
 */
using Coffee.UIEffects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RemoveDeckSlotItem : MonoBehaviour
{
    [SerializeField] private Image             bgImg;
    [SerializeField] private Image             iconImg;
    [SerializeField] private Image             lineImg;
    
    [SerializeField] private ParticleSystem    changeParticle;
    [SerializeField] private ParticleSystem    removeParticle;
    [SerializeField] private ParticleSystem    changeResultParticle;
    public GameObject deckImgObject;

    [SerializeField] private DescriptionObject changeDeckDescObj;
    [SerializeField] private AudioClip changeSnd;
    [SerializeField] private AudioClip removeSnd;

    [SerializeField] private UIEffect[]        uiEffects;
    
    public void Setup(DeckData deckData, ScrollVisualSO visualData, DeckListMode mode)
    {
        // With no visual asset nothing is set, not even the icon sprite that comes from deckData.
        if (visualData != null)
        {
            iconImg.sprite = deckData.SO.SpawnSprite;
            bgImg.sprite   = visualData.BgSprite;
            iconImg.color  = visualData.IconColor;
            lineImg.sprite = deckData.IsUpgraded ? visualData.UpgradedLineSprite : visualData.BasiclineSprite;
            lineImg.color  = visualData.LineColor;
        }

        // Only Reroll mode fills the description; other modes leave it as it was.
        if (mode == DeckListMode.Reroll)
        {
            SetDescriptionData(deckData);
        }
    }

    public void AnimateIn(float duration)
    {
        // Resetting to zero makes every call replay the full pop.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, duration)
                 .SetEase(Ease.OutBack);
    }
    
    public void PlayChangeParticle()
    {
        AudioController.PlaySound(changeSnd, 1f);
        if (changeParticle != null) changeParticle.Play();
        if (changeResultParticle != null) changeResultParticle.Play();
    }

    public void PlayRemoveParticle()
    {
        AudioController.PlaySound(removeSnd, 1.2f);
        if (removeParticle != null) removeParticle.Play();
    }
    
    private void SetDescriptionData(DeckData deckData)
    {
        string name = "";
        string desc = "";
        // The name is looked up by deck ID; the description is taken from the asset as is, without
        // a lookup.
        name = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{deckData.SO.ID}");
        desc = deckData.SO.Description;
        
        changeDeckDescObj.Setup(new Description(name, desc, null));
    }
}
