/*
 * Runs an enemy ability whose attack damage comes from how many scrolls are currently spawned. On
 * the ability event it plays an effect on each spawned scroll and starts the skill animation. A
 * coroutine then builds one attack pattern from that count, shows its attack icon and performs the
 * hit, stopping early if the enemy reports a stop action.
 */
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Enemy 07] 죄악의 새
/// 생성된 스크롤 수만큼 상대에게 피해
/// </summary>
public class SinfulBirdAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon accumulatedResentmentIcon;
    [SerializeField] private GameObject accumulatedResentmentEff;
    private List<Pattern> setPatternList = new List<Pattern>();

    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += AccumulatedResentment;
        UpdateDescriptionText();
    }

    private void AccumulatedResentment()
    {
        // The scroll count is read here, before the coroutine's delays, so scrolls that appear or
        // vanish during the wait do not change the damage.
        int damage = ScrollSpawner.instance.SpawnedList.Count;
        foreach (var spawnObjectInfo in ScrollSpawner.instance.SpawnedList)
        {
            PlayEffect(accumulatedResentmentEff, spawnObjectInfo.CurrentItem.transform, 0.5f);
        }

        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1], 2f, 0, 1); ;
        StartCoroutine(Cor_AttackPattern(damage));
    }

    private IEnumerator Cor_AttackPattern(int damage)
    {
        yield return new WaitForSeconds(0.5f);
        setPatternList.Clear();
        Pattern pattern = new Pattern();
        pattern.patternName = EnemyPattern.Attack;
        // The raw scroll count goes through the abyss level manager's normal-attack scaling. The
        // icon then shows that value after the enemy's own damage computation.
        pattern.value = SingletonPass<GameDataManager>.instance.AbyssLevelManager.NormalEnemyAttack(damage);
        setPatternList.Add(pattern);
        _selfEnemy.ActionIconList.Add(EnemyActionManager.instance.ShowAttackItem(_selfEnemy.PatternParent, _selfEnemy.EnemyComputeDamage(pattern.value)));
        yield return new WaitForSeconds(0.5f);

        foreach (var framePattern in setPatternList)
        {
            if ((_selfEnemy.HitEffectPrefab) != null)
            {
                var effect = LeanPool.Spawn(_selfEnemy.HitEffectPrefab, _battleSystem.Player.EffectTrs.position, _selfEnemy.HitEffectPrefab.transform.rotation);
                LeanPool.Despawn(effect, 1f);
                AudioController.PlaySound(_selfEnemy.HitSound, 0.6f, 0, 1);
            }

            _selfEnemy.SpriteController.SetSkillIndex(0);
            _selfEnemy.Attack(_battleSystem.Player, framePattern.value);
            // Requires at least one child under the pattern parent, because the first child is
            // fetched and hidden after the hit.
            _selfEnemy.PatternParent.GetChild(0).GetComponent<UIEntityBuffItem>().HidePatternItem();
            _selfEnemy.EffectExecuted();
            // HasStopAction is nullable. The loop waits while it is null, and a value of true ends
            // the attack loop early.
            yield return new WaitUntil(()=> _selfEnemy.HasStopAction != null);
            if(_selfEnemy.HasStopAction == true)
                break;

            yield return new WaitForSeconds(0.5f);
        }

        // Runs whether the loop finished or broke early.
        _selfEnemy.enemyActionTime = false;
    }

    protected override void UpdateDescriptionText()
    {
        string title = I2.Loc.LocalizationManager.GetTranslation("PatternNameDesc/Keyword_AccumulatedResentment");
        string text = I2.Loc.LocalizationManager.GetTranslation("PatternInfoDesc/Action_AccumulatedResentment");
        DescInfo desc = new DescInfo() { Title = title, Description = text, Type = eAbilityType.AccumulatedResentment };
        _descInfo = desc;
        _Icon = accumulatedResentmentIcon;
    }
}
