using UnityEngine;

/// <summary>
/// A single hit at or above the threshold adds Vulnerable to the living enemy it struck.
/// </summary>
public class ApplyVulnerableOnHighDamageEffect : BaseRelicEffect
{
    [SerializeField]
    private int damageThreshold; // 약화를 부여할 HP 데미지 임계값 (예: 50)
    [SerializeField]
    private int debuffAmount;   // 부여할 약화 스택 수 (예: 1)

    // --- Setup/Cleanup (OnDealtHpDamageToTarget 구독) ---
    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        // Base setup has to run first, because the subscription below reads this.player.
        base.Setup(player, sprite, visualUtil); // 부모 Setup 호출

        // 플레이어가 Hp 데미지를 입혔을 때 OnPlayerDealtHpDamage 메서드 구독
        if (this.player != null)
            this.player.OnDealtHpDamageToTarget += OnPlayerDealtHpDamage;
    }

    public override void Cleanup()
    {
        base.Cleanup();
        // Without this unsubscribe the handler stays on the player after the relic is removed.
        if (player != null)
            player.OnDealtHpDamageToTarget -= OnPlayerDealtHpDamage;
    }

    // --- 이벤트 핸들러 ---

    /// <summary>
    /// 플레이어가 Hp 데미지를 입혔을 때 호출됩니다.
    /// </summary>
    /// <param name="target">피해를 입은 대상</param>
    /// <param name="hpDamage">입힌 Hp 피해량</param>
    private void OnPlayerDealtHpDamage(Entity target, int hpDamage)
    {
        // 1. 데미지 임계값 이상인지 확인
        if (hpDamage < damageThreshold)
            return;

        // 2. 대상이 유효한 Enemy인지 확인
        if (target is Enemy enemy && !enemy.IsDead)
        {
            // 3. 약화(Vulnerable) 버프 스택 부여
            StatusBase vulnerableDebuff = enemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
            // If the Vulnerable base is missing, only the icon effect plays.
            if (vulnerableDebuff != null)
            {
                // 약화(Vulnerable) 스택 부여
                enemy.StatusMgr.AddBuff(vulnerableDebuff, debuffAmount, player);
            }

            // 4. 시각적 효과 재생
            PlayRelicIconEffect();
        }
    }
}
