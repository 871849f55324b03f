/*
 * Runs an enemy with two abilities. On its ability event it gives every other living enemy half
 * its own shield, rounded. When it takes HP damage, that damage counts down from 30, and on
 * reaching zero the next split enemy from a configured list is spawned. At most three splits
 * happen; splitCount tracks them and also picks the sprites and the split enemy type. Cor_Split
 * guards against overlap with isSplitting, holds enemyActionTime while the current deck finishes,
 * and chains another split when leftover damage still exceeds the refilled threshold.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class DisjointedCourtesanGhostAbility : EnemyAbilityBase
{
    [SerializeField] private List<EnemySO> splitEnemyList = new();
    [SerializeField] private BuffIcon shareShieldIcon;
    [SerializeField] private AudioClip shareShieldSnd;
    [SerializeField] private BuffIcon splitIcon;
    [SerializeField] private AudioClip splitSnd;
    [SerializeField] private ParticleSystem shareShieldEff;
    [SerializeField] private ParticleSystem selfSplitEff;
    [SerializeField] private GameObject enemySplitEff;
    private DescInfo shareShieldDescInfo;
    private DescInfo splitDescInfo;
    /// <summary>
    /// Counts splits done, from 0 to 3. At 3 no further splits occur.
    /// </summary>
    private int splitCount = 0;

    /// <summary>
    /// Maps each live split enemy to the EnemyParent slot it occupies, so a new spawn takes the
    /// lowest free slot.
    /// </summary>
    private Dictionary<Enemy, int> spawnSplitEnemyDic = new();

    private int splitBaseValue = 30;
    /// <summary>
    /// Damage still needed for the next split. It can go negative, and the overflow carries into
    /// the next threshold.
    /// </summary>
    private int splitValue = 30;
    /// <summary>
    /// Set while a split is in progress, so damage arriving meanwhile only lowers splitValue.
    /// </summary>
    private bool isSplitting = false;

    private UIEntityBuffItem buffIconItem;

    public override void SetAbility()
    {
        // Puts this enemy in parent slot 3 at local X 0 immediately, since the tween has zero
        // length. Split spawns take other slots.
        _selfEnemy.transform.SetParent(_battleSystem.EnemyParent[3]);
        _selfEnemy.transform.DOLocalMoveX(0, 0);
        _selfEnemy.OnAbilityHandler += ShareShield;
        _selfEnemy.OnHpDamagedHandler += Split;
        UpdateDescriptionText();
    }

    private void ShareShield()
    {
        _selfEnemy.SpriteController.SetSkillIndex(splitCount);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        
        shareShieldEff.Play();
        AudioController.PlaySound(shareShieldSnd);
        
        foreach (var enemy in _battleSystem.Enemies)
        {
            if (!enemy.IsDead && enemy != _selfEnemy)
            {
                // Example: a ShieldPoint of 15 gives each ally RoundToInt(7.5) = 8.
                // Mathf.RoundToInt rounds halves to even, so 6.5 would give 6.
                enemy.AddShield(Mathf.RoundToInt(_selfEnemy.ShieldPoint * 0.5f));
            }
        }
    }

    private void Split(int hp)
    {
        // No further coroutines start after the third split.
        if (splitCount == 3)
        {
            return;
        }

        StartCoroutine(Cor_Split(hp));
    }

    private IEnumerator Cor_Split(int hp)
    {
        // Damage is subtracted even while a split is running, so hits taken during the wait count
        // toward the next split.
        splitValue -= hp;
        UpdateSplit();

        if (splitValue <= 0 && !isSplitting)
        {
            isSplitting = true;
            splitCount++;
            _selfEnemy.SpriteController.SetIdleIndex(splitCount);
            
            if (splitCount == 3)
            {
                EndSplit();
            }

            // Player actions stay held until the split finishes. They are released only in the
            // else branch, once no further split is chained.
            _battleSystem.Player.enemyActionTime = true;

            // Waits until no deck is executing before the new enemy is spawned.
            yield return new WaitUntil(() =>
                GameDataManager.instance.CurrentlyExecutingDeck == null);

            CreateSplitEnemy();
            yield return new WaitForSeconds(1.2f);

            // The refill keeps overflow. Example: 45 damage leaves -15, and adding 30 gives 15 to
            // go. With 70 damage, -40 + 30 = -10, so Split(0) chains another split at once while
            // enemyActionTime stays true.
            splitValue += splitBaseValue;
            isSplitting = false;
            if (splitValue <= 0 && splitCount < 3)
            {
                Split(0);
            }
            else
            {
                UpdateSplit();
                _battleSystem.Player.enemyActionTime = false;
            }
        }

        yield return null;
    }
    
    private void CreateSplitEnemy()
    {
        GameObject enemyObj;
        var maxSpawned = 0;

        // Finds the lowest slot index not in the dictionary. With slots 0 and 2 in use, maxSpawned
        // ends at 1.
        for (; spawnSplitEnemyDic.ContainsValue(maxSpawned); maxSpawned++)
        {

        }

        // splitCount has already been incremented, so the first split uses list entry 0.
        enemyObj = Instantiate(splitEnemyList[splitCount - 1].EnemyObj, _battleSystem.EnemyParent[maxSpawned]);
        enemyObj.transform.SetAsFirstSibling();
        // The child starts at zero scale, and the animator stays off until the one-second grow
        // tween completes.
        enemyObj.transform.GetChild(0).localScale = Vector3.zero;
        
        var entity = enemyObj.GetComponent<Enemy>();
        entity.EntityAnimator.enabled = false;
        
        entity.SetBattleSystem(_battleSystem);
        entity.OnEffectExecutedHandler += _battleSystem.CheckEntityStatus;
        _battleSystem.OnBattleOverHandler += entity.Stop;
        // The second argument is the slot index minus 3.
        entity.SetEnemyData(splitEnemyList[splitCount - 1], maxSpawned - 3);

        var targetStat = splitEnemyList[splitCount - 1].GetHp();
        
        // HP comes from the split enemy's data and is scaled by the abyss level for its kind. Any
        // other kind keeps the base value.
        switch (splitEnemyList[splitCount - 1].EnemyKind)
        {
            case EnemyKind.Normal:
                targetStat = GameDataManager.instance.AbyssLevelManager.NormalEnemyHp(targetStat);
                break;
            case EnemyKind.Elite:
                targetStat = GameDataManager.instance.AbyssLevelManager.EliteEnemyHp(targetStat);
                break;
            case EnemyKind.Boss:
                targetStat = GameDataManager.instance.AbyssLevelManager.BossEnemyHp(targetStat);
                break;
        }
        
        // Both stat values get the scaled HP.
        var stat = new SaveStats(targetStat, targetStat);
        entity.SetStat(stat);
        
        _battleSystem.Enemies.Insert(maxSpawned, entity);
        // Registered only after insertion, so the slot search above counts this enemy from now on.
        spawnSplitEnemyDic.Add(entity, maxSpawned);

        entity.OnDeadHandler += DeadSplitEnemy;

        AudioController.PlaySound(splitSnd);
        PlayEffect(enemySplitEff, entity.transform, 0.5f);

        enemyObj.transform.GetChild(0).DOScaleX(1, 1);
        enemyObj.transform.GetChild(0).DOScaleY(1, 1).OnComplete(() =>
        {
            entity.EntityAnimator.enabled = true;
        });
    }

    private void DeadSplitEnemy()
    {
        // Runs on any split enemy's death. Every dead entry is freed, and they are gathered in a
        // list first because a dictionary can't change while it is being enumerated.
        if (spawnSplitEnemyDic.Count == 0)
        {
            return;
        }
        
        var deadList = new List<Enemy>();
        foreach (var enemy in spawnSplitEnemyDic)
        {
            if (enemy.Key.IsDead)
            {
                deadList.Add(enemy.Key);
            }
        }
        
        foreach (var deadEnemy in deadList)
        {
            spawnSplitEnemyDic.Remove(deadEnemy);
        }
    }
    
    private void EndSplit()
    {
        _selfEnemy.OnHpAttackHandler -= Split;

        // Takes the split counter icon out of the buff list and hides it after the third split.
        _selfEnemy.BuffAbilityList.Remove(buffIconItem);
        buffIconItem.gameObject.SetActive(false);
        buffIconItem = null;
    }

    private void UpdateShareShield()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_ShareShield");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_ShareShield");
        
        shareShieldDescInfo = new DescInfo
        {
            Title = keyword,
            Description = desc,
            Type = eAbilityType.ShareShield
        };
        
        _descInfo = shareShieldDescInfo;
        _Icon = shareShieldIcon;
    }

    private void UpdateSplit()
    {
        // After the last split the counter is not rebuilt, since its icon has been removed.
        if (splitCount == 3)
            return;
        
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Split");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Split");
        // Negative remaining damage is shown as 0.
        var numberValue = splitValue < 0 ? 0 : splitValue;
        desc = string.Format(desc, numberValue);

        splitDescInfo = new DescInfo
        {
            Title = keyword,
            Description = desc,
            Type = eAbilityType.Split
        };
        
        if (_selfEnemy.BuffAbilityList != null && _selfEnemy.BuffAbilityList.Count > 0)
        {
            // Reuses the existing icon while it is still in the buff list; otherwise a new one is
            // created and added.
            if (_selfEnemy.BuffAbilityList.Contains(buffIconItem))
            {
                var index = _selfEnemy.BuffAbilityList.IndexOf(buffIconItem);
                _selfEnemy.BuffAbilityList[index].SetDescInfo(splitDescInfo);
                _selfEnemy.BuffAbilityList[index].SetBuffValueText(numberValue);
                buffIconItem = _selfEnemy.BuffAbilityList[index];
            }
            else
            {
                buffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, numberValue, splitDescInfo, splitIcon);
                _selfEnemy.BuffAbilityList.Add(buffIconItem);
            }
        }
        else
        {
            buffIconItem = EnemyActionManager.instance.ShowAbilityItem(_selfEnemy.BuffParent, numberValue, splitDescInfo, splitIcon);
            _selfEnemy.BuffAbilityList.Add(buffIconItem);
        }
    }

    protected override void UpdateDescriptionText()
    {
        // Both texts are built. The base description ends up as the share-shield info, while the
        // split text goes only to the buff icon.
        UpdateShareShield();
        UpdateSplit();
    }
}
