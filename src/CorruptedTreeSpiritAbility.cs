/*
 * When the enemy's ability fires, links two different spawned scrolls with a line obstruction and
 * plays a vine effect, sounds and the skill animation. SetAbility hooks this action to the ability
 * event and fills the localized description once.
 */
using I2.Loc;
using UnityEngine;

public class CorruptedTreeSpiritAbility : EnemyAbilityBase
{
    [SerializeField] private BuffIcon _vineIcon;
    [SerializeField] private ParticleSystem _vineEff;
    [SerializeField] private LineObstruction _lineObs;
    
    public override void SetAbility()
    {
        _selfEnemy.OnAbilityHandler += CreateLineObstruction;
        UpdateDescriptionText();
    }
    
    private void CreateLineObstruction()
    {
        // At least two spawned items are needed. With fewer, the reroll loop below could never
        // find a distinct end, so the ability does nothing.
        if (ScrollSpawner.instance.SpawnedList.Count > 1)
        {
            _vineEff.Play();
            AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[2]);
            
            _selfEnemy.SpriteController.SetSkillIndex(1);
            _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
            _selfEnemy.SkillDelayCoroutine(0.5f);
            // Start is picked first, then end is rerolled until it differs. With 3 items and start
            // 1, end may come up 1 several times before landing on 0 or 2.
            var start = Random.Range(0, ScrollSpawner.instance.SpawnedList.Count);
            int end;

            do
            {
                end = Random.Range(0, ScrollSpawner.instance.SpawnedList.Count);
            } while (start == end);


            // Makes a new copy of the prefab for each cast, with the two items' game objects as
            // its endpoints.
            var lineObstruction = Instantiate(_lineObs);
            lineObstruction.SetLine(ScrollSpawner.instance.SpawnedList[start].CurrentItem.gameObject,
                ScrollSpawner.instance.SpawnedList[end].CurrentItem.gameObject);
            AudioController.PlaySound(_selfEnemy.EnemySO.SkillSoundList[1]);
        }
    }

    protected override void UpdateDescriptionText()
    {
        string keyword = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_VineGrowth");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_VineGrowth");
        
        // Builds a new DescInfo on every call, so a language change replaces the earlier text
        // rather than editing it.
        DescInfo info = new DescInfo
        {
            Title = keyword,
            Description = desc,
            Type = eAbilityType.Vine
        };
        
        _descInfo = info;
        _Icon = _vineIcon;
    }
}
