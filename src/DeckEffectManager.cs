/*
 * Central battle helper for scroll effects and summons. It counts how often each DeckData is used
 * and clears the counts when the battle system reports a finished battle. It runs the effects of
 * removed scrolls one at a time for a player or an enemy, and stops once the actor reports a stop
 * action. It also places up to three wisps per side on fixed spawn points and tracks each summon
 * in activeSummons for turn ticks and cleanup. It fires split projectiles from a scroll that a
 * projectile hits, and drains a queue of delayed attacks with a short pause between hits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Pool;
using UnityEngine;

public class DeckEffectManager : MonoBehaviour
{
    [SerializeField] private BattleSystem battleSystem;
    [SerializeField] private ScrollSpawner scrollSpawner;

    [Header("소환체")]
    [SerializeField] private GameObject wispPrefab;
    [SerializeField] private ParticleSystem wispSpawnEffect;
    [SerializeField] private AudioClip wispSpawnSnd;
    [SerializeField] private ParticleSystem wispDestroyEffect;
    [SerializeField] private AudioClip wispDestroySnd;

    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private Transform[] spawnEnemyPoints;

    [Header("분열 발사체")]
    [SerializeField] private SplitProjectile splitProjectilePrefab;

    /// <summary>
    /// Use counts are kept per DeckData; an entry is absent until its first increment.
    /// </summary>
    private Dictionary<DeckData, int> scrollUseCounts = new();
    public BattleSystem BattleSystem => battleSystem;
    public ScrollSpawner ScrollSpawner => scrollSpawner;

    [Header("참조")]
    private List<SummonedEntity> activeSummons = new List<SummonedEntity>();
    public List<SummonedEntity> ActiveSummons => activeSummons;

    [SerializeField] private float splitSpeed = 12f;

    [Header("외부 공격 대기열")]
    private readonly Queue<BuffDelayAttack> delayedAttackQueue = new Queue<BuffDelayAttack>();
    private bool isExecutingAttacks = false;


    private void Awake()
    {
        // Counts persist across battles until the battle system raises this handler with true.
        battleSystem.OnBattleOverHandler += ResetAllCounts;
    }

    void Start()
    {

    }

    public int GetScrollUseCount(DeckData deckData)
    {
        // A deck that was never used yields the default 0 from TryGetValue.
        scrollUseCounts.TryGetValue(deckData, out int count);
        return count;
    }    

    public void IncrementScrollUseCount(DeckData deckData)
    {
        if (scrollUseCounts.ContainsKey(deckData))
            scrollUseCounts[deckData]++;
        else
            scrollUseCounts[deckData] = 1;
    }

    public void ResetAllCounts(bool isOver)
    {
        // A false flag leaves the counts untouched.
        if (isOver)
        {
            scrollUseCounts.Clear();
        }
    }

    public IEnumerator ProcessRemovedScrolls(Player user, List<DeckData> removedScrolls, bool isBattle)
    {
        foreach (DeckData deckData in removedScrolls)
        {
            // Entries whose SO is not a ScrollSO are skipped. Each effect of the scroll's current
            // upgrade level runs in order, and the next starts only after the previous coroutine
            // ends.
            var soData = deckData.SO;

            if (soData is ScrollSO scrollSO)
            {
                var effects = scrollSO.GetEffectsByLevel(deckData.UpgradeLevel);
                foreach (var processor in effects)
                {
                    // The stop flag is reset before each effect, so a result left by the previous
                    // effect cannot end this one.
                    user.ResetStopAction();
                    // The effect coroutine runs on the player's own MonoBehaviour, so it stops if
                    // that object is disabled or destroyed, as Unity coroutines do.
                    yield return user.StartCoroutine(processor.Execute(user, scrollSO));
                    user.EffectExecuted();

                    if (isBattle)
                    {
                        // HasStopAction is nullable. In battle the loop waits until it is set to
                        // true or false, and true ends the whole remaining list, including later
                        // scrolls.
                        yield return new WaitUntil(() => user.HasStopAction != null);
                    }

                    if (user.HasStopAction == true)
                        yield break;
                }
            }
        }
    }

    public IEnumerator ProcessRemovedScrolls(Enemy enemy, List<DeckData> removedScrolls, bool isBattle)
    {
        foreach (DeckData deckData in removedScrolls)
        {
            var soData = deckData.SO;

            if (soData is ScrollSO scrollSO)
            {
                var effects = scrollSO.GetEffectsByLevel(deckData.UpgradeLevel);
                foreach (var processor in effects)
                {
                    enemy.ResetStopAction();

                    // CurrentlyExecutingDeck is visible through GameDataManager while this one
                    // effect runs, and is set back to null after it.
                    GameDataManager.instance.CurrentlyExecutingDeck = deckData;

                    enemy.EntityAnimator.SetTrigger("Attack");
                    // Unlike the player overload, the effect runs on this manager. A fixed 0.5
                    // second pause and a wait until the player's enemyActionTime is false both
                    // come before the effect counts as executed.
                    yield return StartCoroutine(processor.Execute(enemy, scrollSO));
                    yield return new WaitForSeconds(0.5f);

                    yield return new WaitUntil(() => enemy.BattleSystem.Player.enemyActionTime == false);
                    enemy.EffectExecuted();
                    GameDataManager.instance.CurrentlyExecutingDeck = null;

                    if (isBattle)
                    {
                        yield return new WaitUntil(() => enemy.HasStopAction != null);
                    }
                    if (enemy.HasStopAction == true)
                        yield break;
                }
            }
        }
    }

    public void SummonWisp(Player owner, int duration, int damage)
    {
        // At most three player-owned wisps exist at once; a fourth call returns without spawning.
        if (activeSummons.Where(x => x.IsOwnerPlayer).Count() >= 3)
        {
            return;
        }

        HashSet<int> occupiedIndices = new HashSet<int>();
        
        // Each existing summon marks the first spawn point within 0.1 units of its position as
        // taken, and the first unmarked point in array order is used: with points A, B and C and a
        // wisp standing on A, the new wisp goes to B.
        foreach (SummonedEntity existing in activeSummons)
        {
            if (existing != null && existing.transform != null)
            {
                for (int i = 0; i < spawnPoints.Length; i++)
                {
                    if (Vector3.Distance(existing.transform.position, spawnPoints[i].position) < 0.1f)
                    {
                        occupiedIndices.Add(i);
                        break;
                    }
                }
            }
        }

        int spawnIndex = -1;
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (!occupiedIndices.Contains(i))
            {
                spawnIndex = i;
                break;
            }
        }

        Transform spawnPoint = spawnPoints[spawnIndex];

        if (wispSpawnEffect != null)
        {
            // The spawn particle is destroyed after its main duration; the effect and its sound
            // are skipped when no effect prefab is assigned.
            ParticleSystem spawnFx = Instantiate(wispSpawnEffect, spawnPoint.position, Quaternion.identity);
            spawnFx.Play();
            AudioController.PlaySound(wispSpawnSnd);
            Destroy(spawnFx.gameObject, spawnFx.main.duration);
        }

        GameObject wispObj = Instantiate(wispPrefab, spawnPoint.position, Quaternion.identity);
        SummonedEntity wispScript = wispObj.GetComponent<SummonedEntity>();

        wispScript.Setup(owner, duration, damage);
      
        // The wisp is registered before the count check below, so the achievement unlocks when the
        // third player wisp appears.
        RegisterSummon(wispScript);

        if (activeSummons.Where(x => x.IsOwnerPlayer).Count() == 3)
        {
            SteamAchievements.Unlock(eAchievement.Battle_Wisps_12);
        }
    }

    public void SummonWisp(Enemy owner, int duration, int damage)
    {
        // Works like the player overload, but counts enemy-owned summons, uses spawnEnemyPoints
        // and unlocks no achievement.
        if (activeSummons.Where(x => !x.IsOwnerPlayer).Count() >= 3)
        {
            return;
        }

        HashSet<int> occupiedIndices = new HashSet<int>();

        foreach (SummonedEntity existing in activeSummons)
        {
            if (existing != null && existing.transform != null)
            {
                for (int i = 0; i < spawnEnemyPoints.Length; i++)
                {
                    if (Vector3.Distance(existing.transform.position, spawnEnemyPoints[i].position) < 0.1f)
                    {
                        occupiedIndices.Add(i);
                        break;
                    }
                }
            }
        }

        int spawnIndex = -1;
        for (int i = 0; i < spawnEnemyPoints.Length; i++)
        {
            if (!occupiedIndices.Contains(i))
            {
                spawnIndex = i;
                break;
            }
        }

        Transform spawnPoint = spawnEnemyPoints[spawnIndex];

        if (wispSpawnEffect != null)
        {
            ParticleSystem spawnFx = Instantiate(wispSpawnEffect, spawnPoint.position, Quaternion.identity);
            spawnFx.Play();
            AudioController.PlaySound(wispSpawnSnd);
            Destroy(spawnFx.gameObject, spawnFx.main.duration);
        }

        GameObject wispObj = Instantiate(wispPrefab, spawnPoint.position, Quaternion.identity);
        SummonedEntity wispScript = wispObj.GetComponent<SummonedEntity>();

        wispScript.Setup(owner, duration, damage);

        RegisterSummon(wispScript);
    }

    public void RegisterSummon(SummonedEntity summon)
    {
        activeSummons.Add(summon);
    }

    public void UnregisterSummon(SummonedEntity summon)
    {
        // Plays the destroy effect at the summon's position and drops the summon from the list;
        // the summon's GameObject is not destroyed here.
        if (wispDestroyEffect != null)
        {
            ParticleSystem destroyFx = Instantiate(wispDestroyEffect, summon.transform.position, Quaternion.identity);
            destroyFx.Play();
            AudioController.PlaySound(wispDestroySnd);
            Destroy(destroyFx.gameObject, destroyFx.main.duration);
        }

        activeSummons.Remove(summon);
    }

    public void OnTurnStart()
    {
        // The loop walks backwards, so no entry is skipped if CheckRemainTurn removes the current
        // summon from activeSummons.
        for (int i = activeSummons.Count - 1; i >= 0; i--)
        {
            if (activeSummons[i] != null)
            {
                activeSummons[i].CheckRemainTurn();
            }
        }
    }

    public void EndAttack()
    {
    }

    public void ClearAll()
    {
        // Destroys every summon directly, without the destroy effect that UnregisterSummon plays.
        foreach (var summon in activeSummons)
        {
            Destroy(summon.gameObject);
        }
        activeSummons.Clear();
    }

    public void OnProjectileHitScroll(Scroll hitScroll, DragProjectileSnapshot hitProjSnapshot, int splitCount)
    {
        if (global::BattleSystem.instance == null || global::BattleSystem.instance.Player == null) return;

        Player owner = global::BattleSystem.instance.Player;
        Vector3 originPosition = hitScroll.transform.position;
        Collider2D ownCollider = hitScroll.GetComponent<Collider2D>();
        if (ownCollider == null) return;

        // Candidate targets are spawned items that are uncollected Scrolls, minus the scroll that
        // was hit.
        List<Scroll> targetPool = scrollSpawner.SpawnedList
            .Select(info => info.CurrentItem as Scroll)
            .Where(scroll => scroll != null && !scroll.IsCollected)
            .ToList();

        targetPool.Remove(hitScroll);

        if (targetPool.Count == 0)
        {
            Debug.Log("남은 부적이 없어 랜덤 방향으로 분열");
            // With no targets, each of the splitCount projectiles leaves at a uniformly random
            // angle around the z axis.
            for (int i = 0; i < splitCount; i++)
            {
                float randomAngle = UnityEngine.Random.Range(0f, 360f);
                Quaternion randomRot = Quaternion.Euler(0, 0, randomAngle);

                SplitProjectile split = Instantiate(splitProjectilePrefab, originPosition, randomRot);
                
                foreach (var projCol in split.GetComponentsInChildren<Collider2D>())
                {
                    // Ignoring collisions with the hit scroll's collider keeps the splits from
                    // hitting the scroll they start inside.
                    Physics2D.IgnoreCollision(projCol, ownCollider);
                }
                
                split.InitAndShoot(hitProjSnapshot, splitSpeed);
            }
        }
        else
        {
            var nearbyTargets = targetPool
                .OrderBy(s => Vector3.Distance(originPosition, s.transform.position))
                .ToList();

            // Targets are taken nearest first, with at most one projectile per target: a
            // splitCount of 3 with two remaining scrolls fires only two.
            int actualSplitCount = Mathf.Min(splitCount, nearbyTargets.Count);

            for (int i = 0; i < actualSplitCount; i++)
            {
                Vector2 direction = (nearbyTargets[i].transform.position - originPosition).normalized;
                // Atan2 turns the target's direction into a z rotation in degrees; a target
                // straight above gives 90.
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                Quaternion rotation = Quaternion.Euler(0, 0, angle);

                SplitProjectile split = Instantiate(splitProjectilePrefab, originPosition, rotation);
                
                foreach (var projCol in split.GetComponentsInChildren<Collider2D>())
                {
                    Physics2D.IgnoreCollision(projCol, ownCollider);
                }
                
                split.InitAndShoot(hitProjSnapshot, splitSpeed);
            }
        }
    }    

    public void ExecuteDelayedAttack(BuffDelayAttack buff, GameObject particle)
    {
        delayedAttackQueue.Enqueue(buff);

        // Only one drain coroutine runs at a time. The particle from the call that starts it is
        // used for every attack it processes, and particles from later calls are ignored while it
        // runs.
        if (!isExecutingAttacks)
        {
            StartCoroutine(Cor_ProcessAttackQueue(particle));
        }
    }

    private IEnumerator Cor_ProcessAttackQueue(GameObject particle)
    {
        isExecutingAttacks = true;

        // Buffs enqueued during the 0.2 second pauses are picked up by the same loop before the
        // flag clears.
        while (delayedAttackQueue.Count > 0)
        {
            BuffDelayAttack currentBuff = delayedAttackQueue.Dequeue();

            Player player = currentBuff.Owner as Player;

            // Only buffs owned by a Player deal damage; other buffs are dequeued and still take a
            // 0.2 second slot.
            if (player != null)
            {
                int damage = currentBuff.damage;

                RandomEnemyDamage.DealDamageToAllEnemies(player, damage, particle);
            }

            yield return new WaitForSeconds(0.2f);
        }

        isExecutingAttacks = false;
    }
}
