using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7, 8, 10: enemy abilities, deck (scroll) effects, statuses, on the battle scene of BattleFixture.</summary>
public class EffectTests : BattleTest
{
    /// <summary>The battle set up (BattleSystem.Start); without the round loop the rules are driven alone.</summary>
    void Scene(EnemySO enemy = null, ScrollSO[] deck = null, bool roundLoop = false)
    {
        Build(enemy ?? EnemyOf(40, Attack(3)), deck ?? new ScrollSO[0]);
        WithStatuses();
        if (!roundLoop) Battle.StopCoroutine(Get<Coroutine>(Battle, "playerCoroutine"));
    }

    /// <summary>What the scene adds for statuses: the icon manager and the status templates each EntityStatusManager
    /// lists.</summary>
    void WithStatuses(params StatusBase[] extra)
    {
        BuffIconManager();
        Host.Frame(); // BattleSystem.Start: stage, player, enemies
        var templates = SceneStatusTemplates();
        templates.AddRange(extra);
        foreach (var e in new Entity[] { Player, Enemy })
            AddStatusTemplates(e.StatusMgr, templates);
    }

    static StatusBase Add(Entity e, eDebuffType type, int value) => e.StatusMgr.AddBuff(e.StatusMgr.GetDebuffBaseForType(type), value);
    static StatusBase Add(Entity e, eBuffType type, int value) => e.StatusMgr.AddBuff(e.StatusMgr.GetBuffBaseForType(type), value);

    // ---- Statuses ----

    [Fact]
    public void PoisonHurtsAtEachTurnStartThenWearsOff()
    {
        Scene();
        Add(Player, eDebuffType.Poison, 3);
        var icon = Player.StatusMgr.GetComponentInChildren<UIEntityBuffItem>();
        var shown = new List<(int, string)> { (Player.CurrentHp, Get<TextMeshProUGUI>(icon, "valueTxt").text) };
        for (int turn = 0; turn < 3; turn++)
        {
            Player.StartTurn();
            shown.Add((Player.CurrentHp, Get<TextMeshProUGUI>(icon, "valueTxt").text));
        }
        Assert.Equal(new[] { (30, "3"), (27, "2"), (25, "1"), (24, "1") }, shown);
        Assert.False(Player.StatusMgr.HasAnyStatus);
        Player.StartTurn();
        Host.Frames(10);
        Assert.Equal(24, Player.CurrentHp);
        Assert.False(icon.gameObject.activeInHierarchy);
        AssertNoExceptions();
    }

    static void Apply(Entity attacker, Entity target, string statuses)
    {
        foreach (var s in statuses.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            var (who, name, value) = (s[0] == '>' ? target : attacker, s.TrimStart('>').Split(':')[0], int.Parse(s.Split(':')[1]));
            if (name == "Shield") who.AddShield(value);
            else if (System.Enum.TryParse<eBuffType>(name, out var buff)) Add(who, buff, value);
            else Add(who, System.Enum.Parse<eDebuffType>(name), value);
        }
    }

    /// <summary>Enemy hits player: attacker statuses plain, the target's prefixed with '>'.</summary>
    [Theory]
    [InlineData("", 6, 6)]
    [InlineData(">Vulnerable:2", 5, 8)]          // x1.5, half rounds up
    [InlineData("Strength:2", 5, 7)]
    [InlineData("Strength:1 Strength:2", 5, 8)]  // strength stacks
    [InlineData("Chills:2", 7, 6)]               // weakened: x0.8 rounded
    [InlineData("Strength:3 Chills:1", 10, 11)]  // strength added after the ratio
    [InlineData("Suppression:2", 5, 3)]
    [InlineData("Suppression:9", 5, 1)]          // any hit deals at least 1
    [InlineData(">Shield:5", 8, 3)]              // the shield absorbs first
    [InlineData(">Shield:5 >Vulnerable:1", 4, 1)]
    [InlineData(">Avoidance:1", 5, 0)]           // dodged once the shield is spent
    public void DamageModifiersAndShield(string statuses, int damage, int hpLost)
    {
        Scene();
        Apply(Enemy, Player, statuses);
        Enemy.Attack(Player, damage);
        Assert.Equal(hpLost, 30 - Player.CurrentHp);
        AssertNoExceptions();
    }

    [Fact]
    public void ShieldLeftAfterAHitIsClearedAtTurnStart()
    {
        Scene();
        Player.AddShield(10);
        Enemy.Attack(Player, 4);
        Assert.Equal((30, 6), (Player.CurrentHp, Player.ShieldPoint));
        Player.StartTurn();
        Assert.Equal(0, Player.ShieldPoint);
        Add(Player, eDebuffType.ShieldBlock, 1);
        Player.AddShield(5);
        Assert.Equal(0, Player.ShieldPoint);
    }

