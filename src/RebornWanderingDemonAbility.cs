/*
 * Gives the enemy a single skill: each time the enemy's ability event fires, it plays the skill
 * animation and sound and spawns diseasedHeartCount (3) diseased heart scrolls through the scroll
 * spawner.
 */
using I2.Loc;
using UnityEngine;

public class RebornWanderingDemonAbility : EnemyAbilityBase
{
    [SerializeField] private SpawnableSO diseasedHeartSO;
    [SerializeField] private BuffIcon diseasedHeartIcon;
    [SerializeField] private AudioClip diseasedHeartSnd;

    // Ability 레벨 설정 
    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += DiseasedHeart;
        UpdateDescriptionText();
    }

    private void DiseasedHeart()
    {
        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        AudioController.PlaySound(diseasedHeartSnd);

        for (int i = 0; i < diseasedHeartCount; i++)
        {
            // Each spawn builds a new DeckData and SpawnObjectInfo from the same asset.
            SpawnObjectInfo soInfo = new SpawnObjectInfo(new DeckData(diseasedHeartSO), 0);
            ScrollSpawner.instance.Spawn(soInfo);
        }
    }

    protected override void UpdateDescriptionText()
    {
        string patternName = LocalizationManager.GetTranslation(_patternNameLoc + "Keyword_DiseasedHeart");
        string patternDesc = LocalizationManager.GetTranslation(_patternDescLoc + "Action_DiseasedHeart");
        // The count fills placeholder {0}, so changing diseasedHeartCount updates both the spawn
        // loop and the shown text.
        patternDesc = string.Format(patternDesc, diseasedHeartCount);
        DescInfo descInfo = new DescInfo { Title = patternName, Description = patternDesc, Type = eAbilityType.DiseasedHeart };
        _descInfo = descInfo;
        _Icon = diseasedHeartIcon;
    }

    private int diseasedHeartCount = 3;
}
