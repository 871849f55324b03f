/*
 * On removal, fires the deferred attack. A Player owner hands this status and the particle to
 * DeckEffectManager.ExecuteDelayedAttack, and an Enemy owner attacks the battle's player for
 * damage. Base removal runs afterwards.
 */
using UnityEngine;

public class BuffDelayAttack : StatusBase
{
    public int damage = 20;
    
    [SerializeField] private GameObject particle;
    [SerializeField] private bool upgrade;

    
    public override void OnRemove()
    {
        Player player = owner as Player;
        if (player != null)
        {
            player.DeckEffectManager.ExecuteDelayedAttack(this, particle);
        }
        else
        {
            Enemy enemy = owner as Enemy;
            if (enemy != null)
            {
                enemy.Attack(enemy.BattleSystem.Player, damage);
            }
        }

        base.OnRemove();
    }
}
