/*
 * Player-drawn projectile that moves in a straight line, reflects off surfaces until its collision
 * limit is reached, and damages enemies only after it enters fog. Initialise sets owner, damage
 * and the collision limit, fires OnProjectileCreated and adds the movement component that Shoot
 * drives. Snapshots let other projectiles copy its state: CloneSnapshot captures its values plus a
 * reference to itself, and Clone copies them, takes over its created and destroyed delegates, then
 * re-runs Initialise.
 */
using DG.Tweening;
using Lean.Pool;
using System;
using UnityEngine;

public class DragProjectile : BaseProjectile
{
    #region Member
    /// <summary>
    /// Invoked at the start of Initialise, so it must be set before that call; Clone copies it from
    /// the source projectile.
    /// </summary>
    public Action<DragProjectile> OnProjectileCreated;

    [Header("충돌체")]
    [SerializeField] protected Collider2D collisionCol;

    [Header("수집체")]
    [SerializeField] protected CollectTrigger collectTrigger;
    public bool CenterColliderEnter;

    public EffectSet DefaultDragEffectSet { get; set; }
    public Rigidbody2D Rigidbody2d { get; protected set; }
    public BaseWeaponData WeaponData { get; protected set; }
    public float DragPower { get; protected set; }
    #endregion

    #region Abstract
    /// <summary>
    /// Example: weapon MaxCollisions 3 and a Reflect buff of 2 on a Player owner give MaxCollisions
    /// 5; owners that aren't a Player get no buff.
    /// </summary>
    public virtual void Initialise(Entity owner, int damage, float dragPower, BaseWeaponData weaponData)
    {
        OnProjectileCreated?.Invoke(this);

        Owner = owner;
        Damage = damage;
        WeaponData = weaponData;

        int defaultMax = weaponData.MaxCollisions;
        int reflectCount = 0;

        Player isPlayer = owner as Player;
        if (isPlayer != null)
            reflectCount = isPlayer.StatusMgr.GetBuffValue(eBuffType.Reflect);

        MaxCollisions = defaultMax + reflectCount;

        shouldDestory = false;

        DragPower = dragPower;

        Rigidbody2d = GetComponent<Rigidbody2D>();

        // 안개 외부에서 발사된 경우
        if (FogEntryState != eFogEntryState.Inside)
        {
            //기존 반사 안개와의 상호작용이 없었으므로 반사 안개 적용
            ExcludeReflectiveFogLayer(true);
        }

        // Subclasses choose the movement component here; Shoot depends on movement being set.
        SetMoveType();
        // Resets scale so subclasses such as the sword aura can rescale after calling this base
        // method.
        transform.localScale = Vector3.one;

        if (collectTrigger) //코인만 끌어 당기는 트리거 초기화
        {
            collectTrigger.Setup(this);
        }
    }

    public override void Shoot(float speed)
    {
        // Clears the owner's direct-attack flag; OnEnemyHitted sets it back to true just before
        // the owner attacks.
        Owner.isDirectAttack = false;
        movement.Move(speed);
    }

    protected override void SetMoveType()
    {
        movement = gameObject.AddComponent<MoveTranslate>();
    }
    #endregion

    /// <summary>
    /// DragProjectile의 안개 진입시 처리 메서드
    /// </summary>
    public void SetProjectileInsideFog()
    {
        // Entering fog is what allows enemy hits, and the ReflectiveFog layer stops being excluded
        // from the collider.
        FogEntryState = eFogEntryState.Inside;
        ExcludeReflectiveFogLayer(false);
    }

    /// <summary>
    /// DragProjectile의 CollisionCollider의 ReflectiveFog 레이어 설정 토글 메서드
    /// </summary>
    /// <param name="isExclude">레이어 설정 여부</param>
    private void ExcludeReflectiveFogLayer(bool isExclude)
    {
        //collisionCol이 없을 경우, 에러
        if(collisionCol != null)
        {
            Util.SetExcludeLayer(collisionCol, LayerMask.NameToLayer("ReflectiveFog"), isExclude);
        }
        else
        {
            Debug.LogError("DragProjectile이 파괴되었거나 collisionCol이 설정되지 않음.");
        }
    }

    protected override void OnEnemyHitted(Collider2D collision)
    {
        // Outside fog the projectile passes enemies without dealing damage.
        if(FogEntryState != eFogEntryState.Inside)
        {
            return;
        }

        // The Entity is looked up on the parent of the hit collider, so an enemy's hit collider
        // sits on a child object.
        Entity enemy = collision.transform.parent.GetComponent<Entity>();

        if (enemy != null && !enemy.IsDead)
        {
            Owner.isDirectAttack = true;

            Owner.Attack(enemy, Damage);
            CreateExplosion(collision.ClosestPoint(transform.position));

            DefaultDragEffectSet.TryPlaySound(eEffectPhase.Hit);
            // Flags destruction after one enemy hit, however many collisions remain.
            shouldDestory = true;
            return;
        }
    }

    protected override void OnReflectionHitted(Collision2D collision)
    {
        // Counts the collision and shows its effect before the check, so both happen even on the
        // last hit.
        CurrentCollisionCount++;
        CreateReflectionFx(collision);

        if(ShouldDestroy)
        {
            return;
        }

        //마지막 충돌이 아닐 경우 : 반사 운동
        movement.Reflect(collision);
    }

    public void SetMaxCollision(int count)
    {
        MaxCollisions = count;
    }

    public void Clone(DragProjectileSnapshot target, int maxCollision, int curCollision)
    {
        // Clone(target) re-runs Initialise, which recomputes MaxCollisions, so the overrides below
        // must come after it.
        Clone(target);

        MaxCollisions = maxCollision;
        CurrentCollisionCount = curCollision;
    }

    public void Clone(DragProjectileSnapshot target)
    {
        Owner = target.Owner;
        WeaponData = target.WeaponData;
        Damage = target.Damage;
        MaxCollisions = target.MaxCollisions;
        DragPower = target.DragPower;
        CurrentCollisionCount = target.CurrentCollisionCount;
        // Copied before Initialise so its fog check sees the source's fog state.
        FogEntryState = target.FogEntryState;

        // Sharing the delegates means a clone of a weapon's drag projectile is added to, and later
        // removed from, that weapon's AliveDragProjectiles.
        OnProjectileDestroyed = target.DragProjectile.OnProjectileDestroyed;
        OnProjectileCreated = target.DragProjectile.OnProjectileCreated;

        // Initialise recomputes MaxCollisions from the weapon and Reflect buff, replacing the
        // value copied above; CurrentCollisionCount and FogEntryState stay as copied.
        Initialise(Owner, Damage, DragPower, WeaponData);
    }

    public DragProjectileSnapshot CloneSnapshot()
    {
        // Keeps a reference to this projectile so Clone can copy its event delegates.
        return new DragProjectileSnapshot
        {
            DragProjectile = this,
            Owner = this.Owner,
            WeaponData = this.WeaponData,
            Damage = this.Damage,
            MaxCollisions = this.MaxCollisions,
            CurrentCollisionCount = this.CurrentCollisionCount,
            FogEntryState = this.FogEntryState,
            DragPower = this.DragPower
        };
    }
}
