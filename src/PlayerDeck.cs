/*
 * Holds the player's deck as an ordered list of DeckData entries, added and removed one at a time
 * and queried by SO, type, rarity or upgrade state. Each query returns a new list built by ToList,
 * so changing it leaves the deck untouched, while DeckList is a read-only view of the live list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerDeck
{
    readonly List<DeckData> deckList = new List<DeckData>();

    public IReadOnlyList<DeckData> DeckList => deckList;

    public DeckData AddDeck(SpawnableSO so, int reinforceLevel = 0)
    {
        // This overload gives the entry a null instance id.
        var newDeck = new DeckData(so, reinforceLevel, null);
        deckList.Add(newDeck);

        return newDeck;
    }

    public DeckData AddDeck(SpawnableSO so, int reinforceLevel, string instanceId)
    {
        DeckData newDeck = new DeckData(so, reinforceLevel, instanceId);
        deckList.Add(newDeck);

        return newDeck;
    }

    public bool RemoveDeck(DeckData card)
    {
        // Only the first entry equal to card is removed; a miss logs a warning and returns false.
        bool removed = deckList.Remove(card);
        if (!removed)
            Debug.LogWarning("덱 제거 실패: " + card.SO.DisplayName + "을(를) 찾을 수 없습니다.");

        return removed;
    }

    public List<DeckData> GetScrollDecks()
    {
        return deckList.Where(c => c.SO is ScrollSO).ToList();
    }

    public List<DeckData> GetDecksExcludeCertianRarity(SpawnableSO so, eObjectRarity Rarity)
    {
        return deckList.Where(c => c.SO.Rarity != Rarity).ToList();
    }

    public List<DeckData> GetUpgradeableDecks()
    {
        return deckList.Where(c => c.CanUpgrade).ToList();
    }

    public List<DeckData> GetDecksOfType(SpawnableSO so)
    {
        return deckList.Where(c => c.SO == so).ToList();
    }

    public List<DeckData> GetRemovableScrollDecks()
    {
        return deckList.Where(deck => deck.SO is ScrollSO scrollSO && scrollSO.IsRemovable).ToList();
    }

    public int CountOf(SpawnableSO so)
    {
        return deckList.Count(c => c.SO == so);
    }

    public void Clear()
    {
        deckList.Clear();
    }
}
