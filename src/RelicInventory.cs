/*
 * Builds the relic bar by asking the relic manager for every runtime relic and instantiating one
 * icon prefab per relic under the content parent. Each icon is set up and linked to its relic's
 * effect so the effect can drive it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelicInventory : MonoBehaviour
{
    // 전역 유물 시스템
    [SerializeField] private RelicManager relicMgr;
    public RelicManager RelicMgr => relicMgr;
    
    // 유물 UI 관련
    [SerializeField] private GameObject relicIconPrefab;
    [SerializeField] private Transform contentParent;

    void Start()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        // Clearing first keeps a refresh from duplicating icons; Destroy takes effect at end of
        // frame, so old and new icons coexist briefly.
        ClearAll();
        ShowRelics();
    }

    private void CreateRelicIcon(RuntimeRelic relic)
    {
        GameObject relicIconObj = Instantiate(relicIconPrefab, contentParent);
        RelicItem relicItem = relicIconObj.GetComponent<RelicItem>();
        
        relicItem.Setup(relic); 
        relic.Effect.LinkUI(relicItem); 
    }
    
    public void ShowRelics()
    {
        List<RuntimeRelic> relicList = relicMgr.GetAllRuntimeRelics();
        if (relicList.Count == 0) return;

        foreach (var relic in relicList)
        {
            CreateRelicIcon(relic);
        }
    }
    
    /// <summary>
    /// Appends a single icon without clearing, so the relic should not already be shown.
    /// </summary>
    public void AddNewRelic(RuntimeRelic newRelic)
    {
        CreateRelicIcon(newRelic);
    }

    private void ClearAll()
    {
        foreach (Transform child in contentParent)
        {
            Destroy(child.gameObject);
        }
    }
}