    [Fact]
    public void SameDebuffStacksIntoOneInstanceAndImmunityBlocksOne()
    {
        Scene();
        var first = Add(Enemy, eDebuffType.Vulnerable, 2);
        Assert.Same(first, Add(Enemy, eDebuffType.Vulnerable, 1));
        Assert.Equal(3, first.GetDisplayValue());
        Enemy.StatusMgr.OnTurnEnd();
        Enemy.StatusMgr.OnTurnEnd();
        Assert.True(Enemy.StatusMgr.HasDebuffType(eDebuffType.Vulnerable));
        Enemy.StatusMgr.OnTurnEnd();
        Assert.False(Enemy.StatusMgr.HasDebuffType(eDebuffType.Vulnerable));

        Add(Player, eBuffType.DebuffImmunity, 1);
        Assert.Null(Add(Player, eDebuffType.Poison, 4));
        Assert.False(Player.StatusMgr.HasBuffType(eBuffType.DebuffImmunity));
        Assert.NotNull(Add(Player, eDebuffType.Poison, 4));

        Add(Player, eBuffType.DebuffImmunity, 1); // a debuff shown with an icon of its own is blocked too
        Assert.Null(Player.StatusMgr.AddBuff(OwnIcon(Debuff<DebuffChills>(eDebuffType.Chills)), 2));
        Assert.False(Player.StatusMgr.HasDebuffType(eDebuffType.Chills));
        AssertNoExceptions();
    }

    /// <summary>A status template whose every application gets an icon of its own.</summary>
    static StatusBase OwnIcon(StatusBase template)
    {
        Set(template.StatusSO, "canStackMultipleIcons", false);
        return template;
    }

    [Fact]
    public void AmplifyIconKeepsShowingItsMultiplierAsItsTurnsRunDown()
    {
        Scene();
        Player.StatusMgr.AddBuff(OwnIcon(Buff<BuffStrengthAmplify>(eBuffType.StrengthAmplify)), 2, 1.5f);
        var text = Get<TextMeshProUGUI>(Player.StatusMgr.GetComponentInChildren<UIEntityBuffItem>(), "valueTxt");
        Assert.Equal("1.5", text.text);
        Player.StatusMgr.OnTurnEnd();
        Assert.True(Player.StatusMgr.HasBuffType(eBuffType.StrengthAmplify));
        Assert.Equal("1.5", text.text);
        AssertNoExceptions();
    }

    /// <summary>The retaliation shield strikes back with the shield left after the hit, and frees its owner even when the
    /// attacker has died before the strike.</summary>
    [Theory]
    [InlineData(false, 37)]
    [InlineData(true, 0)]
    public void RetaliationShieldStrikesBackAndFreesItsOwner(bool attackerDies, int enemyHp)
    {
        Scene();
        AddStatusTemplates(Player.StatusMgr, new[] { Buff<BuffRetaliationShield>(eBuffType.Retribution) });
        Add(Player, eBuffType.Retribution, 1);
        Player.AddShield(5);
        Enemy.Attack(Player, 2);
        Assert.True(Player.isCounterAttack);
        if (attackerDies) Player.Attack(Enemy, 999);
        Host.Frames(60);
        Assert.Equal((enemyHp, false, false), (System.Math.Max(Enemy.CurrentHp, 0), Player.enemyActionTime, Player.isCounterAttack));
        AssertNoExceptions();
    }

    // ---- Deck (scroll) effects ----

    /// <summary>The shot's pickups as the collector holds them once they have landed (extra damage/shield from amplifiers).</summary>
    CollectedScroll Collected(ScrollSO so, int extraDamage = 0, int extraShield = 0)
    {
        var deck = new DeckData(so);
        var orb = Make<UIPlayerDeckItem>(d => Set(d, "orb", Part<OrbLayoutElement>(d.transform)));
        var c = new CollectedScroll { scrollSO = (ScrollSO)deck.SO, DeckData = deck, orbObject = orb, isMoved = true, extraDamage = extraDamage, extraShield = extraShield };
        Player.ScrollCollector.CollectedScrolls.Add(c);
        return c;
    }

    /// <summary>BattleSystem's call after the collect phase; deck shots reach the enemy as the physics would deliver them.</summary>
    void UseDeck()
    {
        Player.UseDeck(true);
        Assert.True(RunDeliveringDeckHits(() => !Player.ScrollCollector.HasUsableScrolls, 900), Log());
        AssertNoExceptions();
    }

