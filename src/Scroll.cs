using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Lean.Pool;
using UnityEngine;

/// <summary>
/// A deck scroll on the board. It carries its spawn entry (for the upgrade level), its rarity
/// look, and the damage and shield it gains from nearby amplifiers or loses in water, which the
/// collector hands on to the collected entry.
/// </summary>
public class Scroll : SpawnableItem
{
    [Header("Scroll")]
    [SerializeField] private SpriteRenderer bgSpriteRenderer;
    [SerializeField] private SpriteRenderer lineSpriteRenderer;
    [SerializeField] private ScrollRangeAmplifier rangeAmplifier;

    private int amplifyDamage;
    private int weakensDamage;
    private int weakensShield;

    public SpawnObjectInfo ScrollInfo { get; private set; }
    public ScrollVisualSO VisualSO { get; private set; }
    public bool IsCollected { get; private set; }

    public ScrollSO ScrollSO => deckData.SO as ScrollSO;
    public SpriteRenderer BgSpriteRenderer => bgSpriteRenderer;
    public SpriteRenderer LineSpriteRenderer => lineSpriteRenderer;
    public SpriteRenderer SpawnSpriteRenderer => spawnSpriteRenderer;

    public void Setup(SpawnObjectInfo info, ScrollVisualSO visualSO, Action triggerAction = null)
    {
        VisualSO = visualSO;
        IsCollected = false;
        base.Setup(info.DeckData, triggerAction);
        debuffParentObj.SetScroll(this);

        bgSpriteRenderer.sprite = visualSO.BgSprite;
        spawnSpriteRenderer.color = visualSO.IconColor;
        lineSpriteRenderer.color = visualSO.LineColor;
        UpdateStatsAndVisuals(info);

        // Only a scroll with an amplify effect at its level boosts its neighbours.
        var amplify = ScrollSO.GetEffectsByLevel(info.EffectiveUpgradeLevel).OfType<ScrollAmplifyEffect>().FirstOrDefault();
        if (rangeAmplifier != null && amplify != null)
        {
            rangeAmplifier.Setup(this, amplify.Value);
        }
    }

    /// <summary>
    /// Redraws the upgrade line and outline for the entry's current (possibly temporary) level.
    /// </summary>
    public void UpdateStatsAndVisuals(SpawnObjectInfo info)
    {
        ScrollInfo = info;
        bool isUpgraded = info.EffectiveUpgradeLevel > 0;

        lineSpriteRenderer.sprite = isUpgraded ? VisualSO.UpgradedLineSprite : VisualSO.BasiclineSprite;

        // A fresh material instance, so the outline alpha never changes the shared asset.
        Material newMat = Instantiate(VisualSO.OutlineMat);
        if (isUpgraded)
        {
            Color newColor = newMat.GetColor("_OutlineColor");
            newColor.a = VisualSO.UpgradeLineColorIntensity;
            newMat.SetColor("_OutlineColor", newColor);
        }
        bgSpriteRenderer.material = newMat;
    }

    /// <summary>
    /// A projectile collected this scroll: the scroll's own hit effects and the shooter's hit
    /// statuses run, then it dissolves and its spawn entry goes back to waiting. The object stays
    /// until the collector's orb has flown in and calls Destory.
    /// </summary>
    public void HitEvent(DragProjectileSnapshot snapshot, eCollectionSource collectionSource)
    {
        IsCollected = true;

        if (hitFX)
            LeanPool.Despawn(LeanPool.Spawn(hitFX, transform.position, Quaternion.identity), 1f);

        if (rangeAmplifier != null)
            rangeAmplifier.DisableAndClearAmplify();

        foreach (var effect in ScrollSO.GetEffectsByLevel(ScrollInfo.EffectiveUpgradeLevel))
        {
            if (effect is IOnProjectileHitScroll onHit)
                onHit.OnProjectileHitScroll(this, snapshot);
            if (effect is ExplosionEffect explosion && this is Scroll_Explosion explosionScroll)
                explosion.TriggerAmplifyEffect(explosionScroll, snapshot.DragProjectile);
        }

        // A copy, since a status may expire and leave the list while it runs.
        if (snapshot.Owner != null)
        {
            foreach (var status in snapshot.Owner.StatusMgr.ActiveStatus.ToList())
            {
                if (status is IOnProjectileHitScroll onHit)
                    onHit.OnProjectileHitScroll(this, snapshot);
            }
        }

        OnTriggerEvent();
        DissolveAnim();
    }

    public void Destory()
    {
        Destroy(gameObject);
    }

    #region Amplify & Weaken
    public void AddAmplifyDamage(int value)
    {
        amplifyDamage += value;
    }

    public void RemoveAmplifyDamage(int value)
    {
        amplifyDamage -= value;
    }

    public int GetAmplifyBonus() => amplifyDamage;

    /// <summary>
    /// Amplifiers raise damage only, so shield has no amplify bonus.
    /// </summary>
    public int GetAmplifyShield() => 0;

    public int GetWeakensDamage() => weakensDamage;

    public int GetWeakensShield() => weakensShield;

    /// <summary>
    /// Entering water weakens the scroll and marks it with the water debuff until it rises.
    /// </summary>
    public void FallWater(int damage, int shield)
    {
        weakensDamage += damage;
        weakensShield += shield;
        SetDebuff(ScrollDebuff.WaterArea);
        SetDebuffTurn(ScrollDebuff.WaterArea, 0);
    }

    public void RiseWater(int damage, int shield)
    {
        weakensDamage -= damage;
        weakensShield -= shield;
        OffDebuff(ScrollDebuff.WaterArea);
    }
    #endregion

    #region Description
    /// <summary>
    /// Name (with + when upgraded) and effect text at the entry's current level.
    /// </summary>
    public List<Description> GetDescItemList()
    {
        int level = ScrollInfo.EffectiveUpgradeLevel;
        string name = LocalizationManager.GetTranslation($"DeckName/Name_{deckData.SO.ID}") + (level > 0 ? " +" : "");

        return new List<Description> { new Description(name, deckData.SO.EffectDesc(level), null) };
    }

    protected override void SetDescItemList()
    {
        descList.Clear();
        descList.AddRange(GetDescItemList());
        base.SetDescItemList();
    }
    #endregion
}
