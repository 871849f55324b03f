/*
 * Runtime state for one deck entry: a cooldown counter and a temporary upgrade level added on top
 * of the entry's permanent level.
 */
using UnityEngine;

public class SpawnObjectInfo
{
    private DeckData deckData;
    private int cooldown;

    public DeckData DeckData => deckData;

    /// <summary>
    /// 임시(1회성) 업그레이드 레벨
    /// </summary>
    public int TemporaryUpgradeLevel { get; private set; }

    public int EffectiveUpgradeLevel
    {
        get { return deckData.UpgradeLevel + TemporaryUpgradeLevel; }
    }

    public int MaxCooldown
    {
        // Example: upgrade level 1 plus one temporary upgrade gives effective level 2, and the
        // limit is what the SO returns for level 2.
        get { return deckData.SO.GetCooldown(EffectiveUpgradeLevel); }
    }

    public int CurrentCooldown
    {
        get { return cooldown; }
        set
        {
            // Clamping keeps the counter within 0..MaxCooldown, so DecreaseCooldown at 0 stays at
            // 0; the constructor writes the field directly and skips this clamp.
            cooldown = Mathf.Clamp(value, 0, MaxCooldown);
        }
    }

    public bool IsWaitingCooldown
    {
        get
        {
            return CurrentCooldown > 0;
        }
    }

    public SpawnableItem CurrentItem { get; set; }

    public SpawnObjectInfo(DeckData deckData, int coolDown)
    {
        this.deckData = deckData;
        cooldown = coolDown;
        TemporaryUpgradeLevel = 0;
    }

    public void ResetCoolDown()
    {
        CurrentCooldown = MaxCooldown;
    }

    public void DecreaseCooldown()
    {
        CurrentCooldown--;
    }

    public void AddTemporaryUpgrade()
    {
        TemporaryUpgradeLevel++;
    }

    public void ResetTemporaryUpgrade()
    {
        TemporaryUpgradeLevel = 0;
    }
}