    [Fact]
    public void UsedScrollsHurtPoisonAndShield()
    {
        Scene();
        Collected(ScrollOf(Effect<AttackEffect>(5)));
        Collected(ScrollOf(Effect<ShieldEffect>(4), Effect<PoisonEffect>(3)));
        UseDeck();
        Assert.Equal((35, 4), (Enemy.CurrentHp, Player.ShieldPoint));
        Enemy.StartTurn();
        Assert.Equal(32, Enemy.CurrentHp);
    }

    /// <summary>Attack scroll damage: value, the landed scroll's extra damage, crit doubling both, then the fight's modifiers.</summary>
    [Theory]
    [InlineData("", 0, 5)]
    [InlineData("", 3, 8)]
    [InlineData("GuaranteedCritical:1", 3, 16)]
    [InlineData("Strength:2", 0, 7)]
    [InlineData(">Vulnerable:1", 0, 8)]
    public void AttackScrollDamage(string statuses, int extraDamage, int hpLost)
    {
        Scene();
        Apply(Player, Enemy, statuses);
        Collected(ScrollOf(Effect<AttackEffect>(5)), extraDamage);
        UseDeck();
        Assert.Equal(hpLost, 40 - Enemy.CurrentHp);
    }

    [Fact]
    public void ShieldScrollAddsItsLandedExtraAndStrengthThisTurnIsTakenBackAtTurnEnd()
    {
        Scene();
        Collected(ScrollOf(Effect<ShieldEffect>(4)), extraShield: 2);
        Collected(ScrollOf(Effect<StrengthDownOnTurnEndEffect>(3)));
        UseDeck();
        Assert.Equal((6, 3), (Player.ShieldPoint, Player.PowerPoint));
        Player.StatusMgr.OnMyTurnEnd();
        Assert.Equal(0, Player.PowerPoint);
        Assert.False(Player.StatusMgr.HasAnyStatus);
    }

    [Fact]
    public void DelayedAttackScrollStrikesEveryEnemyWhenItsStormRunsOut()
    {
        Scene();
        Collected(ScrollOf(Effect<DelayedAttackEffect>(2)));
        UseDeck();
        Add(Enemy, eDebuffType.Vulnerable, 3);
        Player.StatusMgr.OnMyTurnEnd();
        Host.Frames(30);
        Assert.Equal(40, Enemy.CurrentHp);
        Player.StatusMgr.OnMyTurnEnd();
        Host.Frames(30);
        Assert.Equal(40 - 30, Enemy.CurrentHp);
        AssertNoExceptions();
    }

    [Fact]
    public void ShieldBlockScrollBlocksTheOpponentsShields()
    {
        Scene();
        Collected(ScrollOf(Effect<AddShieldBlockEffect>(1)));
        UseDeck();
        Assert.Equal((true, false), (Enemy.StatusMgr.HasDebuffType(eDebuffType.ShieldBlock), Player.StatusMgr.HasDebuffType(eDebuffType.ShieldBlock)));

        ReplayedByEnemy(Effect<AddShieldBlockEffect>(1), 1f);
        Player.AddShield(5);
        Assert.Equal(0, Player.ShieldPoint);
        AssertNoExceptions();
    }

    // ---- Enemy abilities ----

    /// <summary>The enemy's prefab carries the ability component, as its asset does.</summary>
    static EnemySO EnemyWith<T>(int hp, params Pattern[] patterns) where T : EnemyAbilityBase
    {
        var so = EnemyOf(hp, patterns);
        so.EnemyObj.AddComponent<T>();
        return so;
    }

    [Fact]
    public void BloodfishAttackPatternBleedsThePlayerWhoBleedsAtHisTurnStart()
    {
        Scene(EnemyWith<RazorScaledBloodfishAbility>(40, Attack(3)), roundLoop: true);
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        DragAndRelease();
        ShotTouchesScrolls(0);
        Assert.True(Host.RunUntil(() => Player.CurrentHp < 30, 1200), Log());
        Assert.Equal(27, Player.CurrentHp);
        Assert.True(Player.StatusMgr.HasDebuffType(eDebuffType.Bleeding));
        Assert.True(Host.RunUntil(() => Player.CanAim, 1200));
        Assert.Equal(25, Player.CurrentHp);
        Assert.False(Player.StatusMgr.HasDebuffType(eDebuffType.Bleeding));
        AssertNoExceptions();
    }

    [Fact]
    public void AttackIntentFollowsTheEnemysModifiersAndMatchesItsHit()
    {
        Scene();
        Enemy.EnemyPatternSetup(Player);
        var intent = Enemy.ActionIconList.Single();
        var shown = new List<int> { intent.GetValue() };
        Add(Enemy, eBuffType.Strength, 2);
        shown.Add(intent.GetValue());
        Add(Enemy, eDebuffType.Chills, 1);
        shown.Add(intent.GetValue());
        Assert.Equal(new[] { 3, 5, 4 }, shown);
        Enemy.StartCoroutine(Enemy.EnemyPatternPlay(Player));
        Assert.True(Host.RunUntil(() => Enemy.isPatternEnd, 300));
        Assert.Equal(26, Player.CurrentHp);
        AssertNoExceptions();
    }

