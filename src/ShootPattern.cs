/*
 * Shot patterns fire an attack effect from the player as coroutines. SingleShoot resets the
 * effect's action flag, picks a target from the living enemies, skips the shot if none is usable,
 * then calls DeckShoot and waits until the effect reports its action done. The sequential pattern
 * repeats that shotCount times, each shot waiting for the previous one.
 */
using System.Collections;
using UnityEngine;

public class SingleShootPattern : IShootPattern
{
    public virtual IEnumerator Execute(Player owner, AttackEffect effect, int damage, int shotCount=1)
    {
        yield return owner.StartCoroutine(SingleShoot(owner, effect, effect.PassThroughStrategy));
    }

    public IEnumerator SingleShoot(Player owner, AttackEffect effect, IPassThroughPattern passThrough)
    {
        // Without the reset, the wait below could pass immediately on a flag left set by an
        // earlier shot.
        effect.ResetAction();

        Entity target = effect.GetTarget(owner.BaseStageManager.AliveEnemies);
        if(target == null || target.IsDead)
        {    
            Debug.LogWarning("target is null or dead. Skipping attack.");
            yield break;
        }

        owner.DeckShoot(effect, target, passThrough);
        yield return new WaitUntil(() => effect.IsExcutedAction);
    }
}

public class SequentialShootPattern : SingleShootPattern
{
    public override IEnumerator Execute(Player owner, AttackEffect effect, int damage, int shotCount = 1)
    {
        IPassThroughPattern passThrough = CheckPassThrough(effect);

        for (int i = 0; i < shotCount; i++)
        {
            yield return owner.StartCoroutine(SingleShoot(owner, effect, passThrough));
        }
    }

    private IPassThroughPattern CheckPassThrough(AttackEffect effect)
    {
        // The type check is exact: only a NoPassThrough itself is swapped for a fresh instance
        // shared by all shots, while subclasses and other strategies are reused as given.
        if (effect.PassThroughStrategy.GetType() != typeof(NoPassThrough))
        {
            return effect.PassThroughStrategy;
        }

        return new NoPassThrough();
    }
}
