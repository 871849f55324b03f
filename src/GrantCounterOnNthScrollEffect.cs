using UnityEngine;

/// <summary>
/// Every targetCount scroll uses grants Counter stacks. The display runs 1..targetCount.
/// </summary>
public class GrantCounterOnNthScrollEffect : BaseRelicEffect
{
    [SerializeField]
    private int targetCount;
    [SerializeField]
    private int buffAmount;
    private int currentCountForUI; // UI 표시를 위한 변수 추가

    public override int DisplayCount => currentCountForUI; // Relic UI에 표시할 숫자 제공

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        if (this.player == null) return;
        this.player.OnScrollUseCountChanged += OnBeforeEffectExecute;

        // 초기 상태 UI 반영
        currentCountForUI = this.player != null ? this.player.ScrollUseCounter % targetCount : 0;
        NotifyCountChanged();
    }

    public override void Cleanup()
    {
        if (player != null)
            player.OnScrollUseCountChanged -= OnBeforeEffectExecute;
        base.Cleanup();
    }

    private void OnBeforeEffectExecute(ScrollUseContext context)
    {
        // Player의 카운터는 이미 증가했으므로, UI에 표시할 현재 카운트를 계산합니다.
        int displayCount = (context.CurrentUseCount % targetCount == 0 && context.CurrentUseCount > 0)
                           ? targetCount
                           : context.CurrentUseCount % targetCount;

        // 2. UI 숫자가 변경된 경우에만 이벤트 전파
        if (currentCountForUI != displayCount)
        {
            currentCountForUI = displayCount;
            NotifyCountChanged();
        }

        // 3. 목표 횟수 도달 시 Counter 획득
        if (currentCountForUI == targetCount)
        {
            var statusBase = player.StatusMgr.GetBuffBaseForType(eBuffType.Counter);
            if (statusBase != null)
            {
                player.StatusMgr.AddBuff(statusBase, buffAmount, player);
                PlayRelicIconEffect();
            }
        }
    }
}