    /// <summary>A boss replaying a scroll (CopyTiger, GateOfTheHell) runs its enemy side, scaled by the fold.</summary>
    [Theory]
    [InlineData("Attack", 5, 2f, 10, 0, 0)]
    [InlineData("Shield", 4, 1.5f, 0, 6, 0)]
    [InlineData("Poison", 3, 2f, 0, 0, 6)]
    public void ScrollReplayedByAnEnemyScalesByItsFold(string kind, int value, float fold, int playerHpLost, int enemyShield, int playerPoison)
    {
        Scene();
        ReplayedByEnemy(kind == "Attack" ? Effect<AttackEffect>(value) : kind == "Shield" ? Effect<ShieldEffect>(value) : Effect<PoisonEffect>(value), fold);
        Assert.Equal((playerHpLost, enemyShield, playerPoison), (30 - Player.CurrentHp, Enemy.ShieldPoint, Player.StatusMgr.GetDebuffValue(eDebuffType.Poison)));
        AssertNoExceptions();
    }

    /// <summary>The effect, on a scroll of the deck, run by the enemy's side to its end.</summary>
    void ReplayedByEnemy(BaseDeckEffect effect, float fold)
    {
        var so = (ScrollSO)new DeckData(ScrollOf(effect)).SO;
        bool done = false;
        Enemy.StartCoroutine(Run(so.GetEffectsByLevel(0)[0].Execute(Enemy, so, fold), () => done = true));
        Assert.True(Host.RunUntil(() => done, 300));
    }

    static System.Collections.IEnumerator Run(System.Collections.IEnumerator inner, System.Action after)
    {
        yield return inner;
        after();
    }

    /// <summary>The fox demon heals by the hp its hit took, not by what the shield absorbed.</summary>
    [Theory]
    [InlineData(0, 6)]
    [InlineData(4, 2)]
    [InlineData(6, 0)]
    public void FoxDemonHealsByTheHpItsHitTook(int playerShield, int healed)
    {
        Scene(EnemyWith<BloodthirstyFoxDemon>(40, Attack(6)));
        Player.Attack(Enemy, 10);
        Player.AddShield(playerShield);
        Enemy.Attack(Player, 6);
        Assert.Equal(30 + healed, Enemy.CurrentHp);
        AssertNoExceptions();
    }

    /// <summary>A scroll whose debuff holder has one child per ScrollDebuff (the prefab's order), each a DeckDebuff.</summary>
    static ScrollSO Sealable(ScrollSO so)
    {
        var holder = so.GetObject.GetComponent<Scroll>().GetComponentInChildren<DeckDebuffManager>(true).transform;
        for (int i = 0; i < System.Enum.GetValues(typeof(ScrollDebuff)).Length; i++)
            Part<DeckDebuff>(holder).gameObject.SetActive(false);
        return so;
    }

    /// <summary>The player's turn with a shot that picks nothing up, then the enemies' turn, up to the next aim.</summary>
    void PassTurn()
    {
        DragAndRelease();
        ShotTouchesScrolls(0);
        Assert.True(Host.RunUntil(() => Battle.TurnState == eTurnState.EnemyTurn, 1200));
        Assert.True(Host.RunUntil(() => Player.CanAim, 1200), Log());
    }

    [Fact]
    public void RatSageSealsTheBoardForTwoTurnsThenTheSealDissolves()
    {
        var sage = EnemyWith<SorcerousRatSageAbility>(40, new Pattern { patternName = EnemyPattern.Ability });
        Set(sage, "_skillSoundList", new List<AudioClip> { new AudioClip(), new AudioClip() });
        Scene(sage, new[] { Sealable(ScrollOf(Effect<AttackEffect>(1))), Sealable(ScrollOf(Effect<ShieldEffect>(1))) }, roundLoop: true);
        Assert.True(Host.RunUntil(() => Player.CanAim, 600));
        var scrolls = Battle.ScrollSpawner.SpawnedList.Select(i => i.CurrentItem).ToList();
        Assert.Equal(2, scrolls.Count);
        int projectile = 1 << LayerMask.NameToLayer("Projectile");
        var seals = new List<int>();
        for (int turn = 0; turn < 3; turn++)
        {
            PassTurn();
            seals.Add(scrolls.Count(s => s.debuffTurn.ContainsKey(ScrollDebuff.Seal) && (s.GetComponent<Collider2D>().excludeLayers.value & projectile) != 0));
        }
        Assert.Equal(new[] { 2, 2, 0 }, seals);
        Assert.All(scrolls, s => Assert.False(s.GetComponentInChildren<DeckDebuffManager>(true).transform.GetChild((int)ScrollDebuff.Seal).gameObject.activeSelf));
        AssertNoExceptions();
    }

