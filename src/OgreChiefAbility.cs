/*
 * Drives an ogre boss's abilities turn by turn: each turn it picks a pattern index, shows that
 * pattern's localized title, description and icon, and runs the matching action when the enemy's
 * ability event fires. Index 0 spawns three rock obstructions, throws each from above the boss
 * back to its spawn spot, and counts how many stay on the board. Index 2 shows a weakness icon and
 * applies Vulnerable to the player whenever the boss's HP is hit. Index 3 shows an accumulation
 * icon that PowerUp later turns into Strength. The shared _abilityIndex ties selection,
 * description, the event handlers and the localization refresh together.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OgreChiefAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _rockIcon;
    [SerializeField] private BuffIcon _getPowerIcon;
    [SerializeField] private BuffIcon _vulnerableIcon;
    [SerializeField] private SpawnableSO _rockObstructionSO;
    [SerializeField] private ParticleSystem _rockReadyEff;
    [SerializeField] private ParticleSystem _rockShootEff;
    [SerializeField] private AudioClip[] _msgSnd;
    [SerializeField] private AudioClip _rockReadySnd;
    [SerializeField] private AudioClip[] _rockShootSnd;

    /// <summary>
    /// Set when a rock is readied and cleared by the tween's completion callback; the spawn
    /// coroutine waits on it, so the three rocks fly one after another.
    /// </summary>
    private bool _isThrowRock;
    private bool _isFirstTurn = true;
    /// <summary>
    /// Lowest index the random pick may return: 1 once more than two rocks are on the board, which
    /// takes the rock throw (index 0) out of the draw.
    /// </summary>
    private int _startPattern;
    private int _abilityIndex;
    /// <summary>
    /// Rocks that have landed and not yet dissolved: a finished throw tween increments it and
    /// BreakRock decrements it.
    /// </summary>
    private int _rockCount;
    private int _vulnerablePoint = 2;
    private int _powerPoint = 1;
    /// <summary>
    /// The last two picked indices, oldest first, used to stop one pattern from coming up three
    /// turns in a row.
    /// </summary>
    private List<int> _preAbilityIndexList = new List<int>();
    private UIEntityBuffItem _vulnerableIconItem;
    private UIEntityBuffItem _powerUpIconItem;

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    public override void SetAbility()
    {
        _isSelectPattern = true;
        // Pattern actions run through AbilityActiveBranch, the Vulnerable debuff is tied to HP
        // hits, and PowerUp runs whenever the battle system raises its enemy-start event.
        _selfEnemy.OnAbilityHandler += AbilityActiveBranch;
        _selfEnemy.OnHpAttackHandler += PlayerVulnerable;
        _selfEnemy.OnDeadHandler += () => SteamAchievements.Unlock(eAchievement.BossBattle_Ogre_3);
        _battleSystem.OnEnemyStartHandler += PowerUp;
        UpdateBaseAbilityDescription();
    }

    public override int SelectPatternIndex()
    {
        // The weakness icon lasts one turn: it is taken off the buff list and hidden before the
        // next pattern is chosen.
        if (_vulnerableIconItem != null && _selfEnemy.BuffAbilityList.Contains(_vulnerableIconItem))
        {
            _selfEnemy.BuffAbilityList.Remove(_vulnerableIconItem);
            _vulnerableIconItem.gameObject.SetActive(false);
            _vulnerableIconItem = null;
        }

        // Example: with three rocks still on the board, _startPattern is 1, so Random.Range(1,
        // count) can never return 0.
        _startPattern = _rockCount > 2 ? 1 : 0;
        // The first turn always opens with the rock throw.
        if (_isFirstTurn)
        {
            _abilityIndex = 0;
            _isFirstTurn = false;
        }
        else
        {
            _abilityIndex = UnityEngine.Random.Range(_startPattern, _selfEnemy.EnemyPatternList.Count);
        }

        // A reroll happens only when the last two picks were equal and the new pick matches them;
        // with history [2, 2], a new 2 loops until the pick is something else.
        if (_preAbilityIndexList.Count > 1 && _preAbilityIndexList.Contains(_abilityIndex)
        && _preAbilityIndexList[0] == _preAbilityIndexList[1])
        {
            while (_preAbilityIndexList.Contains(_abilityIndex))
            {
                _abilityIndex = UnityEngine.Random.Range(_startPattern, _selfEnemy.EnemyPatternList.Count);
            }
                
        }
        // Append, then trim to two entries, so once the list is full, entry 0 is the previous
        // turn's pick.
        _preAbilityIndexList.Add(_abilityIndex);
        if (_preAbilityIndexList.Count > 2)
        {
            _preAbilityIndexList.RemoveAt(0);
        }
        
        // UpdateBaseAbilityDescription has text only for these indices, so any other pick skips it
        // and the previous description stays.
        if (_abilityIndex == 0 || _abilityIndex == 2 || _abilityIndex == 3)
        {
            UpdateBaseAbilityDescription();
        }
        return _abilityIndex;
    }

    protected override void OnLocalize()
    {
        UpdateBaseAbilityDescription();
        // Only icons that are still shown get retranslated.
        if (_vulnerableIconItem != null && _vulnerableIconItem.gameObject.activeSelf)
        {

            DescInfo _abilityDescInfo = _vulnerableIconItem.DescInfo;
            _abilityDescInfo.Title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_WeaknessSpot");
            string description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_WeaknessSpot");
            // The placeholder receives the stack count, for example 2 with the default
            // _vulnerablePoint.
            _abilityDescInfo.Description = string.Format(description, _vulnerablePoint);
            _vulnerableIconItem.SetDescInfo(_abilityDescInfo);
        }

        if (_powerUpIconItem != null && _powerUpIconItem.gameObject.activeSelf)
        {

            DescInfo _abilityDescInfo = _powerUpIconItem.DescInfo;
            _abilityDescInfo.Title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Accumulation");
            string description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Accumulation");
            _abilityDescInfo.Description = string.Format(description, _powerPoint);
            _powerUpIconItem.SetDescInfo(_abilityDescInfo);
        }
    }

    private void UpdateBaseAbilityDescription()
    {
        string title = "";
        string description = "";
        // Indices without a case leave the title and description empty and keep the rock type as
        // the default.
        eAbilityType type = eAbilityType.ThrowingRock;

        switch (_abilityIndex)
        {
            case 0:
                title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Throw");
                description = LocalizationManager.GetTranslation("PatternInfoDesc/Action_ThrowRock");
                type = eAbilityType.ThrowingRock;
                _Icon = _rockIcon;
                break;
            case 2:
                title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_WeaknessSpot");
                description = string.Format(LocalizationManager.GetTranslation("PatternInfoDesc/Action_WeaknessSpot"), _vulnerablePoint);
                type = eAbilityType.CaptureWeaknesses;
                _Icon = _vulnerableIcon;
                break;
            case 3:
                title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Accumulation");
                description = string.Format(LocalizationManager.GetTranslation("PatternInfoDesc/Action_Accumulation"), _powerPoint);
                type = eAbilityType.AddPower;
                _Icon = _getPowerIcon;
                break;
        }
        // The new info is stored in the base _descInfo, and _Icon is set in the switch above;
        // AbilityActiveBranch passes both to ShowAbilityItem, and InvokeDescriptionUpdate
        // announces the change.
        _descInfo = new DescInfo
        {
            Title = title,
            Description = description,
            Type = type,
        };
        InvokeDescriptionUpdate();
    }
    private void AbilityActiveBranch()
    {
        switch (_abilityIndex)
        {
            case 0:
                CreateRockPattern();
                break;
            case 2:
                // The icon shows the stack count, and the item is kept so SelectPatternIndex and
                // OnLocalize can find it later.
                _vulnerableIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, _vulnerablePoint, _descInfo, _Icon);
                _selfEnemy.BuffAbilityList.Add(_vulnerableIconItem);
                break;
            case 3:
                _powerUpIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, _powerPoint, _descInfo, _Icon);
                _selfEnemy.BuffAbilityList.Add(_powerUpIconItem);
                break;
        }
    }

    private void CreateRockPattern()
    {
        StartCoroutine(Cor_CreateRockObstruction());
    }
    private IEnumerator Cor_CreateRockObstruction()
    {
        // The enemy's action flag stays set for the whole three-rock sequence and is cleared only
        // after the last rock lands.
        _selfEnemy.enemyActionTime = true;
        // Integer Random.Range excludes its upper bound, so one of the dialogue keys 0 to 3 is
        // chosen.
        int index = Random.Range(0, 4);
        _selfEnemy.SetMassageActive($"EntityDialogue/Boss_2_Msg_{index}", true);
        AudioController.PlaySound(_msgSnd[Random.Range(0, _msgSnd.Length)]);
        yield return new WaitForSeconds(2f);

        for (int i = 0; i < 3; i++)
        {
            // The loop only advances on a successful spawn; a failed one decrements i and tries
            // again on the next frame.
            SpawnObjectInfo _enemyObjInfo = new SpawnObjectInfo(new DeckData(_rockObstructionSO), 0);
            if (ScrollSpawner.instance.Spawn(_enemyObjInfo))
            {
                var rock = ScrollSpawner.instance.LastSpawnedItem;
                // The rock is frozen as a static, sleeping body and lifted to a point above the
                // boss, while its spawn position is kept as the throw target.
                rock.Rigidbody2D.bodyType = RigidbodyType2D.Static;
                rock.Rigidbody2D.Sleep();
                var pos = rock.transform.position;
                rock.transform.position = new Vector3(transform.position.x + 0.3f,
                                                            transform.position.y + 3.5f, transform.position.z);
                _rockReadyEff.Play();
                AudioController.PlaySound(_rockReadySnd);
                _selfEnemy.SpriteController.SetSkillIndex(1);
                _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
                _selfEnemy.SkillDelayCoroutine(0.9f);
                _isThrowRock = true;
                
                // After half a second of wind-up the rock is thrown; the wait on _isThrowRock
                // holds back the next rock until this one lands.
                yield return new WaitForSeconds(0.5f);
                RockMovement(rock, pos);
                yield return new WaitUntil(() => !_isThrowRock);
                
            }
            else
            {
                i--;
                yield return null;
            }
        }
        _selfEnemy.enemyActionTime = false;
    }

    /// <summary>
    /// Tweens the rock over 0.5 s with an ease-out curve from above the boss to its spawn position;
    /// pos is a Vector2, so the tween target's z is 0.
    /// </summary>
    private void RockMovement(SpawnableItem rock, Vector2 pos)
    {
        _rockShootEff.Play();
        AudioController.PlaySound(_rockShootSnd[Random.Range(0, _rockShootSnd.Length)]);
        _selfEnemy.SpriteController.SetSkillIndex(2);
        _selfEnemy.SpriteController.SkillSprite();
        var rockObstruction = rock.GetComponent<RockObstruction>();
        rockObstruction.PlayRockTrailEff();

        rock.transform.DOMove(pos, 0.5f)
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                // On landing, the rock counts toward _rockCount and wakes as a kinematic body;
                // clearing the flag lets the coroutine continue.
                _rockCount++;
                rock.Rigidbody2D.WakeUp();
                rock.Rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
                rockObstruction.StopRockTrailEff();
                _isThrowRock = false;
            });

        // When the rock dissolves, the count drops again, which can put index 0 back into the
        // random draw.
        rock.OnDissolved += BreakRock;
    }

    private void PlayerVulnerable(int hp)
    {
        // The debuff applies only while the weakness pattern is the current pick, and each HP hit
        // adds _vulnerablePoint stacks.
        if (_abilityIndex == 2)
        {
            _battleSystem.Player.StatusMgr.AddBuff(_battleSystem.Player.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable),
                                                          _vulnerablePoint,
                                                          null);
        }
    }

    private void PowerUp()
    {
        // Looks at the first history entry, which is the previous turn's pick once two turns have
        // been recorded; if that was accumulation, the pending icon is consumed.
        if (_preAbilityIndexList[0] == 3)
        {
            // Strength is granted only while the boss has a non-zero shield, but the icon is
            // removed either way.
            if (_selfEnemy.ShieldPoint != 0)
            {
                _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetBuffBaseForType(eBuffType.Strength),
                                                     _powerPoint,
                                                     null);
            }
            _selfEnemy.BuffAbilityList.Remove(_powerUpIconItem);
            _powerUpIconItem.gameObject.SetActive(false);
            _powerUpIconItem = null;
        }
    }

    private void BreakRock()
    {
        _rockCount--;
    }

    private void OnDestroy()
    {
        // Removes the subscription to the battle system's enemy-start event.
        _battleSystem.OnEnemyStartHandler -= PowerUp;
    }
}
