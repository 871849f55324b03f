/*
 * Defers its work to a turn event, so Execute only records the entity and subscribes a one-shot
 * handler. When the handler runs, it unsubscribes itself. If its entity did not attack this turn,
 * it then adds GuaranteedCritical with value. The player waits on its own OnMyTurnEnded, while the
 * enemy waits on the player's OnPreTurnStart.
 */
using System.Collections;

public class GuaranteedCriticalBuffEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_GuaranteedCritical";
    /// <summary>
    /// These fields let the argument-less handlers know whose status to change.
    /// </summary>
    private Player user;

    private Enemy enemy;

    private ScrollSO scrollSO;

    public override IEnumerator Execute(Player player, ScrollSO scrollSO)
    {
        user = player;
        this.scrollSO = scrollSO;

        user.BattleSystem.OnMyTurnEnded += OnTurnEndHandler;

        // Ends at once; the buff lands later, from the event.
        yield break;
    }

    public override IEnumerator Execute(Enemy monster, ScrollSO scrollSO, float fold = 1.0f)
    {
        enemy = monster;
        this.scrollSO = scrollSO;

        enemy.BattleSystem.Player.OnPreTurnStart += OnEnemyTurnEndHandler;

        yield break;
    }

    // 이번 턴에 공격 하지 않았을 경우 다음 공격이 크리티컬
    private void OnTurnEndHandler()
    {
        // Removing itself first makes the handler run once per Execute.
        user.BattleSystem.OnMyTurnEnded -= OnTurnEndHandler;

        if (user.DidAttackThisTurn == false)
        {
            // 다음 공격이 크리티컬이 되는 버프 추가
            var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.GuaranteedCritical);
            user.StatusMgr.AddBuff(buffBase, value);
        }
    }

    private void OnEnemyTurnEndHandler()
    {
        // Tied to the player's pre-turn event, so the enemy's attack check happens just before the
        // player's next turn.
        enemy.BattleSystem.Player.OnPreTurnStart -= OnEnemyTurnEndHandler;

        if (enemy.DidAttackThisTurn == false)
        {
            // 다음 공격이 크리티컬이 되는 버프 추가
            var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.GuaranteedCritical);
            enemy.StatusMgr.AddBuff(buffBase, value);
        }
    }
}