    [Fact]
    public void GreedyWraithStealsGoldWithEachHitAndReturnsItWhenKilled()
    {
        var wraith = EnemyWith<GreedyWraithAbility>(40, Attack(2));
        Set(wraith, "_skillSoundList", new List<AudioClip> { new AudioClip(), new AudioClip() });
        Set(wraith, "_skillEffectObjList", new List<GameObject> { Host.Prefab("Hit"), Host.Prefab("Coins") });
        Scene(wraith);
        Gdm.stageProgressData.gold = 25;
        var gold = new List<int>();
        for (int turn = 0; turn < 3; turn++)
        {
            Enemy.EnemyPatternSetup(Player);
            Enemy.StartCoroutine(Enemy.EnemyPatternPlay(Player));
            Assert.True(Host.RunUntil(() => Enemy.isPatternEnd, 300));
            gold.Add(Gdm.stageProgressData.gold);
        }
        Assert.Equal(new[] { 15, 5, 0 }, gold);
        Player.Attack(Enemy, 40);
        Host.Frames(5);
        Assert.Equal(25, Gdm.stageProgressData.gold);
        AssertNoExceptions();
    }

    /// <summary>Her arrow (the character's weapon and shot, aimed by her) picks up an attack scroll and flies on past its
    /// arrival at her collector; the scroll is then played as her deck against the player.</summary>
    [Fact]
    public void SawToothedWitchShotPlaysTheScrollItCollectsAsHerDeck()
    {
        var enemy = AbilityEnemy(typeof(SawToothedWitchAbility), EnemyPattern.Ability);
        Set(enemy.EnemyObj.AddComponent<ScrollCollector>(), "layoutParent", Part<Transform>(enemy.EnemyObj.transform));
        Scene(enemy);
        var witch = Enemy.GetComponent<SawToothedWitchAbility>();
        var weapon = Gdm.CurrentCharacterSO.WeaponSO.WeaponData;
        Set(witch, "enemyWeapon", weapon);
        Set(witch, "arrowObj", weapon.GetDefaultDragEffectSet(0).phaseEffects[0].prefab.GetComponent<DragProjectile>());
        Set(Enemy.ScrollCollector, "orbPrefab", Get<UIPlayerDeckItem>(Player.ScrollCollector, "orbPrefab"));
        Battle.ScrollSpawner.Spawn(new SpawnObjectInfo(new DeckData(ScrollOf(Effect<AttackEffect>(9))), 0));
        SetStatic(typeof(UnityEngine.Random), "rng", new System.Random(1)); // her roll: the sorrowful shot
        Enemy.EnemyPatternSetup(Player);
        Assert.Equal(0, Get<int>(witch, "patternIndex"));
        Enemy.StartCoroutine(Enemy.EnemyPatternPlay(Player));
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<DragProjectile>().Any(), 120), Log());
        var arrow = UnityEngine.Object.FindObjectsOfType<DragProjectile>().Single();
        Send(arrow.GetComponentInChildren<CollectTrigger>(), "OnTriggerEnter2D", Battle.ScrollSpawner.GetComponentInChildren<Scroll>().GetComponent<Collider2D>());
        Host.Frames(20); // 0.67 s; the scroll reaches her collector in 0.5 s
        arrow.DestroyAfterFrame();
        Assert.True(Host.RunUntil(() => Enemy.isPatternEnd, 900), Log());
        Assert.Equal(21, Player.CurrentHp);
        AssertNoExceptions();
    }

    /// <summary>The gate swallows the last card on the field (2), then, holding it, goes on to digest it (4, then 5); a hit
    /// that leaves it no shield while the digestion is pending stuns it and gives the card back.</summary>
    [Fact]
    public void GateOfTheHellDigestsTheLastCardItSwallowedUnlessAHitStunsIt()
    {
        Scene(AbilityEnemy(typeof(GateOfTheHellAbility), EnemyPattern.Ability), new[] { ScrollOf(Effect<AttackEffect>(1)) });
        AddStatusTemplates(Enemy.StatusMgr, new[] { Debuff<DebuffFainting>(eDebuffType.Fainting, eBuffTickTiming.OnMyTurnEnd) });
        var gate = Enemy.GetComponent<GateOfTheHellAbility>();
        Set(gate, "orbPrefab", Get<UIPlayerDeckItem>(Player.ScrollCollector, "orbPrefab"));
        Battle.ScrollSpawner.RequestSpawn(1);
        var patterns = new List<int>();
        for (int turn = 0; turn < 3; turn++)
        {
            SetStatic(typeof(UnityEngine.Random), "rng", new System.Random(0)); // rolls 2 fresh, 4 once a card is held
            Enemy.EnemyPatternSetup(Player);
            patterns.Add(Get<int>(gate, "patternIndex"));
            if (turn == 2) break; // the digestion is shown; the player's hit comes before it plays
            Enemy.StartCoroutine(Enemy.EnemyPatternPlay(Player));
            Assert.True(Host.RunUntil(() => Enemy.isPatternEnd, 300), Log());
            Assert.Empty(Battle.ScrollSpawner.SpawnedList.Concat(Battle.ScrollSpawner.WaitingSpawnList));
        }
        Assert.Equal(new[] { 2, 4, 5 }, patterns);
        Player.Attack(Enemy, 5);
        Assert.True(Enemy.StatusMgr.HasDebuffType(eDebuffType.Fainting));
        Assert.Single(Battle.ScrollSpawner.WaitingSpawnList);
        Assert.DoesNotContain(Enemy.BuffAbilityList, b => b.gameObject.activeSelf);
        AssertNoExceptions();
    }

    /// <summary>Every ability class with its first pattern (the prefab's list); a passive ability rides on an attack.</summary>
    public static TheoryData<System.Type, EnemyPattern> Abilities() => new()
    {
        { typeof(BeastOgreAbility), EnemyPattern.Ability },
        { typeof(BigFacedOgreAbility), EnemyPattern.Ability },
        { typeof(BloodthirstyFoxDemon), EnemyPattern.Attack },
        { typeof(CentipedeWithAWomansFaceAbility), EnemyPattern.Ability },
        { typeof(ColossalSilkwormAbility), EnemyPattern.Attack },
        { typeof(CopyTigerAbility), EnemyPattern.Ability },
        { typeof(CorpseSoldierAbility), EnemyPattern.Ability },
        { typeof(CorruptedTreeSpiritAbility), EnemyPattern.Ability },
        { typeof(DeceptiveWhisperAbility), EnemyPattern.Ability },
        { typeof(DisjointedCourtesanGhostAbility), EnemyPattern.Shield },
        { typeof(EclipsingTerrorAbility), EnemyPattern.Ability },
        { typeof(ElderlyFoxDemonAbility), EnemyPattern.Ability },
        { typeof(FacelessGhostAbility), EnemyPattern.Ability },
        { typeof(FoxborneShifterAbility), EnemyPattern.Attack },
        { typeof(GateOfTheHellAbility), EnemyPattern.Ability },
        { typeof(GiantCarnivorousBirdAbility), EnemyPattern.Ability },
        { typeof(GoldenBoarAbility), EnemyPattern.Ability },
        { typeof(GreedyWraithAbility), EnemyPattern.Attack },
        // LampLIghtAbility: the terror's lamp, it takes MainEnemies[0] for its boss; it runs in EclipsingTerror's room.
        { typeof(ManifestationOfShadowsAbility), EnemyPattern.Ability },
        { typeof(MothersGriefAbility), EnemyPattern.Attack },
        { typeof(NineHeadedGiantTyrantAbility), EnemyPattern.Ability },
        { typeof(OgreChiefAbility), EnemyPattern.Ability },
        // SawToothedWitchAbility: her shot's pickups need the physics engine's contacts; SawToothedWitchShotPlaysTheScrollItCollectsAsHerDeck delivers them.
        { typeof(NineTailedFoxAbility), EnemyPattern.Ability },
        { typeof(OneLeggedPlaguePhantomAbility), EnemyPattern.Ability },
        { typeof(RazorScaledBloodfishAbility), EnemyPattern.Attack },
        { typeof(RebornWanderingDemonAbility), EnemyPattern.Ability },
        { typeof(SerpentScholarInDisguiseAbility), EnemyPattern.Ability },
        { typeof(SinfulBirdAbility), EnemyPattern.Ability },
        { typeof(SorcerousRatSageAbility), EnemyPattern.Ability },
        { typeof(SpiritOfBetrayedInnocenceAbility), EnemyPattern.Ability },
        { typeof(StarvingDemonAbility), EnemyPattern.Ability },
        { typeof(SubmergedRiverGiantAbility), EnemyPattern.Ability },
        { typeof(TigersCursedServantSpiritAbility), EnemyPattern.Ability },
        { typeof(UnkillableIronEatingBeastAbility), EnemyPattern.Ability },
    };

    /// <summary>
    /// The enemy prefab with the ability and its serialized parts, as the asset holds them: icons, sounds, effects,
    /// obstruction scrolls, the enemies it summons, its own prefabs; a pattern list long enough for its branches.
    /// </summary>
    static EnemySO AbilityEnemy(System.Type type, EnemyPattern first)
    {
        var patterns = new[] { new Pattern { patternName = first, value = 3 } }.Concat(Enumerable.Range(1, 5)
            .Select(i => new Pattern { patternName = i % 2 == 1 ? EnemyPattern.Shield : first == EnemyPattern.Ability ? first : EnemyPattern.Attack, value = 3 })).ToArray();
        var so = EnemyOf(60, patterns);
        var prefab = so.EnemyObj;
        var ability = (EnemyAbilityBase)prefab.AddComponent(type);
        Wire(ability, 3, typeof(ParticleSystem));
        foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        {
            if (f.GetValue(ability) is not null and not System.Collections.ICollection { Count: 0 }) continue;
            var t = f.FieldType;
            object value = t == typeof(BuffIcon) ? new BuffIcon { colorIcon = new Sprite() }
                : t == typeof(AudioClip) ? new AudioClip()
                : t == typeof(AudioClip[]) ? new[] { new AudioClip(), new AudioClip(), new AudioClip() }
                : t == typeof(SpawnableSO) ? (type == typeof(OgreChiefAbility) ? Rock() : Obstruction())
                : t == typeof(EnemySO) ? (f.Name == "lampLightSO" ? AbilityEnemy(typeof(LampLIghtAbility), EnemyPattern.Ability) : EnemyOf(10, Attack(1)))
                : t == typeof(List<EnemySO>) ? Enumerable.Range(0, 3).Select(_ => EnemyOf(10, Attack(1))).ToList()
                : t == typeof(List<GiantTyrantHead>) ? Enumerable.Range(0, 9).Select(_ => Head(prefab.transform)).ToList()
                : t == typeof(LineObstruction) || t == typeof(FeatherObject) ? Wire((Component)Host.Prefab(t.Name, t).GetComponent(t), 0, typeof(DescriptionHandler))
                : null;
            if (value != null) f.SetValue(ability, value);
        }
        Set(so, "_skillSoundList", Enumerable.Range(0, 3).Select(_ => new AudioClip()).ToList());
        Set(so, "_skillEffectObjList", Enumerable.Range(0, 3).Select(i => Host.Prefab("Skill" + i)).ToList());
        Set(so, "_idleSpriteList", Enumerable.Range(0, 10).Select(_ => new Sprite()).ToList());
        Set(so, "_skillSpriteList", Enumerable.Range(0, 10).Select(_ => new Sprite()).ToList());
        return so;
    }

    /// <summary>An obstruction piece: a scroll-like item with a body the ability can hold still.</summary>
    static ScrollSO Obstruction()
    {
        var so = Board(ScrollOf(Effect<AttackEffect>(1)));
        so.GetObject.gameObject.AddComponent<Rigidbody2D>();
        return so;
    }

    /// <summary>A scroll whose debuff children include the vine line's collider holder.</summary>
    static ScrollSO Board(ScrollSO so)
    {
        var line = Sealable(so).GetObject.GetComponentInChildren<DeckDebuffManager>(true).transform.GetChild((int)ScrollDebuff.Line);
        Wire(line.gameObject.AddComponent<LineDebuffObject>());
        return so;
    }

    /// <summary>The ogre chief's rock: an obstruction item that keeps its hits in its sprites.</summary>
    static ScrollSO Rock()
    {
        var so = Obstruction();
        var rock = RockPrefab();
        rock.gameObject.AddComponent<Rigidbody2D>();
        Set(so, "spawnableObject", rock);
        return so;
    }

    static GiantTyrantHead Head(Transform parent)
    {
        var head = Wire(Part<GiantTyrantHead>(parent), 0, typeof(ParticleSystem));
        Get<SpriteRenderer>(head, "headSpriteRenderer").material = new Material((Shader)null);
        Set(head, "headSpriteList", Enumerable.Range(0, 9).Select(_ => new Sprite()).ToList());
        Set(head, "headGlowSpriteList", Enumerable.Range(0, 9).Select(_ => new Sprite()).ToList());
        return head;
    }

    string BattleState() => string.Join(" | ", new Entity[] { Player }.Concat(Battle.Enemies).Select(e =>
            $"{e.CurrentHp}/{e.ShieldPoint}/{e.PowerPoint} @{Battle.EnemyParent.IndexOf(e.transform.parent)} {e.BuffAbilityList.Count(b => b.gameObject.activeSelf)} {string.Join(",", e.StatusMgr.ActiveStatus.Select(s => s.GetType().Name + s.GetDisplayValue()))}"))
        + $" gold {Gdm.stageProgressData.gold} board {Battle.ScrollSpawner.GetComponentsInChildren<SpawnableItem>().Length}"
        + $" debuffs {Battle.ScrollSpawner.GetComponentsInChildren<Scroll>().Sum(s => s.debuffTurn.Count)}";

    /// <summary>The terror's room: its lamp beside it, the deck lists its engulfing covers, its fog's renderer.</summary>
    void TerrorRoom(EclipsingTerrorAbility terror)
    {
        var group = Get<List<StageEnemySO>>(Gdm.currentStageSO, "_normalEnemyDataList")[0];
        Get<List<EnemySO>>(group, "_enemyList").Add(Get<EnemySO>(terror, "lampLightSO"));
        Set(Battle, "uiDeckListPanelNew", Parts(Panel<UIDeckListPanelNew>(Battle.transform), "deckListScrollRect"));
        Set(Battle, "uiWaitingSpawnDeckManager", Parts(Panel<UIWaitingSpawnDeckManager>(Battle.transform), "hoverRoot"));
        Get<GameObject>(terror, "fearFogParticleObj").AddComponent<ParticleSystemRenderer>();
    }

    /// <summary>
    /// Set-up and up to three rounds of the loop (the player picks up nothing, then one scroll, then two): no exception,
    /// the enemy's turns change the fight (hp, shield, power, statuses, ability icons, slots, gold, the board), and an
    /// Attack or Shield first pattern lands on the first turn.
    /// </summary>
    [Theory]
    [MemberData(nameof(Abilities))]
    public void EnemyAbilityPlaysThroughTheRoundLoop(System.Type type, EnemyPattern first)
    {
        SetStatic(typeof(UnityEngine.Random), "rng", new System.Random(7)); // the patterns' rolls, the same each run
        var enemy = AbilityEnemy(type, first);
        Build(enemy, new[] { Board(ScrollOf(Effect<AttackEffect>(1))), Board(ScrollOf(Effect<ShieldEffect>(1))) }, 100);
        RewardPanelParts();
        if (enemy.EnemyObj.GetComponent<EclipsingTerrorAbility>() is { } terror) TerrorRoom(terror);
        if (enemy.EnemyObj.GetComponent<GateOfTheHellAbility>() is { } gate) Set(gate, "orbPrefab", Get<UIPlayerDeckItem>(Player.ScrollCollector, "orbPrefab")); // the deck's own orb
        Set(Battle, "enemyParent", Enumerable.Range(0, 4).Select(_ => Part<Transform>(Battle.transform)).ToList()); // a boss room's four slots
        Parts(Battle.ScrollSpawner, "waterZone", "waterEff", "waterSparkleEff");
        Get<Transform>(Battle.ScrollSpawner, "waterZone").gameObject.SetActive(false);
        WithStatuses(Debuff<DebuffFainting>(eDebuffType.Fainting, eBuffTickTiming.OnMyTurnEnd), Debuff<Debuffdisarray>(eDebuffType.Disarray, eBuffTickTiming.OnMyTurnEnd),
            Debuff<DebuffConstraints>(eDebuffType.Constraints, eBuffTickTiming.OnMyTurnEnd), Buff<BuffCounter>(eBuffType.Counter, eBuffTickTiming.OnMyTurnStart));
        Gdm.stageProgressData.gold = 50;
        foreach (var e in Battle.Enemies) e.EntityAnimator.Play("Enemy_Idle"); // the state the Animator rests in between skills
        Assert.True(Host.RunUntil(() => Player.CanAim, 600), Log());
        var turns = new List<(string before, string after)>();
        for (int round = 0; round < 3 && Battle.TurnState != eTurnState.Won; round++)
        {
            Assert.True(Host.RunUntil(() => Battle.Enemies.All(e => !e.enemyActionTime), 600)); // the player waits out the enemy's show
            DragAndRelease();
            ShotTouchesScrolls(round);
            Assert.True(RunDeliveringDeckHits(() => Battle.TurnState == eTurnState.EnemyTurn, 1200), Log());
            var before = BattleState();
            Assert.True(Host.RunUntil(() => Player.CanAim || Battle.TurnState == eTurnState.Won, 1200), Log());
            turns.Add((before, BattleState()));
        }
        AssertNoExceptions();
        Assert.Contains(turns, t => t.before != t.after);
        if (first == EnemyPattern.Attack) Assert.True(Player.CurrentHp < 100);
        if (first == EnemyPattern.Shield) Assert.Contains("60/3/", turns[0].after);
    }
}
