// Global enums. Where a value is read as a number (an array or child index, an int cast), the
// order below matches that use.

public enum eAbilityType
{
    Abuse, AccumulatedResentment, AddPower, Adhere, AuditoryHallucination, Bite, CaptureWeaknesses,
    Darkness, Delusion, Digestion, DiseasedHeart, Disguise, ElderlyFoxIllusion, ElderlyFoxTrick, Engulf,
    Fear, FeatherRetrieval, FeatherSeal, Flooding, FoxBead, FoxFire, Ghost, Gluttony, Gulp, HardScales,
    HeadToHead, HealAll, Hope, Imitation, Immortal, IronSmash, Karma, Loss, Mimicry, OinkOink, PayWound,
    PerfectFoxBead, PositionSwap, Prank, Question, Rumination, Run, Sealing, Seduction, SelfDestruction,
    ShareShield, Silence, SorrowAndJoy, SorrowfulShot, SpiritAbsorption, Split, Steal, StrengthAll,
    SuckingBlood, Sulkiness, Swirl, TheEnd, ThrowingRock, ToxicSelfDestruction, Trap, VengefulShot, Vine,
    Wall, Whisper
}

// The names are the Steam achievement API names (SteamAchievements.Unlock uses ToString).
public enum eAchievement
{
    Battle_Damage_1, Battle_Damage_7, Battle_Damage_8, Battle_Death_14, Battle_Event_11, Battle_Protect_2,
    Battle_Strength_3, Battle_Using_4, Battle_Wisps_12, Battle_Wisps_13, BossAbilities_Giant_1,
    BossAbilities_NineHeads_2, BossBattle_Giant_1, BossBattle_NineHeads_2, BossBattle_Ogre_3,
    EnemyAbilities_Fish_1
}

// Individual is the "else" policy of EntityStatusManager.ProcessBuffTicks: every instance ticks.
public enum eBuffStackingBehavior { NewInstanceFIFO, Individual }

public enum eBuffTickTiming
{
    OnTurnStart, OnTurnEnd, OnMyTurnStart, OnMyTurnEnd, OnTakeDamage, OnCauseDamage, OnEffectActive
}

// OnEffectActive takes the value as an int: LampLightEnemy passes 1 for Avoidance and Player passes
// 18 for PoisonOnNextAttack.
public enum eBuffType
{
    Strength, Avoidance, Counter, CounterGainOnShield, Critical, DebuffImmunity, Endurance, ExtendShield,
    ForceCritical, GuaranteedCritical, NextShotExplosion, NextShotSplit, NextTurnShield, Pierce, Power,
    Reflect, Retribution, ShieldAmplify, PoisonOnNextAttack, Storm, StrengthAmplify
}

public enum eCollectionSource { }

public enum eDebuffType
{
    Poison, Bleeding, Break, Chills, Constraints, Disarray, Fainting, ShieldBlock, StrengthDown,
    Suppression, Vulnerable
}

public enum eDeckType { Attack, Shield, AttackDefense, AttackDebuff, Move }

public enum eEffectAnchorType { None, Head }

public enum eEffectPhase { Cast, Launch, Projectile, Hit, Excute }

public enum eEnemyGroup { None, Weakly, Normal, Elite, Boss }

public enum eEntityPattern { Attack, Shield, HidePattern }

public enum eExpQuest
{
    AbyssLevel, ClearNode, NormalEnemy, EliteEnemy, BossEnemy, GetGold, MaxDeck, MinDeck, CursesDeck,
    GetMultipleDeck, EventNode, MiniGameCreateDeck, MiniGameDrawSeal, Upgrade, RestSite, MaxRelic, Recovery
}

public enum eFogEntryState { Exited, Entered, Inside }

public enum eItemEvent { Select, Buy, Remove, Upgrade }

public enum eKeyword { Vine, PsySphere }

// Compared with GameObject.layer, so the value is the "Projectile" layer's index.
public enum ELayer { Projectile = 6 }

public enum EnemyKind { Normal, Elite, Boss }

public enum EnemyPattern { Attack, Shield, Ability }

// Enemy first: an entity is the player only where its prefab says so (IsPlayer picks the counter's and the fade's branch).
public enum EntityControlType { Enemy, Player }

// Ordered from lowest to highest relic grade (EventEffect_AcquireRelic compares with >=); the int
// value indexes SellGameTemp's dice sprites.
public enum eObjectRarity { Basic, Common, Uncommon, Rare, Curses, Event }

// PotionEffectSet.GetEffectSet reads its int argument (default 0) as this type.
public enum ePotionType { Circle, Horizontal, Vertical }

// Indexes UIBattleResultPanel's background sprite arrays.
public enum eResultType { Fail, Clear, Restart }

public enum eReturnTitleType { Title, Slot, Character }

public enum eRewardLevel { Open, Deck, Relic, ChallengeRelic }

public enum eScene { Battle, SchoolShop, UpgradeRoom, MysteryEvent }

public enum eServicePlatform { STEAM, STOVE }

public enum eStatusType { Buff, DeBuff }

public enum eTargetType { Self, Target }

public enum eTurnState { Start, PlayerTurn, EnemyTurn, Won, Lost }

// 0, the serialized default, is the plain (not upgraded) state.
public enum eUpgradeStatus { Upgrade = 1 }

public enum DeckListMode { ViewOnly, Select, Remove, Upgrade, UpgradeAll, Reroll, Relic }

// ScrollUnrollAnimator fills from the left for value 0 and from the right for any other value.
public enum Direction { RightToLeft = 1 }

public enum RelicEffectTrigger
{
    OnBattleStart, OnAttack, AfterScrollCollectPhase, PlayerTurnEnd, OnBattleEnd, OnShopVisit
}

public enum RelicEffectUsageScope { Global, Battle, BattleOnly = Battle, ShopOnly, AcquireOnly }

public enum RewardType { Scroll, Relic }

public enum SaveKey { Slot, Progress, Map, Setting, Public }

// SpawnableItem shows each debuff through the child of debuffParentObj at the value's index.
public enum ScrollDebuff
{
    Seal, Line, WaterArea, ElderlyFoxTrick, Seduction, Question, Prank, Sulkiness, FeatherSeal, Disguise
}

public enum TargetType { SingleEnemy, AllEnemies, Player }
