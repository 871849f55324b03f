/*
 * Relic effect that, as an IPostTurnStartHandler, counts turn starts and every turnInterval turns
 * starts a coroutine spawning spawnCount random scrolls. DisplayCount and CurrentCount both expose
 * turnCounter, which Setup resets.
 */
using UnityEngine;

public class SpawnScrollOnNthTurnEffect : BaseRelicEffect, IPostTurnStartHandler
{
    [Header("효과 로직")]
    [SerializeField]
    [Tooltip("몇 턴마다 효과를 발동할지")]
    private int turnInterval;
    [SerializeField]
    [Tooltip("생성할 부적의 개수")]
    private int spawnCount;
    private int turnCounter = 0;

    public event System.Action<int> onCountChanged;
    public override int DisplayCount => turnCounter;
    public int CurrentCount => turnCounter;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        turnCounter = 0;
    }

    public bool OnPostTurnStart()
    {
        turnCounter++;

        if(turnCounter >= turnInterval)
        {
            if(player != null)
            {
                player.StartCoroutine(player.DeckEffectManager.ScrollSpawner.SpawnRandomScrollsByType(spawnCount, new eDeckType[0]));
            }
            // Example with an interval of 3: the third turn start spawns, notifies listeners with
            // 0, and resets the counter.
            onCountChanged?.Invoke(0); // UI/아이콘 리셋
            PlayRelicIconEffect();  // 효과 발동 연출
            turnCounter = 0; // 카운터 리셋
        }

        // follow UI
        NotifyCountChanged();

        // Always returns false, whether or not the spawn fired.
        return false;
    }
}
