/*
 * Post-turn-start relic effect that gives a one-time shield on a set turn. Each call copies the
 * player's PlayerTurnCount into currentTurn for display; when it equals targetTurn, the player
 * gains shieldAmount shield, the relic is disabled, and later calls return false at once.
 */
using UnityEngine;

public class TurnTimedShieldEffect : BaseRelicEffect, IPostTurnStartHandler, IRelicDisplayInfoProvider
{
    [SerializeField]
    private int targetTurn;
    private int currentTurn; 
    [SerializeField]
    private int shieldAmount;
    private bool isTriggered = false;

    public event System.Action<int> onCountChanged;
    public int CurrentCount => currentTurn;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        isTriggered = false;
    }

    public bool OnPostTurnStart()
    {
        if (isTriggered)
            return false;

        currentTurn = player.PlayerTurnCount;        

        // Exact equality: a turn count already past targetTurn never fires.
        if(currentTurn == targetTurn)
        {
            PlayRelicIconEffect();
            player.AddShield(shieldAmount);

            // Notify UI
            onCountChanged?.Invoke(0);
            SetAvailable(false);
            isTriggered = true;

            return true;
        }

        // Notify UI
        onCountChanged?.Invoke(currentTurn);
        return false;
    }
}
