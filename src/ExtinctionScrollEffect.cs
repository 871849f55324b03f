/*
 * Removes scrolls through the player's ScrollSpawner, either value of them or all of them. It then
 * hands the removed entries to DeckEffectManager.ProcessRemovedScrolls and runs each configured
 * buff in turn. Last, it tells the spawner the deck changed. The enemy path uses the same
 * player-owned spawner, scales the count by fold and targets the player.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 덱 슬롯에 있는 이펙트 효과가 발동될 때 제거시키고, 그 값에 비례하여 다른 효과 수행
/// </summary>
public class ExtinctionScrollEffect : BaseDeckEffect
{
    /// <summary>
    /// SerializeReference lets the list hold instances of different BuffEffect subclasses.
    /// </summary>
    [SerializeReference]
    protected List<BuffEffect> buffs = new();


    [SerializeField]
    private bool removeAll = false;

    private string buffsDesc => BuffsDesc();

    /// <summary>
    /// Appends the buff texts to the base description, e.g. the base text followed by ", A, B" for
    /// two buffs.
    /// </summary>
    public override string Description => description + buffsDesc;

    private string baseDescKey = "Deck_Remove_Scroll";
    private string removeAllDescKey = "Deck_RemoveAllMistTalismans";
    protected override string DeckDescKey
    {
        get
        {
            if (removeAll) return removeAllDescKey;

            return baseDescKey;
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        List<DeckData> removed;
        // removeAll ignores value and removes every scroll.
        if (removeAll) removed = user.DeckEffectManager.ScrollSpawner.ExtinctionAllScrolls();
        else removed = user.DeckEffectManager.ScrollSpawner.ExtinctionScrolls((int)value);

        yield return new WaitForSeconds(delay);

        // 처리 대기열에 등록 (DeckEffectManager가 처리)
        if (removed != null && removed.Count > 0)
        {
            // Awaited, so the buffs only start after the removed scrolls are processed.
            yield return user.DeckEffectManager.ProcessRemovedScrolls(user, removed, true);
        }

        if (user.BattleSystem.AliveEnemies.Count > 0)
        {
            // Every buff targets the first alive enemy, and each buff finishes before the next
            // starts. With no enemy alive, all buffs are skipped.
            var initialTarget = user.BattleSystem.AliveEnemies[0];
            foreach (var b in buffs)
            {
                b.SetTarget(initialTarget);
                yield return user.StartCoroutine(b.Execute(user));
            }
        }

        user.DeckEffectManager.ScrollSpawner.NotifyDeckStateChanged();
        yield return null;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // value 2 with fold 1.5 removes 3 scrolls, while fold 0.2 rounds the count to 0.
        var extinctionCount = Mathf.RoundToInt((int)value * fold);
        List<DeckData> removed;

        if (removeAll) removed = enemy.BattleSystem.Player.DeckEffectManager.ScrollSpawner.ExtinctionAllScrolls();
        else removed = enemy.BattleSystem.Player.DeckEffectManager.ScrollSpawner.ExtinctionScrolls(extinctionCount);

        // Waits a fixed half second here instead of delay.
        yield return new WaitForSeconds(0.5f);

        // 처리 대기열에 등록 (DeckEffectManager가 처리)
        if (removed != null && removed.Count > 0)
        {
            yield return enemy.BattleSystem.Player.DeckEffectManager.ProcessRemovedScrolls(enemy, removed, true);
        }

        {
            var initialTarget = enemy.BattleSystem.Player;

            foreach (var b in buffs)
            {
                b.SetTarget(initialTarget);
                yield return enemy.StartCoroutine(b.Execute(enemy, null, fold));
            }
        }

        enemy.BattleSystem.Player.DeckEffectManager.ScrollSpawner.NotifyDeckStateChanged();
        yield return null;
    }


    public string BuffsDesc()
    {
        StringBuilder desc = new();

        for (int i = 0; i < buffs.Count; i++)
        {
            // The leading comma separates the list from the base description. An empty list yields
            // an empty string.
            if (i == 0) desc.Append(", ");

            desc.Append(buffs[i].Description);

            if (i < buffs.Count - 1)
                desc.Append(", ");
        }

        return desc.ToString();
    }
}
