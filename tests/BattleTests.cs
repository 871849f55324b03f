using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : BattleTest
{
    void Start()
    {
        Build(EnemyOf(50, Attack(3)), new[] { ScrollOf(Effect<AttackEffect>(4)), ScrollOf(Effect<AttackEffect>(2)) });
        Assert.True(Host.RunUntil(() => Player.CanAim, 300));
    }

    [Fact]
    public void ShotCollectsTheDeckWhichHurtsTheEnemyThenTheEnemyPatternHurtsThePlayer()
    {
        Start();
        Assert.Equal(eTurnState.PlayerTurn, Battle.TurnState);
        Assert.Equal(50, Enemy.MaxHp);
        Assert.Equal(2, Battle.ScrollSpawner.SpawnedList.Count);
        Assert.Single(Enemy.ActionIconList);

        DragAndRelease();
        Assert.False(Player.CanAim);
        Assert.Equal(2, ShotTouchesScrolls(2));
        Assert.True(RunDeliveringDeckHits(() => Battle.TurnState == eTurnState.EnemyTurn), string.Join("\n", Host.Log));
        Assert.Equal(2, Player.ScrollCollector.TotalCollectCount);
        Assert.Equal(50 - 4 - 2, Enemy.CurrentHp);
        Assert.Equal(30, Player.CurrentHp);

        Assert.True(Host.RunUntil(() => Player.CurrentHp < 30, 600));
        Assert.Equal(27, Player.CurrentHp);
        Assert.True(Host.RunUntil(() => Battle.TurnState == eTurnState.PlayerTurn && Player.CanAim, 600));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Theory]
    [InlineData(5, 8, 3, 0)]   // shield absorbs 5, 3 reaches hp
    [InlineData(5, 3, 0, 2)]   // shield takes it all
    [InlineData(0, 0, 1, 0)]   // a hit is at least 1
    public void TakeDamageGoesThroughShieldFirst(int shield, int damage, int hpLoss, int shieldLeft)
    {
        Start();
        Enemy.AddShield(shield);
        Assert.Equal(hpLoss, Enemy.TakeDamage(damage, Player));
        Assert.Equal(50 - hpLoss, Enemy.CurrentHp);
        Assert.Equal(shieldLeft, Enemy.ShieldPoint);
    }

    [Fact]
    public void EnemyDeathEndsTheBattleInTheRewardFlow()
    {
        Start();
        Player.Attack(Enemy, 999);
        Enemy.EffectExecuted();
        Assert.Equal(eTurnState.Won, Battle.TurnState);
        Assert.True(Host.RunUntil(() => RewardPanel.gameObject.activeSelf, 300));
        Assert.False(ResultPanel.gameObject.activeSelf);
        Assert.True(RewardPanel.brpGoldVal > 0);
        Assert.Equal(RewardPanel.brpGoldVal, Gdm.stageProgressData.gold);
    }

    [Fact]
    public void PlayerDeathEndsTheBattleInTheResultFlow()
    {
        Start();
        Enemy.Attack(Player, 999);
        Player.EffectExecuted();
        Assert.Equal(eTurnState.Lost, Battle.TurnState);
        Assert.True(Host.RunUntil(() => ResultPanel.gameObject.activeSelf, 300));
        Assert.False(RewardPanel.gameObject.activeSelf);
    }
}
