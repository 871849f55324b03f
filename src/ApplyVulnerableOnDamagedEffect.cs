/*
 * When the player loses HP during the player's own turn, applies Vulnerable to one randomly picked
 * living enemy. The handler is attached to the player's HP damage event in Setup and detached in
 * Cleanup.
 */
using System.Linq;
using UnityEngine;

public class ApplyVulnerableOnDamagedEffect : BaseRelicEffect
{
    [SerializeField] private int debuffAmount;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        if (player != null)
        {
            player.OnHpDamagedHandler += OnPlayerHpDamaged;
        }
    }

    public override void Cleanup()
    {
        base.Cleanup();

        if (player != null)
        {
            player.OnHpDamagedHandler -= OnPlayerHpDamaged;
        }
    }

    private void OnPlayerHpDamaged(int hpDamage)
    {
        // Damage taken outside the player turn, such as on the enemy turn, does nothing.
        if (player.BattleSystem.TurnState != eTurnState.PlayerTurn)
            return;

        var aliveEnemies = player.BattleSystem.AliveEnemies;
        if (aliveEnemies.Count <= 0) return;

        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count - 1.
        var randomEnemy = aliveEnemies[Random.Range(0, aliveEnemies.Count)];
        var debuff = randomEnemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
        // The debuff is applied with no source entity.
        randomEnemy.StatusMgr.AddBuff(debuff, debuffAmount, null);
        PlayRelicIconEffect();
    }
}
