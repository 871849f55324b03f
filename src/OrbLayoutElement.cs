/*
 * Fills a UI orb from a deck entry: the background sprite is chosen by rarity, the icon uses the
 * entry's spawn sprite, and the colours come from the visual data.
 */
using System;
using AYellowpaper.SerializedCollections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class OrbLayoutElement : MonoBehaviour
{
    [SerializeField] private Image orb_bg;
    [SerializeField] private Image orb_outline;
    [SerializeField] private Image orb_icon;
    [SerializeField] private SerializedDictionary<eObjectRarity, Sprite> bgSprites;
    [SerializeField] private Sprite[] outlineSprites;

    public void SetOrb(DeckData deckData, ScrollVisualSO visualData)
    {
        orb_bg.sprite = bgSprites[deckData.SO.Rarity];
        orb_icon.sprite = deckData.SO.SpawnSprite;
        orb_icon.color = visualData.IconColor;

        // Convert.ToInt32 maps a non-upgraded entry to index 0 and an upgraded one to 1, so
        // outlineSprites needs two entries.
        orb_outline.sprite = outlineSprites[Convert.ToInt32(deckData.IsUpgraded)];
        orb_outline.color = visualData.LineColor;
    }
}
