/*
 * World-space version of the UI orb: it sets three SpriteRenderers the same way and keeps the
 * visual data it was given so it can be read later.
 */
using System;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.UI;

public class OrbObject : MonoBehaviour
{
    [SerializeField] private SpriteRenderer orb_bg;
    [SerializeField] private SpriteRenderer orb_outline;
    [SerializeField] private SpriteRenderer orb_icon;
    [SerializeField] private SerializedDictionary<eObjectRarity, Sprite> bgSprites;
    [SerializeField] private Sprite[] outlineSprites;

    public ScrollVisualSO VisualData { get; private set; }

    public void SetOrb(DeckData deckData, ScrollVisualSO visualData)
    {
        VisualData = visualData;

        // The rarity needs an entry in bgSprites, and outlineSprites needs indices 0 and 1 for the
        // upgraded state.
        orb_bg.sprite = bgSprites[deckData.SO.Rarity];
        orb_icon.sprite = deckData.SO.SpawnSprite;
        orb_icon.color = visualData.IconColor;

        orb_outline.sprite = outlineSprites[Convert.ToInt32(deckData.IsUpgraded)];
        orb_outline.color = visualData.LineColor;
    }
}
