/*
 * Collects scroll pickups of one rarity into a streak of pooled marbles shown on a combo panel,
 * and turns a streak that reaches three into a combo effect. SetCurrentEntity subscribes
 * OnComboEvent to the entity's scroll collector, and each event spawns a marble. A rarity change
 * or an explicit ClearCombo ends the streak. A streak of three or more runs MoveToCenter, which
 * gathers the marbles, builds an effect from the rarity's ScrollSO and hands it back to the same
 * collector; shorter streaks are despawned.
 */
using LeanPool = Lean.Pool.LeanPool;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using Sirenix.Utilities;
using UnityEngine;
public struct ComboData
{
    public eObjectRarity rarity;
    public GameObject comboMarble;

    public ComboData(eObjectRarity rarity, GameObject comboMarble)
    {
        this.rarity = rarity;
        this.comboMarble = comboMarble;
    }
}

public class ComboSystem : MonoBehaviour
{
    [SerializeField] private ComboFX comboMarblePrefab;
    [SerializeField] private ComboPanel comboPanel;

    [SerializeField] private Ease moveEase;

    [SerializeField] private SerializedDictionary<eObjectRarity, ScrollSO> comboSODict;

    [Header("<Scroll Visual SO>")]
    [SerializeField] private UIScrollVisual scrollVisual;

    private List<ComboFX> currentComboFx = new List<ComboFX>();

    private int minComboCount = 3;
    private float moveTime = 0.5f;

    private Entity curEntity;

    private eObjectRarity? currentRarity = null;

    /// <summary>
    /// Reports the streak's rarity, which is null when no streak is running, and its marble count.
    /// </summary>
    public (eObjectRarity? type, int count) Current => (currentRarity, currentComboFx.Count);

    private void Awake()
    {
        ClearCombo();
    }

    public void SetCurrentEntity(Entity entity)
    {
        // Any previous entity is unsubscribed first, so only one collector feeds this system; an
        // entity without a ScrollCollector leaves the system unregistered.
        if (curEntity != null)
        {
            ClearCurrentEntity();
        }
        if (!entity.ScrollCollector) return;

        curEntity = entity;
        entity.ScrollCollector.onScrollCollected += OnComboEvent;
        Debug.Log($"{curEntity.name} 콤보시스템 등록");
    }

    public void ClearCurrentEntity()
    {
        if (curEntity == null || !curEntity.ScrollCollector) return;

        if (curEntity != null)
        {
            Debug.Log($"{curEntity.name} 콤보시스템 해제");
            curEntity.ScrollCollector.onScrollCollected -= OnComboEvent;
            curEntity = null;
        }
    }

    public void OnComboEvent(CollectedScroll collectedScroll)
    {
        eObjectRarity scrollRarity = collectedScroll.scrollSO.Rarity;
        Vector3 scrollPos = collectedScroll.collectedPos;

        // A new rarity ends the current streak through ClearCombo before a fresh one starts: three
        // pickups of one rarity followed by one of another fire the first combo, and the new
        // streak starts at count 1.
        if (currentRarity == null)
        {
            currentRarity = scrollRarity;
        }
        else if (currentRarity != scrollRarity)
        {
            ClearCombo();
            currentRarity = scrollRarity;
        }

        ComboFX comboMarble = SpawnMarble(scrollRarity, scrollPos);
        currentComboFx.Add(comboMarble);

        comboPanel.SetComboText(currentComboFx.Count, scrollVisual.GetVisualSO(scrollRarity).ComboColor);
        Debug.Log($"{currentRarity} {currentComboFx.Count} 콤보!");
    }

    public void ClearCombo()
    {
        if (!currentComboFx.IsNullOrEmpty())
        {
            if (currentComboFx.Count >= minComboCount)
            {
                // MoveToCenter copies the marble list before its first yield, so the Clear just
                // below does not empty the marbles it animates.
                StartCoroutine(MoveToCenter(currentRarity, currentComboFx));
            }
            else
            {
                DespawnMarbles(currentComboFx);
            }
        }
        currentComboFx.Clear();
        currentRarity = null;
        comboPanel.Hide();
    }

    #region Behavior

    private IEnumerator MoveToCenter(eObjectRarity? rarity, List<ComboFX> marbles)
    {
        ScrollSO comboSO;
        // Only the first level-0 effect of a clone of the rarity's ScrollSO is used, and it must
        // implement IComboEffect; a missing dictionary entry or a non-combo effect ends the
        // coroutine.
        comboSODict.TryGetValue((eObjectRarity)rarity, out comboSO);
        if (comboSO == null) yield break;

        ScrollSO cloneSO = comboSO.Clone() as ScrollSO;

        BaseDeckEffect effect = cloneSO.GetEffectsByLevel(0)[0];
        IComboEffect comboEffect = effect as IComboEffect;
        if (comboEffect == null) yield break;

        List<ComboFX> copyList = marbles.ToList();

        // The marbles meet at the mean of their x and y positions with z at 0: marbles at (0,0),
        // (2,0) and (4,3) meet at (2,1,0).
        float centerX = copyList.Average(p => p.transform.position.x);
        float centerY = copyList.Average(p => p.transform.position.y);

        Vector3 centerPoint = new Vector3(centerX, centerY, 0);
        foreach (var marble in copyList)
        {
            marble.gameObject.transform
                .DOMove(centerPoint, moveTime)
                .SetEase(moveEase);
        }

        // The effect gets the marble count before the move ends; after moveTime the marbles are
        // despawned and the clone is collected at the center through the current entity's
        // collector.
        comboEffect.Init(curEntity, cloneSO, copyList.Count);

        yield return new WaitForSeconds(moveTime);

        DespawnMarbles(copyList);

        curEntity.ScrollCollector.Collect((eObjectRarity)rarity, cloneSO, centerPoint, GetDescItemList(cloneSO), comboEffect);
    }

    #endregion

    #region MBAction
    public ComboFX SpawnMarble(eObjectRarity rarity, Vector3 spawnPos)
    {
        ComboFX mbItem = LeanPool.Spawn(comboMarblePrefab, spawnPos, Quaternion.identity, transform);
        // The marble is named before it is added to currentComboFx, so the first marble of a
        // streak ends in 1.
        mbItem.name = $"{rarity} {currentComboFx.Count + 1}";

        ScrollVisualSO visualSO = scrollVisual.GetVisualSO(rarity);

        mbItem.SetData(visualSO.ComboColor);
        return mbItem;
    }

    private void DespawnMarbles(List<ComboFX> marbles)
    {
        marbles.ForEach(MB =>
        {
            LeanPool.Despawn(MB.gameObject);
        });
    }

    public List<Description> GetDescItemList(ScrollSO comboSO)
    {
        List<Description> descList = new List<Description>();

        string effectName = LocalizationManager.GetTranslation($"DeckName/Name_{comboSO.ID}");
        bool isUpgraded = false;
        // isUpgraded is fixed to false, so the localized name never gets the plus suffix.
        string tripleNameStr = effectName + (isUpgraded ? " +" : "");
        descList.Add(new Description(tripleNameStr, comboSO.EffectDesc(0), null));

        return descList;
    }

    #endregion
}
