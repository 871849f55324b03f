/*
 * Keeps a deck of SpawnObjectInfo entries that move between a waiting list and a spawned list, and
 * places their prefabs at random non-overlapping points inside the SpawnZone. Setup fills the
 * waiting list and shuffles it. Each NewTurnStartEvent spawns waiting entries that are off
 * cooldown, and a dissolve callback later returns each one to waiting with its cooldown reset.
 * Spawn writes the new item into lastSpawnedItem, and callers read that field right after a
 * successful call. Obstacles, extra random scrolls, copies of deck scrolls, mass removal and the
 * water level are handled beside the deck cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.Utilities;
using UnityEngine;

public class ScrollSpawner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened spawner is the one other code reaches.
    /// </summary>
    public static ScrollSpawner instance;

    [Header("<스폰 영역>")]
    [SerializeField] private SpawnZone spawnZone;
    [SerializeField] private ParticleSystem fog;

    [Header("<방해물>")]
    [SerializeField] private SpawnableSO[] obstaclesSOs;
    /// <summary>
    /// Holds only obstacles from SpawnRandomObstacle, so the Extinction methods can pick them
    /// alongside scrolls. Each obstacle removes itself when it dissolves.
    /// </summary>
    private readonly List<SpawnableItem> spawnedObstacles = new();
    /// <summary>
    /// Spawn adds every item that is not a Scroll here, and removes it again only when no place is
    /// found for it.
    /// </summary>
    private readonly List<SpawnableItem> spawnedEnemyObs = new();
    [SerializeField] private Transform waterZone;
    [SerializeField] private ParticleSystem waterEff;
    [SerializeField] private ParticleSystem waterSparkleEff;
    [SerializeField] private AudioClip waterSnd;
    [SerializeField] private AudioClip waterSparkleSnd;

    [Header("<스폰 개수>")]
    [SerializeField] private int firstSpawnCount = 8;
    [SerializeField] private int respawnCount = 5;
    /// <summary>
    /// Passed to OnScrollSpawned subscribers, and stays true until EndInitialPhase is called.
    /// </summary>
    private bool isInitialPhase = true;

    [Header("<Spawnable 레이어 마스크>")]
    [SerializeField] private LayerMask layerMask;

    [Header("<스폰 최대 시도 횟수>")]
    [SerializeField] private int maxAttempts = 50;

    [Header("<Scroll Visual SO>")]
    [SerializeField] private UIScrollVisual scrollVisual;

    public static event Action<bool> OnScrollSpawned;
    public delegate void OnDeckStateChanged();
    public event OnDeckStateChanged OnDeckStateChangedHandler;

    private readonly List<SpawnObjectInfo> waitingSpawnList = new();
    private readonly List<SpawnObjectInfo> spawnedList = new();
    public List<SpawnObjectInfo> WaitingSpawnList => waitingSpawnList;

    /// <summary>
    /// Returns a filtered copy in waiting-list order. RequestSpawn loops over this copy while
    /// TrySpawnOne removes entries from the real waiting list.
    /// </summary>
    private List<SpawnObjectInfo> GetSpawnableList()
    {
        return waitingSpawnList.Where(card => !card.IsWaitingCooldown).ToList();
    }

    public List<SpawnObjectInfo> SpawnedList => spawnedList;
    public List<SpawnableItem> SpawnedEnemyObs => spawnedEnemyObs;
    public SpawnableItem LastSpawnedItem => lastSpawnedItem;

    public ScrollVisualSO GetVisualSO(eObjectRarity rarity)
    {
        return scrollVisual.GetVisualSO(rarity);
    }

    private void Awake()
    {
        instance = this;
        // The fog color is only taken from the current stage when a BattleSystem exists in the
        // scene.
        if (FindAnyObjectByType(typeof(BattleSystem)) != null)
        {
            var main = fog.main;
            main.startColor = SingletonPass<GameDataManager>.instance.currentStageSO.FogColor;
        }
    }

    public void SetZone()
    {
        spawnZone.SetStage();
    }

    public void EndInitialPhase()
    {
        isInitialPhase = false;
    }

    private void FirstSetup(DeckData deckData)
    {
        var info = new SpawnObjectInfo(deckData, 0);
        waitingSpawnList.Add(info);
    }

    public void Setup(IReadOnlyList<DeckData> DeckList)
    {
        foreach (var data in DeckList)
            FirstSetup(data);

        // Shuffling once here sets the order in which the deck first comes out; entries that
        // return later are appended at the end.
        waitingSpawnList.Shuffle();
    }

    /// <summary>
    /// Order matters here. Temporary upgrades are cleared only on waiting entries, before any of
    /// them spawn. Cooldowns tick after spawning, so an entry returned during the last turn is not
    /// spawned again in the same call. The curse count is taken after the new scrolls are out.
    /// </summary>
    public void NewTurnStartEvent(bool isFirst = false)
    {
        ResetTemporaryUpgradesInWaitingList();
        SpawnFromWaitingList(isFirst);
        UpdateCooldowns();
        SetCurseDeckCountForExpQuest();
    }

    private void UpdateCooldowns()
    {
        foreach (var info in waitingSpawnList) info.DecreaseCooldown();
        OnDeckStateChangedHandler?.Invoke();
    }

    private void SpawnFromWaitingList(bool isFirst = false)
    {
        AudioController.PlaySound(AudioController.Sounds.deckSpawn, 0.5f);

        // Example: respawnCount 5, a relic bonus of 1 and spawnDebuff 2 give RequestSpawn(4). On
        // the first turn the sum first passes through StartSpawnDeck, and the debuff still
        // applies.
        var baseCount = isFirst ? firstSpawnCount : respawnCount;

        var extraSpawnCount = 0;
        if (BattleSystem.instance != null && BattleSystem.instance.Player != null)
            extraSpawnCount = BattleSystem.instance.Player.RelicMgr.GetBonusSpawnCount();

        var requestCount = baseCount + extraSpawnCount;
        var actualSpawnCount = isFirst
            ? SingletonPass<GameDataManager>.instance.AbyssLevelManager.StartSpawnDeck(requestCount)
            : requestCount;

        RequestSpawn(actualSpawnCount - spawnDebuff);
    }

    public void RequestSpawn(int requestCount)
    {
        var spawnable = GetSpawnableList();

        // With nothing spawnable, no deck-changed notification is sent.
        if (spawnable.Count == 0)
        {
            Debug.LogWarning("스폰 가능한 덱이 없습니다.");
            return;
        }

        // With 3 spawnable entries and a request of 5, only 3 are tried. A zero or negative
        // request tries none but still notifies. An entry whose placement fails still uses up its
        // slot and stays waiting.
        var toSpawn = Mathf.Min(spawnable.Count, requestCount);

        for (int i = 0; i < toSpawn; i++)
            TrySpawnOne(spawnable[i]);

        NotifyDeckStateChanged();
    }

    /// <summary>
    /// Written by Spawn as soon as the prefab is instantiated. After a failed placement it refers
    /// to the destroyed object.
    /// </summary>
    SpawnableItem lastSpawnedItem;
    /// <summary>
    /// Increases only on successful placement, so each placed item gets a larger sorting-group
    /// value than the ones before it.
    /// </summary>
    int totalSpawnCount = 0;

    private void TrySpawnOne(SpawnObjectInfo selected)
    {
        if (selected == null)
        {
            Debug.LogWarning("스폰할 항목이 null입니다.");
            return;
        }

        if (Spawn(selected))
        {
            selected.CurrentItem = lastSpawnedItem;
            // The dissolve callback is what returns this entry to the waiting list, through
            // CompletedRemoveScroll.
            selected.CurrentItem.OnDissolved += () => CompletedRemoveScroll(selected);
            TransitionToSpawned(selected);
            OnScrollSpawned?.Invoke(isInitialPhase);
        }
    }

    public void SpawnRandomObstacle(int count)
    {
        // Also covers an unassigned array, so Random.Range is never called with an empty range.
        if (obstaclesSOs.IsNullOrEmpty()) return;

        for (var i = 0; i < count; i++)
        {
            var randValue = UnityEngine.Random.Range(0, obstaclesSOs.Length);
            var deckData = new DeckData(obstaclesSOs[randValue], 0);
            var spawnInfo = new SpawnObjectInfo(deckData, 0);

            // When no place was found the obstacle was destroyed, so it is not tracked.
            if (!Spawn(spawnInfo)) continue;

            // Copied into a local so the lambda removes this obstacle and not whatever
            // lastSpawnedItem points to later.
            var item = lastSpawnedItem;
            spawnedObstacles.Add(item);
            item.OnDissolved += () => spawnedObstacles.Remove(item);
        }
    }

    /// <summary>
    /// Instantiates under this transform and configures the item before placing it. Scrolls get the
    /// rarity visual, or their ScrollSO's CustomVisual when one is set; other items join
    /// spawnedEnemyObs. The item is deactivated before the location search. Returns false when
    /// FindValidLocation gave up, in which case the item has already been destroyed.
    /// </summary>
    public bool Spawn(SpawnObjectInfo info, Action triggerAction = null)
    {
        var data = info.DeckData;
        var prefab = data.SO.GetObject;

        var item = Instantiate(prefab, transform);
        lastSpawnedItem = item;
        if (item is Scroll card)
        {
            var visualSo = scrollVisual.GetVisualSO(data.SO.Rarity);

            var so = data.SO as ScrollSO;
            if (so.CustomVisual)
            {
                visualSo = so.CustomVisual;
            }

            // The wrapper lets triggerAction stay null without a check at call time.
            card.Setup(info, visualSo, triggerAction: () => { triggerAction?.Invoke(); });
        }
        else
        {
            item.Setup(data, onTriggerEvent: () => { triggerAction?.Invoke(); });
            spawnedEnemyObs.Add(item);
        }

        item.gameObject.SetActive(false);

        if (FindValidLocation(data.SO, item))
        {
            item.name = data.SO.DisplayName;
            item.SetSortingGroup(totalSpawnCount);
            totalSpawnCount++;


            return true;
        }

        // Undoes the enemy-list registration for an item that was destroyed during placement.
        spawnedEnemyObs.Remove(item);
        return false;
    }

    private void TransitionToSpawned(SpawnObjectInfo selected)
    {
        // 대기 리스트에서 제거 및 스폰 리스트로 이동
        if (waitingSpawnList.Contains(selected))
            waitingSpawnList.Remove(selected);
        if (!spawnedList.Contains(selected))
            spawnedList.Add(selected);
    }

    private void TransitionToWaiting(SpawnObjectInfo selected)
    {
        // 스폰 리스트에서 제거 및 대기 리스트로 이동
        if (spawnedList.Contains(selected))
            spawnedList.Remove(selected);

        // A scroll that comes back must wait out its cooldown again before GetSpawnableList offers
        // it.
        selected.ResetCoolDown();

        if (!waitingSpawnList.Contains(selected))
            waitingSpawnList.Add(selected);
    }

    /// <summary>
    /// Picks up to count random targets from spawned scrolls and obstacles together. Example: 4
    /// scrolls, 2 obstacles and count 3 give 3 random picks out of 6. Returns the DeckData of
    /// removed scrolls whose ScrollSO has TriggerOnRemoval. The lists themselves change only later,
    /// through the dissolve callbacks.
    /// </summary>
    public List<DeckData> ExtinctionScrolls(int count)
    {
        var deckDataListWithPublish = new List<DeckData>();

        var spawnedItems = new List<object>();
        spawnedItems.AddRange(spawnedList);
        spawnedItems.AddRange(spawnedObstacles);

        if (spawnedItems.Count == 0)
        {
            return new List<DeckData>();
        }

        var toRemove = Mathf.Min(count, spawnedItems.Count);

        // Sorting by a random key shuffles the combined list before Take.
        var shuffledAndTaken = spawnedItems
            .OrderBy(_ => UnityEngine.Random.value)
            .Take(toRemove)
            .ToList();

        foreach (var item in shuffledAndTaken)
        {
            if (item is SpawnObjectInfo info)
            {
                // A scroll entry without a live item still counts toward toRemove, but nothing
                // happens to it.
                if (info.CurrentItem != null)
                {
                    info.CurrentItem.SetSelfDestroy(true);
                    info.CurrentItem.DissolveAnim();

                    var so = info.DeckData.SO as ScrollSO;
                    if (so != null)
                    {
                        if (so.TriggerOnRemoval)
                        {
                            deckDataListWithPublish.Add(info.DeckData);
                        }
                    }
                }
            }
            else if (item is SpawnableItem spawnable)
            {
                spawnable.SetSelfDestroy(true);
                spawnable.DissolveAnim();
            }
        }

        return deckDataListWithPublish;
    }

    /// <summary>
    /// Same as ExtinctionScrolls, but applied to every spawned scroll and obstacle instead of a
    /// random subset.
    /// </summary>
    public List<DeckData> ExtinctionAllScrolls()
    {
        var deckDataListWithPublish = new List<DeckData>();

        var spawnedItems = new List<object>();
        spawnedItems.AddRange(spawnedList);
        spawnedItems.AddRange(spawnedObstacles);

        if (spawnedItems.Count == 0)
        {
            return new List<DeckData>();
        }

        // The loop runs over a copy, so dissolve callbacks that edit spawnedList or
        // spawnedObstacles do not disturb it.
        foreach (var item in spawnedItems)
        {
            if (item is SpawnObjectInfo info)
            {
                if (info.CurrentItem != null)
                {
                    info.CurrentItem.SetSelfDestroy(true);
                    info.CurrentItem.DissolveAnim();

                    var so = info.DeckData.SO as ScrollSO;
                    if (so != null)
                    {
                        if (so.TriggerOnRemoval)
                        {
                            deckDataListWithPublish.Add(info.DeckData);
                        }
                    }
                }
            }
            else if (item is SpawnableItem spawnable)
            {
                spawnable.SetSelfDestroy(true);
                spawnable.DissolveAnim();
            }
        }

        return deckDataListWithPublish;
    }

    /// <summary>
    /// Subscribed in TrySpawnOne to the item's OnDissolved. Clearing CurrentItem keeps the waiting
    /// entry from pointing at a removed object.
    /// </summary>
    public void CompletedRemoveScroll(SpawnObjectInfo selected)
    {
        selected.CurrentItem = null;
        TransitionToWaiting(selected);
    }

    /// <summary>
    /// The sum of baseSpawnDebuff and relicRespawnPenalty, subtracted from each turn's spawn
    /// request.
    /// </summary>
    private int spawnDebuff = 0;
    private int baseSpawnDebuff = 0;
    private int relicRespawnPenalty = 0;

    public void SetRespawnDebuff(int debuff)
    {
        baseSpawnDebuff = debuff;
        RecalculateTotalDebuff();
    }

    public void SetRelicRespawnReduction(int value)
    {
        relicRespawnPenalty = value;
        RecalculateTotalDebuff();
    }

    /// <summary>
    /// Sets the total as the relic penalty plus the base debuff.
    /// </summary>
    private void RecalculateTotalDebuff()
    {
        spawnDebuff = relicRespawnPenalty + baseSpawnDebuff;
    }

    public void NotifyDeckStateChanged()
    {
        OnDeckStateChangedHandler?.Invoke();
    }

    /// <summary>
    /// Keeps the highest number of Curse-rarity scrolls seen on the map at one time. A lower count
    /// never overwrites it.
    /// </summary>
    private void SetCurseDeckCountForExpQuest()
    {
        var currentCurseCount = 0;

        foreach (var spawnInfo in SpawnedList)
        {
            if (spawnInfo.DeckData.SO.Rarity == eObjectRarity.Curses)
            {
                currentCurseCount++;
            }
        }

        if (SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.curseCount < currentCurseCount)
        {
            SingletonPass<GameDataManager>.instance.stageProgressData.expQuestData.curseCount = currentCurseCount;
        }
    }

    // 맵 위에 있는 부적 강화
    public void UpgradeRandomSpawnedScrolls(int count)
    {
        // Only entries at base level, not yet temporarily upgraded, and with a live item qualify.
        // The upgrade lasts only until the entry is back in the waiting list at a turn start.
        var upgradableList = spawnedList
            .Where(info => info.DeckData.UpgradeLevel == 0 &&
                           info.TemporaryUpgradeLevel == 0 &&
                           info.CurrentItem != null)
            .ToList();

        if (upgradableList.Count == 0)
        {
            Debug.Log("강화할 수 있는 부적이 없습니다.");
            return;
        }

        var toUpgrade = Mathf.Min(count, upgradableList.Count);

        var selectedForUpgrade = upgradableList
            .OrderBy(_ => UnityEngine.Random.value)
            .Take(toUpgrade);

        foreach (var info in selectedForUpgrade)
        {
            info.AddTemporaryUpgrade();

            if (info.CurrentItem is Scroll scroll)
            {
                scroll.UpdateStatsAndVisuals(info);
            }
        }
    }

    private void ResetTemporaryUpgradesInWaitingList()
    {
        foreach (var info in waitingSpawnList)
        {
            info.ResetTemporaryUpgrade();
        }
    }

    /// <summary>
    /// Has no yield return, so the whole body runs on the first step of the iterator. These scrolls
    /// go into spawnedList but never into the waiting list: on dissolve they are simply dropped
    /// instead of returning to the deck.
    /// </summary>
    public IEnumerator SpawnRandomScrollsByType(int count, params eDeckType[] types)
    {
        var allScrolls = new List<ScrollSO>(SingletonPass<GameDataManager>.instance.ScrollSOList);
        allScrolls.AddRange(SingletonPass<GameDataManager>.instance.BaseScrollSOList);

        List<ScrollSO> filteredScrolls;
        // A null or empty type list means any scroll from both lists may be chosen.
        if (types == null || types.Length == 0)
        {
            filteredScrolls = allScrolls;
        }
        else
        {
            filteredScrolls = allScrolls
                .Where(s => types.Contains(s.DeckType))
                .ToList();
        }

        if (filteredScrolls.Count == 0)
        {
            Debug.LogWarning("스폰할 수 있는 타입의 부적이 없습니다. 요청 타입: " + string.Join(", ", types));
            yield break;
        }

        for (var i = 0; i < count; i++)
        {
            var randomScrollSO = filteredScrolls[UnityEngine.Random.Range(0, filteredScrolls.Count)];
            var deckData = new DeckData(randomScrollSO, 0);

            var spawnInfo = new SpawnObjectInfo(deckData, 0);

            var isSpawned = Spawn(spawnInfo);

            if (isSpawned)
            {
                var item = lastSpawnedItem;
                spawnInfo.CurrentItem = item;
                if (!spawnedList.Contains(spawnInfo))
                {
                    spawnedList.Add(spawnInfo);
                }

                item.OnDissolved += () =>
                {
                    if (spawnedList.Contains(spawnInfo))
                    {
                        spawnedList.Remove(spawnInfo);
                    }
                };
            }
        }
    }

    /// <summary>
    /// Each copy gets a new SpawnObjectInfo that shares the chosen deck entry's DeckData object.
    /// Like the random-type spawns, copies leave spawnedList on dissolve and never enter the
    /// waiting list.
    /// </summary>
    public IEnumerator SpawnCopiesOfPlayerDeckScrolls(int count)
    {
        IReadOnlyList<DeckData> playerDeckData = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList;

        if (playerDeckData.Count == 0)
        {
            Debug.LogWarning("복사할 수 있는 보유 부적이 없습니다.");
            yield break;
        }

        for (var i = 0; i < count; i++)
        {
            var selectedDeckData = playerDeckData[UnityEngine.Random.Range(0, playerDeckData.Count)];

            var copySpawnInfo = new SpawnObjectInfo(selectedDeckData, 0);

            var isSpawned = Spawn(copySpawnInfo);

            if (isSpawned)
            {
                var item = lastSpawnedItem;
                copySpawnInfo.CurrentItem = item;

                if (!spawnedList.Contains(copySpawnInfo))
                {
                    spawnedList.Add(copySpawnInfo);
                }

                item.OnDissolved += () =>
                {
                    if (spawnedList.Contains(copySpawnInfo))
                    {
                        spawnedList.Remove(copySpawnInfo);
                    }
                };
            }
        }
    }

    /// <summary>
    /// Each attempt draws a position, a random z rotation and a random scale. Items with SO ID -6
    /// are placed on the first attempt with no overlap test. Others are tested against layerMask,
    /// using a rotated box when the sprite shape info is a Vector2 and a circle radius when it is a
    /// float. Null or other shape info fails the attempt.
    /// </summary>
    private bool FindValidLocation(SpawnableSO spawnableSO, SpawnableItem spawnableObject)
    {
        var attempts = 0;

        while (attempts < maxAttempts)
        {
            Vector3 position;
            if (spawnableSO.ID == -3)
            {
                // The water zone's current Y scale is used as the fill fraction that caps the
                // height.
                position = spawnZone.RandomPositionWater(waterZone.transform.localScale.y);
            }
            else
            {
                position = spawnZone.RandomPosition();
            }

            var angle = UnityEngine.Random.Range(0f, 360f);
            var rotation = Quaternion.Euler(0f, 0f, angle);

            var scale = spawnableSO.GetRandomScale;

            if (spawnableSO.ID != -6)
            {
                var localSize = spawnableObject.GetSpriteShapeInfo();

                if (localSize != null)
                {
                    var isValid = false;
                    if (localSize is Vector2 originalSize)
                    {
                        isValid = IsValidLocation(position, originalSize * scale, angle);
                    }
                    else if (localSize is float originalScale)
                    {
                        isValid = IsValidLocation(position, originalScale * scale);
                    }

                    if (isValid)
                    {
                        spawnableObject.SetTransform(position, rotation, scale);

                        var currentScaleFactor = Vector3.one;

                        // Items with a non-negative ID get the abyss deck scale. Other negative
                        // IDs tween to Vector3.one.
                        if (spawnableSO.ID > -1)
                        {
                            currentScaleFactor = SingletonPass<GameDataManager>.instance.AbyssLevelManager.DeckScale();
                        }

                        spawnableObject.ScaleDotween(currentScaleFactor);
                        return true;
                    }
                }
            }
            else
            {
                spawnableObject.SetTransform(position, rotation, scale);
                spawnableObject.ScaleDotween(
                    SingletonPass<GameDataManager>.instance.AbyssLevelManager.DeckScale());
                return true;
            }

            attempts++;
        }

        if (attempts >= maxAttempts)
        {
            Debug.LogWarning("ScrollSpawner::FindValidLocation()의 최대 시도 횟수가 초과되어 스폰 오브젝트를 파괴합니다.");
            Destroy(spawnableObject.gameObject);
        }

        return false;
    }

    public void FillWater(float value)
    {
        if (!waterZone.gameObject.activeSelf)
            waterZone.gameObject.SetActive(true);

        // The Y scale tweens over 0.5 seconds, so a spawn made during the tween reads an
        // in-between fill level.
        waterZone.DOScaleY(value, 0.5f);
        PlayWaterEff();
    }

    public void PlayWaterEff()
    {
        AudioController.PlaySound(waterSnd);
        AudioController.PlaySound(waterSparkleSnd);
        waterEff.Play();
        waterSparkleEff.Play();
    }

    private bool IsValidLocation(Vector2 position, Vector2 size, float angle)
    {
        // Any collider on layerMask inside the box makes the spot invalid.
        return Physics2D.OverlapBox(position, size, angle, layerMask) == null;
    }

    private bool IsValidLocation(Vector2 position, float radius)
    {
        return Physics2D.OverlapCircle(position, radius, layerMask) == null;
    }

    /// <summary>
    /// Removes the first entry in each list whose DeckData == the given one, then notifies. A
    /// spawned item is only untracked here, not dissolved.
    /// </summary>
    public void RemoveFromSpawnLists(DeckData removedDeckData)
    {
        var waitingItem = waitingSpawnList.FirstOrDefault(info => info.DeckData == removedDeckData);
        if (waitingItem != null)
        {
            waitingSpawnList.Remove(waitingItem);
        }

        var spawnedItem = spawnedList.FirstOrDefault(info => info.DeckData == removedDeckData);
        if (spawnedItem != null)
        {
            spawnedList.Remove(spawnedItem);
        }

        NotifyDeckStateChanged();
    }
}
