/*
 * Counts the player's projectile launches and grants a configured buff to the player on every
 * targetShot-th launch, showing the running count on the relic icon.
 */
using UnityEngine;

public class GrantBuffOnNthShotEffect : BaseRelicEffect
{
    [SerializeField] private int targetShot;
    [SerializeField] private eBuffType buffTypeToGrant;
    [SerializeField] private int buffAmount;

    private int shotCounter = 0;

    public override int DisplayCount => shotCounter;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        // The count restarts on each Setup, and the icon is refreshed right away.
        shotCounter = 0;

        if (player != null)
        {
            player.OnProjectileLaunched += HandlePlayerShot;
        }
        NotifyCountChanged();
    }

    public override void Cleanup()
    {
        if (player != null)
        {
            player.OnProjectileLaunched -= HandlePlayerShot;
        }
        base.Cleanup();
    }

    private void HandlePlayerShot()
    {
        shotCounter++;
        // With targetShot 3, shots one and two only count; the third grants the buff and resets
        // the count to 0. A targetShot of 0 or less grants on every shot.
        if (shotCounter >= targetShot)
        {
            var buff = player.StatusMgr.GetBuffBaseForType(buffTypeToGrant);
            // Skipped if no buff base exists for the type, but the icon still plays and the count
            // still resets.
            if (buff != null) player.StatusMgr.AddBuff(buff, buffAmount, player);

            PlayRelicIconEffect();
            shotCounter = 0;
        }
        // The icon is notified after the reset, so it shows 0 after a grant.
        NotifyCountChanged();
    }
}
