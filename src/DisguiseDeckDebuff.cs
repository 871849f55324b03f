/*
 * Makes a scroll look like another card from the player's deck. On enable it picks a random deck
 * entry and copies that entry's background, line, icon, colours and outline onto its own renderers
 * at the parent scroll's scales. It also points the parent's description hover to a popup naming
 * the disguised card. Dissolving swaps the renderers to the dissolve material and then triggers
 * the animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DisguiseDeckDebuff : DeckDebuff
{
    protected List<Description> descList = new List<Description>();

    [SerializeField] private SpriteRenderer backgroundSpriteRenderer;
    [SerializeField] private SpriteRenderer lineSpriteRenderer;
    [SerializeField] private SpriteRenderer iconSpriteRenderer;

    private DeckData selectDeckData;

    protected void OnEnable()
    {
        base.OnEnable();
        Disguise();

        deckDebuffManager.ParentScroll.DescHandler.SetDescAction(SetDescItemList);
    }

    public void Disguise()
    {
        var filteredDeckList = new List<DeckData>();
        filteredDeckList.AddRange(SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList);
        // Entries with the parent scroll's own ID are dropped so another card is chosen whenever
        // one exists; e.g. 4 entries with one match leave 3, and Random.Range(0, 3) picks index 0,
        // 1 or 2 because the int upper bound is exclusive.
        filteredDeckList.RemoveAll(x => x.SO.ID == deckDebuffManager.ParentScroll.ScrollSO.ID);
        if (filteredDeckList == null || filteredDeckList.Count == 0)
            selectDeckData = deckDebuffManager.ParentScroll.DeckData;
        else
            selectDeckData = filteredDeckList[UnityEngine.Random.Range(0, filteredDeckList.Count)];

        ScrollVisualSO visualData;
        // Both casts require the chosen entry's SO to be a ScrollSO; a CustomVisual on it takes
        // precedence over the rarity-based visual.
        if (((ScrollSO)selectDeckData.SO).CustomVisual)
            visualData = ((ScrollSO)selectDeckData.SO).CustomVisual;
        else
            visualData = deckDebuffManager.ScrollVisual.GetVisualSO(selectDeckData.SO.Rarity);

        backgroundSpriteRenderer.sprite = visualData.BgSprite;
        iconSpriteRenderer.sprite = selectDeckData.SO.SpawnSprite;

        iconSpriteRenderer.color = visualData.IconColor;
        lineSpriteRenderer.color = visualData.LineColor;
        lineSpriteRenderer.sprite = selectDeckData.IsUpgraded ? visualData.UpgradedLineSprite : visualData.BasiclineSprite;

        // The outline material is instantiated per disguise, so raising its alpha for upgraded
        // cards changes only this copy and not the shared asset.
        Material newMat = Instantiate(visualData.OutlineMat);
        if (selectDeckData.IsUpgraded)
        {
            Color newColor = newMat.GetColor("_OutlineColor");
            newColor.a = visualData.UpgradeLineColorIntensity;
            newMat.SetColor("_OutlineColor", newColor);
        }

        backgroundSpriteRenderer.material = newMat;
        lineSpriteRenderer.material = defaultMat;
        iconSpriteRenderer.material = defaultMat;

        backgroundSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.BgSpriteRenderer.transform.localScale;
        lineSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.LineSpriteRenderer.transform.localScale;
        iconSpriteRenderer.transform.localScale = deckDebuffManager.ParentScroll.SpawnSpriteRenderer.transform.localScale;
        descList = deckDebuffManager.ParentScroll.GetDescItemList();
    }

    protected void SetDescItemList()
    {
        descList.Clear();

        // The name follows the disguised card, but the ' +' suffix and effect level follow the
        // parent scroll's effective upgrade level.
        string cardName = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{selectDeckData.SO.ID}");
        bool isUpgraded = deckDebuffManager.ParentScroll.ScrollInfo.EffectiveUpgradeLevel > 0;

        string displayName = cardName + (isUpgraded ? " +" : "");

        descList.Add(new Description(displayName, selectDeckData.SO.EffectDesc(deckDebuffManager.ParentScroll.ScrollInfo.EffectiveUpgradeLevel), null));

        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenDescriptionPopup(deckDebuffManager.ParentScroll.DescHandler, transform, descList);
    }

    protected override void DissolveAnim()
    {
        // Without a renderer or animator there is nothing to animate, so the object is just
        // deactivated.
        if (debuffSpriteRenderer == null || animator == null)
        {
            gameObject.SetActive(false);
            return;
        }
        debuffSpriteRenderer.material = dissolveMat;
        lineSpriteRenderer.material = dissolveMat;
        iconSpriteRenderer.material = dissolveMat;
        animator.SetTrigger("Dissolve");
    }
}
