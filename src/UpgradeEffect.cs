/*
 * Upgrades value randomly chosen spawned scrolls. The player side uses its DeckEffectManager's
 * spawner and plays an animation. The enemy side uses the battle system's spawner with value times
 * fold, rounded.
 */
using System.Collections;
using UnityEngine;

public class UpgradeEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_UpgradeScroll_Random_Fog";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.DeckEffectManager.ScrollSpawner.UpgradeRandomSpawnedScrolls(value);
        user.PlayPositiveAnim(null);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int upgradeCount = Mathf.RoundToInt(value * fold);
        // 적이랑 공유하는 문서 스포너를 사용해야 합니다.
        enemy.BattleSystem.ScrollSpawner.UpgradeRandomSpawnedScrolls(upgradeCount);

        yield return new WaitForSeconds(delay);
    }
}
