/*
 * Seals up to three random scrolls each time the enemy's ability event fires, marking each one
 * with the Seal debuff for 2 turns.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 마법하는 쥐현자 : 스크롤에 봉인했을때 활성화 되는 능력 - 이격  : 봉인된 스크롤은 무작위로 선정되며, 나의 다음턴에 활성화 한다
/// </summary>
public class SorcerousRatSageAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _sealingIcon;

    private int _sealCount = 3;

    // 시작하면 한번도 해제 또는 바뀌는 부분이 없다.
    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += SealScroll;
        UpdateDescriptionText();
    }

    private void SealScroll()
    {
        // With nothing spawned, the skill ends before any animation.
        if (ScrollSpawner.instance.SpawnedList.Count == 0)
        {
            return;
        }

        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        List<SpawnableItem> tempSpawnScroll = new List<SpawnableItem>();

        // Reset on every cast because the line below lowers it when fewer than three scrolls are
        // free.
        _sealCount = 3;

        foreach (SpawnObjectInfo item in ScrollSpawner.instance.SpawnedList)
        {
            if (item.CurrentItem.debuffTurn.Count != 0)
            {
                continue;
            }
            tempSpawnScroll.Add(item.CurrentItem);
        }

        // Reached when every spawned scroll already has a debuff turn; the animation has already
        // started, but no seal or sound follows.
        if (tempSpawnScroll.Count == 0)
        {
            return;
        }

        if (tempSpawnScroll.Count < 3)
        {
            _sealCount = tempSpawnScroll.Count;
        }

        // Plays the second entry of the enemy's skill sound list, so that list needs at least two
        // clips.
        AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1], 2f);

        for (int i = 0; i < _sealCount; i++)
        {
            // Removing each pick after sealing keeps the picks distinct; for example, with 4 free
            // scrolls, 1 stays unsealed.
            SpawnableItem sealScroll = tempSpawnScroll[Random.Range(0, tempSpawnScroll.Count)];
            sealScroll.SetDebuff(ScrollDebuff.Seal);
            sealScroll.SetDebuffTurn(ScrollDebuff.Seal, 2);
            tempSpawnScroll.Remove(sealScroll);
        }
    }

    protected override void UpdateDescriptionText()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_Bind");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_Bind");
        DescInfo descInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.Sealing };
        _descInfo = descInfo;
        _Icon = _sealingIcon;
    }
}
