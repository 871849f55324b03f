/*
 * When the ability fires, up to five spawned scrolls that have no debuff yet get the Question
 * debuff. Targets are picked at random without repeats, each with its own effect and one shared
 * sound.
 */
using I2.Loc;

using System.Collections.Generic;

using UnityEngine;

public class FacelessGhostAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon questionIcon;
    [SerializeField]
    private GameObject questionEff;
    [SerializeField]
    private AudioClip questionSnd;
    private int questionCount = 5;

    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += QuestionScroll;

        UpdateDescriptionText();
    }

    void QuestionScroll()
    {
        // With no spawned scrolls, it returns before the skill animation starts.
        if (ScrollSpawner.instance.SpawnedList.Count == 0)
            return;

        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        var spawned = new List<SpawnableItem>();
        // The count resets to 5 on each cast and drops to the candidate count when there are
        // fewer. Example: 3 candidates gives 3. UpdateDescriptionText formats this same field.
        questionCount = 5;

        foreach (var item in ScrollSpawner.instance.SpawnedList)
        {
            if (item.CurrentItem.debuffTurn.Count == 0)
            {
                spawned.Add(item.CurrentItem);
            }
        }

        // Reaching this return after the animation means the animation plays even when every
        // scroll is already debuffed.
        if (spawned.Count == 0)
            return;

        if (spawned.Count < 5)
        {
            questionCount = spawned.Count;
        }

        AudioController.PlaySound(questionSnd);

        for (int i = 0; i < questionCount; i++)
        {
            var target = spawned[Random.Range(0, spawned.Count)];

            target.SetDebuff(ScrollDebuff.Question);
            target.SetDebuffTurn(ScrollDebuff.Question, 0);
            // Removing each pick from the pool keeps the targets distinct.
            spawned.Remove(target);
            PlayEffect(questionEff, target.transform, 0.5f);
        }
    }

    protected override void UpdateDescriptionText()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Question");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Question");
        desc = string.Format(desc, questionCount);

        var info = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Question };

        _descInfo = info;
        _Icon = questionIcon;
    }
}
