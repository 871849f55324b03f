/*
 * Creates a one-shot obstruction that, when the first projectile enters its trigger, applies a
 * random penalty to the player and dissolves. The isHit flag, reset in Setup and set on a hit,
 * stops later projectiles from causing a second penalty, and the dissolve callback removes the
 * object from the spawner's SpawnedEnemyObs list.
 */
using Lean.Pool;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SorrowAndJoyObstruction : SpawnableItem
{
    [SerializeField] private AudioClip sorrowAndJoyHitSnd;

    /// <summary>
    /// Each penalty amount is 2, and the same fields fill the description text, so the popup
    /// matches whatever these values are.
    /// </summary>
    int sajDamage = 2;
    int sajChills = 2;
    int sajBreak = 2;
    int sajVulnerable = 2;
    int sajConstraints = 2;

    private bool isHit;

    public override void Setup(DeckData deckData, Action onTriggerEvent)
    {
        base.Setup(deckData, onTriggerEvent);
        isHit = false;
        OnDissolved += DissolveAction;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (isHit)
            return;

        if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Projectile")))
        {
            isHit = true;
            var projectile = other.gameObject.GetComponent<BaseProjectile>();
            HitAction();
        }
    }

    protected override void HitAction()
    {
        // The hit effect is taken from the pool and returned to it after one second.
        if (hitFX)
            LeanPool.Despawn(LeanPool.Spawn(hitFX, transform.position, Quaternion.identity), 1f);

        SorrowAndJoy();

        DissolveAnim();
    }

    private void SorrowAndJoy()
    {

        AudioController.PlaySound(sorrowAndJoyHitSnd);

        // Integer Random.Range excludes 8, so r is 0 to 7. Values 0 to 3 deal damage, a one-in-two
        // chance, and 4, 5, 6 and 7 each add one debuff with a one-in-eight chance each.
        int r = UnityEngine.Random.Range(0, 8);
        switch (r)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                BattleSystem.instance.Player.TakeDamage(sajDamage);
                break;
            case 4:
                BattleSystem.instance.Player.StatusMgr.AddBuff(BattleSystem.instance.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Chills), sajChills);
                break;
            case 5:
                BattleSystem.instance.Player.StatusMgr.AddBuff(BattleSystem.instance.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Break), sajBreak);
                break;
            case 6:
                BattleSystem.instance.Player.StatusMgr.AddBuff(BattleSystem.instance.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable), sajVulnerable);
                break;
            case 7:
                BattleSystem.instance.Player.StatusMgr.AddBuff(BattleSystem.instance.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Constraints), sajConstraints);
                break;
        }
    }

    private void DissolveAction() => ScrollSpawner.instance.SpawnedEnemyObs.Remove(this);

    protected override void SetDescItemList()
    {
        descList.Clear();

        string nameText = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_SorrowAndJoy");
        string descText = I2.Loc.LocalizationManager.GetTranslation("DescKeyword/Keyword_SorrowAndJoy");
        // Placeholders {0} to {4} take the damage, Chills, Break, Vulnerable and Constraints
        // amounts in that order, and {5} takes 1.
        descText = string.Format(descText, sajDamage, sajChills, sajBreak, sajVulnerable, sajConstraints, 1);
        descList.Add(new Description(nameText, descText));

        base.SetDescItemList();
    }
}
