using UnityEngine;
using I2.Loc;

/// <summary>
/// Applies difficulty modifiers. Tier N switches on when _abyssLevel &gt; N - 1, so every effect
/// stays on at all higher tiers.
/// </summary>
public class AbyssManager
{
    private int _abyssLevel;

    public void SetAbyssLevel(int level)
    {
        _abyssLevel = level;
    }

    /// <summary>
    /// Returns the localized description for the given level, not for the stored _abyssLevel.
    /// </summary>
    public string AbyssDebuffDescription(int level)
    {
        return LocalizationManager.GetTranslation($"Title/AbyssLevel_{level}", true, 0, true, false, null, null, true);
    }

    /// <summary>
    /// Abyss 1 : 일반 적 HP 10% 증가
    /// </summary>
    public int NormalEnemyHp(int hp)
    {
        // RoundToInt rounds halves to even, for example 15 * 1.1 = 16.5, which gives 16.
        if (_abyssLevel > 0)
            return Mathf.RoundToInt(hp * 1.1f);
        else
            return hp;
    }

    /// <summary>
    /// Abyss 2 : 정예 적 HP 10% 증가
    /// </summary>
    public int EliteEnemyHp(int hp)
    {
        if (_abyssLevel > 1)
            return Mathf.RoundToInt(hp * 1.1f);
        else
            return hp;
    }

    /// <summary>
    /// Abyss 3 : 보스 적 HP 10% 증가
    /// </summary>
    public int BossEnemyHp(int hp)
    {
        if (_abyssLevel > 2)
            return Mathf.RoundToInt(hp * 1.1f);
        else
            return hp;
    }

    /// <summary>
    /// Abyss 4 : 유령 항아리 생성
    /// </summary>
    public void AbyssGhost(BattleSystem bs)
    {
        // Places two obstacles on the battle system.
        if (_abyssLevel > 3)
            bs.CreateObstacles(2);
    }

    /// <summary>
    /// Abyss 5 : 일반 적 공격 10% 증가
    /// </summary>
    public int NormalEnemyAttack(int attack)
    {
        if (_abyssLevel > 4)
            return Mathf.RoundToInt(attack * 1.1f);
        else
            return attack;
    }

    /// <summary>
    /// Abyss 6 : 정예적 공격력 10% 증가
    /// </summary>
    public int EliteEnemyAttack(int attack)
    {
        if (_abyssLevel > 5)
            return Mathf.RoundToInt(attack * 1.1f);
        else
            return attack;
    }

    /// <summary>
    /// Abyss 7 : 보스적 공격력 10% 증가
    /// </summary>
    public int BossEnemyAttack(int attack)
    {
        if (_abyssLevel > 6)
            return Mathf.RoundToInt(attack * 1.1f);
        else
            return attack;
    }

    /// <summary>
    /// Abyss 8 : 상점 아이템 가격 20% 증가
    /// </summary>
    public int SchoolShopPrice(int price)
    {
        // For example a price of 75 becomes 75 * 1.2 = 90.
        if (_abyssLevel > 7)
            return Mathf.RoundToInt(price * 1.2f);
        else
            return price;
    }

    /// <summary>
    /// Abyss 9 : 휴식처에서 회복 감소 (-3)
    /// </summary>
    public int RestSiteHeal(int heal)
    {
        // No lower bound is applied, so a heal of 2 becomes -1.
        if (_abyssLevel > 8)
            return heal - 3;
        else
            return heal;
    }

    /// <summary>
    /// Abyss 10 : 카드 보상에 무조건 저주카드 1장 포함
    /// </summary>
    public bool CurseDeckRewardCheck()
    {
        if (_abyssLevel > 9)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Abyss 11 : 시작시 소환되는 카드 갯수 감소 (-3)
    /// </summary>
    public int StartSpawnDeck(int spawn)
    {
        // No lower bound is applied, so a spawn count below 3 turns negative.
        if (_abyssLevel > 10)
            return spawn - 3;
        else
            return spawn;
    }

    /// <summary>
    /// Abyss 12 : 골드 획득량 20% 감소
    /// </summary>
    public int DropGold(int gold)
    {
        // For example 33 gold becomes 33 * 0.8 = 26.4, which gives 26.
        if (_abyssLevel > 11)
            return Mathf.RoundToInt(gold * 0.8f);
        else
            return gold;
    }

    /// <summary>
    /// Abyss 13 : 카드 크기 20%감소
    /// </summary>
    public Vector3 DeckScale()
    {
        if (_abyssLevel > 12)
            return Vector3.one * 0.8f;
        else
            return Vector3.one;
    }

    /// <summary>
    /// Abyss 14 : 휴식처에 휴식 할 수 있는 공간 줄어듬
    /// </summary>
    public bool RestSiteChanceDown()
    {
        if (_abyssLevel > 13)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Abyss 15 : 저주 카드가 덱 최초 1개 존재
    /// </summary>
    public void CurseDeck()
    {
        if (_abyssLevel > 14)
        {
            // Picks one curse scroll at random; an empty curse list makes the index throw.
            ScrollSO scroll = SingletonPass<GameDataManager>.instance.CursesScrollSOList[Random.Range(0, SingletonPass<GameDataManager>.instance.CursesScrollSOList.Count)];
            SingletonPass<GameDataManager>.instance.AddDeck(scroll, 0);
        }
    }

    /// <summary>
    /// Abyss 16 : 최초 체력 감소
    /// </summary>
    public int PlayerHp(int hp)
    {
        if (_abyssLevel > 15)
            return Mathf.RoundToInt(hp * 0.9f);
        else
            return hp;
    }

    /// <summary>
    /// Abyss 17 : 층 회복 체력 감소
    /// </summary>
    public int FloorHeal()
    {
        // For example a MaxHp of 80 gives 56 above tier 17; below that tier the full MaxHp is
        // returned.
        if (_abyssLevel > 16)
            return Mathf.RoundToInt(SingletonPass<GameDataManager>.instance.stageProgressData.saveStats.MaxHp * 0.7f);
        else
            return SingletonPass<GameDataManager>.instance.stageProgressData.saveStats.MaxHp;
    }

    /// <summary>
    /// Abyss 18 : 미스터리 이벤트(! 노드) 행운 클로버 소모 추가
    /// </summary>
    public bool MysteryEventAbyssCheck()
    {
        if (_abyssLevel > 17)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Abyss 19 : 발사체 당 통과 대상 감소
    /// </summary>
    public int ProjectileCollision(int collision)
    {
        // No lower bound is applied, so a collision count of 0 becomes -1.
        if (_abyssLevel > 18)
            return collision - 1;
        else
            return collision;
    }

    /// <summary>
    /// Abyss 20 : 최초 얼림 1턴 추가
    /// </summary>
    public bool LastBossTurn()
    {
        // True only on the top floor's boss node at tier 20 or higher.
        if (_abyssLevel > 19 && SingletonPass<GameDataManager>.instance.FloorSO.TopFloor == SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor && SingletonPass<GameDataManager>.instance.BossCheck())
            return true;
        else
            return false;
    }
}
