/*
 * Tracks the scrolls an entity collects and shows each one as a deck item in a UI layout.
 * Collecting spawns a pooled deck item, records a CollectedScroll and rebuilds the layout so the
 * item's slot is known. It then animates the item's orb from the pickup position into that slot,
 * and isMoved turns true only when the tween completes. Scrolls are taken in list order through
 * GetFirstCollectedScroll, and SortCollectedScrolls moves scrolls that carry an ApplyFirstEffect
 * to the front with a jump animation.
 */
using DG.Tweening;
using Lean.Pool;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-pickup record: the deck item shown for it, whether it has been used, whether its orb has
/// finished flying in, plus its bonuses and pickup position.
/// </summary>
public class CollectedScroll
{
    public ScrollSO scrollSO;
    public UIPlayerDeckItem orbObject;
    public bool isUsed;
    public bool isMoved;

    public int extraDamage;
    public int extraShield;
    public Vector3 collectedPos;

    public DeckData DeckData { get; set; }
    public int EffectiveUpgradeLevel { get; set; }
}

public class ScrollCollector : MonoBehaviour
{
    public delegate void ScrollCollectedHandler(CollectedScroll collectedScroll);
    public event ScrollCollectedHandler onScrollCollected;
    public UIPlayerDeckItem OrbPrefab => orbPrefab;
    public Entity Owner { get; private set; }
    public List<CollectedScroll> CollectedScrolls { get; private set; } = new List<CollectedScroll>();
    public int TotalCollectCount => CollectedScrolls.Count;
    /// <summary>
    /// True when every orb has landed, and also true for an empty list.
    /// </summary>
    public bool IsFinishedDeckMove => !CollectedScrolls.Any(x => x.isMoved == false);
    /// <summary>
    /// False for an empty list.
    /// </summary>
    public bool HasUsableScrolls => CollectedScrolls.Any(x => x.isUsed == false);

    [SerializeField] private Transform layoutParent;
    [SerializeField] private UIPlayerDeckItem orbPrefab;

    [Header("Collect Animation")]
    [SerializeField] private AnimationCurve moveCurve;
    [SerializeField] private float moveDuration = 0.5f;

    public void Setup(Entity owner)
    {
        Owner = owner;
    }

    public void Clear()
    {
        foreach (var collectedScroll in CollectedScrolls)
        {
            // Skips used entries, whose deck items are not despawned by this method.
            if (!collectedScroll.isUsed)
                collectedScroll.orbObject.DeSpawn(0f);
        }

        CollectedScrolls.Clear();
    }

    public void Collect(Scroll scroll)
    {
        var deckItem = LeanPool.Spawn(orbPrefab, layoutParent);
        deckItem.Orb.gameObject.SetActive(false);
        // The displayed deck data is rebuilt with the scroll's effective upgrade level, while the
        // record keeps the scroll's own DeckData.
        var scrollDeckData = new DeckData(scroll.DeckData.SO, scroll.ScrollInfo.EffectiveUpgradeLevel);
        deckItem.SetPlayerDeck(scrollDeckData, scroll.VisualSO, scroll.GetDescItemList(), null);
        AudioController.PlaySound(AudioController.Sounds.getScroll);
        // extraDamage and extraShield are amplify minus weaken; e.g. an amplify bonus of 3 and a
        // weaken of 1 give +2.
        var collectedScroll = new CollectedScroll()
        {
            DeckData = scroll.DeckData,
            orbObject = deckItem,
            scrollSO = scroll.ScrollSO,
            EffectiveUpgradeLevel = scroll.ScrollInfo.EffectiveUpgradeLevel,
            isUsed = false,
            isMoved = false,
            extraDamage = scroll.GetAmplifyBonus() - scroll.GetWeakensDamage(),
            extraShield = scroll.GetAmplifyShield() - scroll.GetWeakensShield(),
            collectedPos = scroll.transform.position
        };

        CollectedScrolls.Add(collectedScroll);

        // Listeners run before the layout rebuild and the fly-in, so isMoved is still false when
        // they see the record.
        onScrollCollected?.Invoke(collectedScroll);

        // GridLayoutGroup 갱신
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutParent.GetComponent<RectTransform>());

        // deckItemRect를 layoutParent에 넣기 전, Orb를 월드 좌표로 이동시키기 위해 로컬 좌표로 변환
        var deckItemRect = deckItem.GetComponent<RectTransform>();
        // localPosition is set while the orb is still under the deck item, and SetParent keeps
        // world position by default, so the orb stays at the scroll's spot after it moves under
        // layoutParent.
        Vector3 localPos = deckItemRect.InverseTransformPoint(scroll.transform.position);
        deckItem.Orb.localPosition = localPos;
        deckItem.Orb.SetParent(layoutParent); // Orb를 layoutParent 하위로 설정

        deckItem.Orb.gameObject.SetActive(true);

