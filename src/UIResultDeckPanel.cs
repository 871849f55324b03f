/*
 * Shows the player's deck on the result screen as one entry per distinct scroll ID and upgrade
 * flag. Each entry gets its copy count, highest upgrade level and a rarity-based visual. Spawned
 * entries are tracked so that a rebuild destroys them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIResultDeckPanel : MonoBehaviour
{
    [Header("UI 설정")]
    [SerializeField] private GameObject talismanItemPrefab; 
    [SerializeField] private Transform contentParent;
    [SerializeField] private UIScrollVisual scrollVisual;
    
    private List<GameObject> spawnedItems = new List<GameObject>();

    private void Start()
    {
        ShowDeckList(); 
    }

    public void ShowDeckList()
    {
        ClearPanel(); 
        
        var deckList = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList;

        if (deckList == null || deckList.Count == 0)
        {
            Debug.Log("표시할 부적이 없습니다.");
            return;
        }

        // Grouping on both ID and IsUpgraded splits upgraded copies from plain ones, e.g. two
        // plain copies and one upgraded copy of a scroll show as two entries with counts 2 and 1.
        var groupedDecks = deckList
            .GroupBy(deckData => new { ScrollID = deckData.SO.ID, IsUpgraded = deckData.IsUpgraded });

        foreach (var group in groupedDecks)
        {
            int totalCount = group.Count();
            
            // The first copy only supplies the scroll data and rarity, which are the same across
            // the group.
            DeckData targetDeckForVisual = group.First(); 
            
            int maxUpgradeLevel = group.Max(d => d.UpgradeLevel);

            ScrollVisualSO visualSO = scrollVisual.GetVisualSO(targetDeckForVisual.SO.Rarity); 

            GameObject newItemObj = Instantiate(talismanItemPrefab, contentParent);
            UIResultDeckItem itemUI = newItemObj.GetComponent<UIResultDeckItem>();
            
            itemUI.Setup(targetDeckForVisual.SO, totalCount, maxUpgradeLevel, visualSO);

            spawnedItems.Add(newItemObj);
        }
    }

    private void ClearPanel()
    {
        foreach (var item in spawnedItems)
        {
            Destroy(item);
        }
        spawnedItems.Clear();
    }
}
