using UnityEngine;

/// <summary>
/// Grants strength at player turn end if the player did not attack that turn.
/// </summary>
public class NoAttackStrengthEffect : BaseRelicEffect
{
    [SerializeField]
    private int strengthBonus;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
    }

    private void CheckThisTurnAttack(bool isFirst)
    {
        // 첫 턴에는 공격이 초기값(false)이므로 검사를 생략합니다.
        if (isFirst) return;

        // 상태가 바뀌어 핸들러가 호출될 때, 이전 플레이어 턴에 공격을 하지 않았다면 아래 버프 실행
        if (!player.DidAttackThisTurn)
        {
            player.StatusMgr.AddBuff(player.StatusMgr.GetBuffBaseForType(eBuffType.Strength), strengthBonus);
        }
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity owner)
    {
        // Only the end of the player's turn counts.
        if (trigger != RelicEffectTrigger.PlayerTurnEnd) return;

        if (!player.DidAttackThisTurn)
        {
            // This path adds raw power, not a Strength buff stack.
            player.AddPower(strengthBonus);
        }
    }
}