        // The target is the deck item's localPosition in layoutParent, which is only correct
        // because the layout was rebuilt above; on completion the orb goes back under its item,
        // centred, and the scene scroll is destroyed.
        MoveToTarget(deckItem.Orb.gameObject, deckItemRect.localPosition, () =>
        {
            deckItem.Orb.transform.SetParent(deckItemRect); // Orb를 deckItemRect 하위로 재배치
            deckItem.Orb.localPosition = Vector3.zero; // Orb 중심 위치 초기화
            collectedScroll.isMoved = true;
            scroll.Destory();
        });
    }

    /// <summary>
    /// Combo variant of the same flow, starting from a spawn position: upgrade level is fixed at 1,
    /// there are no bonuses, no event is raised and there is no scene object to destroy.
    /// </summary>
    public void Collect(eObjectRarity rarity, ScrollSO comboSO, Vector3 spawnPos, List<Description> desc, IComboEffect comboEffect)
    {
        var deckItem = LeanPool.Spawn(orbPrefab, layoutParent);
        deckItem.Orb.gameObject.SetActive(false);

        var scrollDeckData = new DeckData(comboSO);
        deckItem.SetPlayerDeck(scrollDeckData, ScrollSpawner.instance.GetVisualSO(rarity), desc, comboEffect);
        AudioController.PlaySound(AudioController.Sounds.getScroll);

        var collectedScroll = new CollectedScroll()
        {
            DeckData = scrollDeckData,
            orbObject = deckItem,
            scrollSO = comboSO,
            EffectiveUpgradeLevel = 1,
            isUsed = false,
            isMoved = false,
            extraDamage = 0,
            extraShield = 0,
            collectedPos = spawnPos
        };

        CollectedScrolls.Add(collectedScroll);

        // GridLayoutGroup 갱신
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutParent.GetComponent<RectTransform>());

        // deckItemRect를 layoutParent에 넣기 전, Orb를 월드 좌표로 이동시키기 위해 로컬 좌표로 변환
        var deckItemRect = deckItem.GetComponent<RectTransform>();
        Vector3 localPos = deckItemRect.InverseTransformPoint(spawnPos); // 스크롤 스폰 위치를 변환
        deckItem.Orb.localPosition = localPos;
        deckItem.Orb.SetParent(layoutParent); // Orb를 layoutParent 하위로 설정
                
        deckItem.Orb.gameObject.SetActive(true);

        MoveToTarget(deckItem.Orb.gameObject, deckItemRect.localPosition, () =>
        {
            deckItem.Orb.transform.SetParent(deckItemRect); // Orb를 deckItemRect 하위로 재배치
            deckItem.Orb.localPosition = Vector3.zero; // Orb 중심 위치 초기화
            collectedScroll.isMoved = true;
        });
    }

    private void MoveToTarget(GameObject orb, Vector3 targetPos, System.Action onComplete)
    {
        // The tween uses DOAnchorPos, so targetPos is read as the orb RectTransform's anchored
        // position, and moveCurve sets the easing.
        Sequence sequence = DOTween.Sequence();

        RectTransform orbRectTransform = orb.GetComponent<RectTransform>();
        sequence.Append(
            orbRectTransform.DOAnchorPos(targetPos, moveDuration)
                .SetEase(moveCurve)
        ).OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }

    public void GetFirstCollectedScroll(out CollectedScroll collectedScroll)
    {
        // First throws if no unused scroll remains; HasUsableScrolls reports that case.
        collectedScroll = CollectedScrolls.First(x => !x.isUsed);

        if (collectedScroll.orbObject)
            collectedScroll.orbObject.UsePlayerDeck();
    }

    /// <summary>
    /// Reads effects at DeckData.UpgradeLevel, counts used and unused scrolls alike, and returns
    /// false for zero matches or for two or more.
    /// </summary>
    public bool IsOnlyOneAttackScroll()
    {
        // 조건을 만족하는 주문을 카운트하여 1이면 조건을 만족하는 주문이 하나임
        return CollectedScrolls.Count(collected =>
            collected.scrollSO.GetEffectsByLevel(collected.DeckData.UpgradeLevel).Any(effect => effect is AttackEffect)
        ) == 1;
    }

    public void SortCollectedScrolls()
    {
        // Priority is judged at each scroll's effective upgrade level, and ToList fixes the set
        // before the main list is reordered.
        var priorityScrolls = CollectedScrolls.Where(scroll => scroll.scrollSO.GetEffectsByLevel(scroll.EffectiveUpgradeLevel).Any(effect => effect is ApplyFirstEffect)).ToList();

        if (priorityScrolls.Count > 0)
        {
            Dictionary<UIPlayerDeckItem, Vector3> startPosDic = new Dictionary<UIPlayerDeckItem, Vector3>();
            Dictionary<UIPlayerDeckItem, Vector3> endPosDic = new Dictionary<UIPlayerDeckItem, Vector3>();

            // World positions are recorded before reordering, so moved items can start from where
            // they were.
            foreach (var collected in CollectedScrolls)
                startPosDic[collected.orbObject] = collected.orbObject.transform.position;

            // Priority scrolls move to the front and keep their relative order; e.g. [A, P1, B,
            // P2] becomes [P1, P2, A, B].
            CollectedScrolls.RemoveAll(scroll => priorityScrolls.Contains(scroll));
            CollectedScrolls.InsertRange(0, priorityScrolls);

            // Sibling order is set to match list order, so the layout places items in the same
            // sequence.
            foreach (var collect in CollectedScrolls)
                collect.orbObject.transform.SetAsLastSibling();

            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutParent.GetComponent<RectTransform>());

            foreach (var collected in CollectedScrolls)
                endPosDic[collected.orbObject] = collected.orbObject.transform.position;

            // Only priority items are animated; the others snap to their new slots during the
            // rebuild.
            foreach (var item in priorityScrolls)
            {
                UIPlayerDeckItem deckItem = item.orbObject;
                var layoutElement = deckItem.GetComponent<LayoutElement>();
                if (layoutElement != null)
                {
                    // Dotween 처럼 move을 조작할 때는, Layout을 무시하도록 설정
                    layoutElement.ignoreLayout = true;
                }

                // The item is put back at its old position after the rebuild moved it, then jumps
                // with height 0.5 over 0.4 seconds to its new spot.
                deckItem.transform.position = startPosDic[deckItem];
                deckItem.transform.DOJump(endPosDic[deckItem], 0.5f, 1, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    // 타겟 위치에 안착하면 다시 Layout을 따르도록 설정 변경
                    if (layoutElement != null)
                    {
                        layoutElement.ignoreLayout = false;
                    }
                });
            }
        }
    }
}
