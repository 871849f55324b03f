/*
 * During the player's turn, each HP loss the player suffers is dealt back to one random living
 * enemy through the player's reflect or counter damage call.
 */
using UnityEngine;

public class ReflectDamageOnMyTurnEffect : BaseRelicEffect
{
    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        if (player != null)
        {
            player.OnHpDamagedHandler += OnPlayerTookDamage;
        }
    }

    public override void Cleanup()
    {
        base.Cleanup();
        if (player != null) 
        {
            player.OnHpDamagedHandler -= OnPlayerTookDamage;
        }
    
    }

    private void OnPlayerTookDamage(int totalDamage)
    {
        // Damage taken outside the player's turn is not reflected.
        if (player.BattleSystem.TurnState != eTurnState.PlayerTurn)
            return;

        var aliveEnemies = player.BattleSystem.AliveEnemies;
        if (aliveEnemies.Count <= 0) return;

        // The index runs from 0 to Count - 1, since the int Random.Range excludes its upper bound.
        var randomEnemy = aliveEnemies[Random.Range(0, aliveEnemies.Count)];
        // The full damage taken is passed on.
        player.PerformReflectOrCounterDamage(randomEnemy, totalDamage);
        player.EffectExecuted();
        
        PlayRelicIconEffect();
    }
}
