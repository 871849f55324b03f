/*
 * Splits one hit into the part a shield absorbed and the part that reached HP; totalDamage sums
 * them, so 3 and 5 give 8.
 */
using UnityEngine;

public struct DamageInfo
{
    public int blockedDamage { get; private set; }
    public int hpDamage { get; private set; }
    public int totalDamage
    {
        get { return blockedDamage + hpDamage; }
    }

    public DamageInfo(int blockedDamage, int hpDamage) // 생성자에서 프로퍼티를 초기화합니다.
    {
        this.blockedDamage = blockedDamage;
        this.hpDamage = hpDamage;
    }
}
