/*
 * Fires a weapon's projectiles for a player in two ways: a drag shot aimed by the player, and a
 * deck shot driven by a config. Initialise must run first, since it stores the owner, weapon data
 * and launch point and picks the default drag and deck effect sets by the index in select. Both
 * paths go through HandleLaunchAndProjectile, which spawns the launch effect and instantiates the
 * projectile prefab. Sounds and effects use a custom EffectSet when one is given and fall back to
 * the default set. Drag shots also keep AliveDragProjectiles in step with the projectiles they
 * create and destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseWeaponBehavior : MonoBehaviour
{
    /// <summary>
    /// Holds the projectiles of the latest drag shot plus any projectile created through their
    /// shared OnProjectileCreated delegate; DragShoot clears it before each shot.
    /// </summary>
    public List<DragProjectile> AliveDragProjectiles { get; private set; } = new();

    /// <summary>
    /// Index of the effect-set variant, passed to WeaponEffectSet.GetEffectSet, where
    /// PotionEffectSet reads it as an ePotionType.
    /// </summary>
    protected int select = 0;

    /// <summary>
    /// Launch speed used by every deck shot, whatever the drag power.
    /// </summary>
    protected readonly float defaultSpeed = 20f;
    /// <summary>
    /// Starting wait for HandleCasting; a spawned cast effect may replace it through its ref
    /// parameter.
    /// </summary>
    protected readonly float defaultCastingTime = 0.3f;
    protected readonly float maxPower = 1f;

    protected Transform launchPoint;
    public Player Owner { get; private set; }
    public BaseWeaponData WeaponData { get; private set; }
    public WeaponSO WeaponSO { get; private set; }

    protected EffectSet defaultDragEffectSet;
    protected EffectSet defaultDeckEffectSet;

    #region Initialiser

    //#.Common
    public bool IsShootablePower(float power)
    {
        return WeaponData.IsShootablePower(power);
    }

    public bool IsWeakPower(float power)
    {
        return WeaponData.IsWeakPower(power);
    }

    public int MaxCollisions
    {
        get
        {
            return WeaponData.MaxCollisions;
        }
    }

    //#.Abstract
    public abstract void ResetWeapon();

    #endregion

    /// <summary>
    /// Must run before any aiming or shooting call, since all of them read the fields set here. It
    /// resets select to 0, so the first variant's effect sets are used.
    /// </summary>
    public void Initialise(Player player, WeaponSO weaponSO, Transform launchPoint)
    {
        Owner = player;
        WeaponSO = weaponSO;
        WeaponData = weaponSO.WeaponData;
        this.launchPoint = launchPoint;

        select = 0;
        SetDefaultEffectSet(select);
    }

    /// <summary>
    /// Reloads both default effect sets for the given variant; PotionWeaponBehavior calls it again
    /// once a potion is chosen.
    /// </summary>
    protected void SetDefaultEffectSet(int select)
    {
        defaultDragEffectSet = WeaponSO.WeaponData.GetDefaultDragEffectSet(select);
        defaultDeckEffectSet = WeaponSO.WeaponData.GetDefaultDeckEffectSet(select);
    }

    #region Virtual
    public virtual void StartAiming() { }

    public virtual void StartShootableAiming()
    {
        // Plays only the drag set's cast sound; unlike HandleCasting, no cast effect is spawned
        // and nothing waits.
        defaultDragEffectSet.TryPlaySound(eEffectPhase.Cast);
    }

    /// <summary>
    /// Fires first, then plays the launch sound.
    /// </summary>
    public virtual void ReleaseAiming(float angleZ, float power)
    {
        DragShoot(angleZ, power);
        defaultDragEffectSet.TryPlaySound(eEffectPhase.Launch);
    }

    public virtual void CancelAiming() { }

    public virtual void TurnOffWeapon() { }

    /// <summary> 투사체를 생성하고 발사하는 함수. </summary>
    /// <param name="angleZ"> 발사 각도 </param>
    /// <param name="dragPower"> 적용할 드래그 파워 </param>
    /// <returns> void </returns>
    private void DragShoot(float angleZ, float dragPower)
    {
        // Clearing first means the list tracks only the projectiles that come from this shot.
        AliveDragProjectiles.Clear();
        //공격 지점 이펙트 생성 및 투사체 생성
        GameObject projectile = HandleLaunchAndProjectile(angleZ, defaultDragEffectSet);
        DragProjectile dragProjectile = projectile.GetComponent<DragProjectile>();

        if (dragProjectile == null)
        {
            Debug.LogError("Instantiated object is missing BaseProjectile component.");
            Destroy(projectile);
            return;
        }

        int damage = WeaponData.Damage;

        // Both handlers must be attached before Initialise, because Initialise invokes
        // OnProjectileCreated and so adds this projectile to the list right away.
        dragProjectile.OnProjectileCreated += (sender) =>
        {
            AliveDragProjectiles.Add(sender);
        };
        dragProjectile.OnProjectileDestroyed += (sender) =>
        {
            // The sender is cast back to DragProjectile; anything that isn't one leaves the list
            // unchanged.
            DragProjectile projectile = sender as DragProjectile;
            if (projectile != null)
                AliveDragProjectiles.Remove(projectile);
        };
        dragProjectile.DefaultDragEffectSet = defaultDragEffectSet;
        dragProjectile.Initialise(Owner, damage, dragPower, WeaponData);
        // Speed is a Lerp between the weapon's min and max speed by drag power, e.g. min 10, max
        // 30 and power 0.5 give 20.
        dragProjectile.Shoot(WeaponData.GetSpeed(dragPower));
    }

    /// <summary>
    /// Coroutine: waits out the cast phase, then launches a deck projectile at angle 0 with
    /// defaultSpeed; the hit sound plays when that projectile is destroyed.
    /// </summary>
    public IEnumerator DeckShoot(DeckProjectileConfig config)
    {
        EffectSet customSet = config.AttackEffect.EffectSet;

        yield return HandleCasting(defaultDeckEffectSet, customSet);
        //공격 지점 이펙트 생성 및 투사체 생성
        GameObject projectile = HandleLaunchAndProjectile(angleZ: 0, defaultDeckEffectSet, customSet);
        DeckProjectile deckProjectile = projectile.GetComponent<DeckProjectile>();

        if (deckProjectile == null)
        {
            Debug.LogError("Instantiated object is missing BaseProjectile component.");
            Destroy(projectile);
            yield break;
        }

        deckProjectile.OnProjectileDestroyed += (sender) =>
        {
            PlayEffectSound(defaultDeckEffectSet, customSet, eEffectPhase.Hit);
        };

        Owner.ReleaseAnim();
        PlayEffectSound(defaultDeckEffectSet, customSet, eEffectPhase.Launch);
        deckProjectile.Initialise(config);
        deckProjectile.Shoot(defaultSpeed);
    }

    // custom 우선 fallback
    private void PlayEffectSound(EffectSet defaultEffectSet, EffectSet customEffectSet, eEffectPhase effectPhase)
    {
        // The null-conditional yields null when no custom set is given, so the default set plays
        // both when the custom set is null and when its TryPlaySound returns false.
        if (customEffectSet?.TryPlaySound(effectPhase) != true)
            defaultEffectSet.TryPlaySound(effectPhase);
    }

    private void SpawnEffect(EffectSet defaultEffectSet, EffectSet customEffectSet, eEffectPhase effectPhase, Vector3 spawnPoint, ref float waitTime)
    {
        // Same custom-first fallback; whichever set spawns the effect may write its own duration
        // into waitTime.
        if (customEffectSet?.TrySpawnEffect(effectPhase, spawnPoint, ref waitTime) != true)
            defaultEffectSet.TrySpawnEffect(effectPhase, spawnPoint, ref waitTime);
    }

    public IEnumerator HandleCasting(EffectSet defaultSet, EffectSet customSet)
    {
        Owner.OnUpdateAiming(1f);
        float effectTime = defaultCastingTime;

        SpawnEffect(defaultSet, customSet, eEffectPhase.Cast, launchPoint.position, ref effectTime);
        PlayEffectSound(defaultSet, customSet, eEffectPhase.Cast);
        // Waits 0.3 seconds unless the spawned cast effect reported a different duration.
        yield return new WaitForSeconds(effectTime);
    }

    private GameObject HandleLaunchAndProjectile(float angleZ, EffectSet defaultSet, EffectSet customSet = null)
    {
        float effectTime = 0.3f;

        SpawnEffect(defaultSet, customSet, eEffectPhase.Launch, launchPoint.position, ref effectTime);

        // The custom set's Projectile entry wins; the default set is used when there is no custom
        // set or it has no such entry.
        var projSet = customSet?.TryGet(eEffectPhase.Projectile) ?? defaultSet.TryGet(eEffectPhase.Projectile);
        if (projSet == null)
        {
            Debug.LogWarning("Projectile prefab not found in CustomEffectSet.");
            return null;
        }

        // Rotation is around z only, so angleZ sets the 2D launch direction.
        return Instantiate(projSet.prefab, launchPoint.position, Quaternion.Euler(0, 0, angleZ));
    }

    #endregion
}
