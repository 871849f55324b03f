/*
 * Steals up to 30 stage gold per ability use, keeps a running total in haveGold, and returns all
 * of it when this enemy dies. SelectPatternIndex picks 0 or 1 while the player has gold, never the
 * same one three times in a row. It returns 2 once the gold runs out.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class GoldenBoarAbility : EnemyAbilityBase
{
    [SerializeField]
    private BuffIcon oinkOinkIcon;
    [SerializeField]
    private ParticleSystem oinkOinkEff;
    [SerializeField]
    private AudioClip oinkOinkSnd;

    private DescInfo oinkOinkDescInfo;
    private int stealGold = 30;
    private int haveGold;
    private int patternIndex;
    List<int> patternPreList = new List<int>();

    public override void SetAbility()
    {
        _isSelectPattern = true;
        _selfEnemy.OnAbilityHandler += OinkOink;
        _selfEnemy.OnDeadHandler += ReturnGold;
        UpdateDescriptionText();
    }

    public override int SelectPatternIndex()
    {
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold > 0)
        {
            patternIndex = Random.Range(0, 2);

            // Same rule as a two-entry history: if the last two picks match, redraw until the pick
            // differs. Example: [1,1] forces 0.
            if (patternPreList.Count == 2)
            {
                if (patternPreList[0] == patternPreList[1])
                {
                    while (patternPreList.Contains(patternIndex))
                    {
                        patternIndex = Random.Range(0, 2);
                    }
                }

                patternPreList.Add(patternIndex);
                patternPreList.RemoveAt(0);
            }
            else
            {
                patternPreList.Add(patternIndex);
            }

            return patternIndex;
        }

        // With no gold, 2 is returned and the history is left unchanged.
        return 2;
    }

    void OinkOink()
    {
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);

        // The sound and effect play only when there is gold, but the animation always plays.
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold > 0)
        {
            AudioController.PlaySound(oinkOinkSnd);
            oinkOinkEff.Play();
        }

        // Example: gold 50 leaves 20 and adds 30 to haveGold. Gold 30 is not above 30, so the else
        // branch takes all 30. Gold 0 adds 0 but still sends the change notification.
        if (SingletonPass<GameDataManager>.instance.stageProgressData.gold > stealGold)
        {
            haveGold += stealGold;
            SingletonPass<GameDataManager>.instance.stageProgressData.gold -= stealGold;
            InfoUIEventDispatcher.NotifyGoldChanged();
        }
        else
        {
            haveGold += SingletonPass<GameDataManager>.instance.stageProgressData.gold;
            SingletonPass<GameDataManager>.instance.stageProgressData.gold = 0;
            InfoUIEventDispatcher.NotifyGoldChanged();
        }
    }

    void ReturnGold()
    {
        // Plays the second entry of the enemy data's skill sound and effect lists on the player.
        AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
        _battleSystem.Player.PlayEffect(_selfEnemy.EnemySO.SkillEffectObjList[1], 0.5f);

        // Returns the whole stolen total at once.
        SingletonPass<GameDataManager>.instance.stageProgressData.gold += haveGold;
        InfoUIEventDispatcher.NotifyGoldChanged();
    }

    protected override void UpdateDescriptionText()
    {
        var title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_OinkOink");
        var desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_OinkOink");
        desc = string.Format(desc, stealGold);

        oinkOinkDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.OinkOink };

        _descInfo = oinkOinkDescInfo;
        _Icon = oinkOinkIcon;
    }
}
