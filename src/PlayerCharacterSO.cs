/*
 * Holds the authoring data for a playable character: stats, graphics prefab, starting relic and
 * weapon, starting deck counts, per-level rewards and tutorial clips. Player clones this asset and
 * instantiates its graphics prefab.
 */
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "PlayerCharacter", menuName = "Scriptable Objects/PlayerCharacter")]
public class PlayerCharacterSO : IdentifiedObject
{
    [SerializeField] string myClass;
    [TextArea][SerializeField] string message;
    [TextArea(0, 10)][SerializeField] string stroy;
    [SerializeField] Sprite fullBodySprite;
    [SerializeField] CharacterGraphics graphicsPrefab;

    [SerializeField] Stats stats;
    [SerializeField] RelicSO startRelicSO;
    
    [SerializeField] SerializedDictionary<SpawnableSO, int> startDecks;
    
    /// <summary>
    /// Scroll rewards are set for levels 1, 3 and 5, and relic rewards for levels 2 and 4.
    /// </summary>
    [SerializeField] List<ScrollSO> level1Reward, level3Reward, level5Reward;
    [SerializeField] List<RelicSO> level2Reward, level4Reward;

    [SerializeField] WeaponSO weaponSO;
    [SerializeField] VideoClip[] tutorialClips;

    public Stats Stats => stats;
    public Sprite FullBodySprite => fullBodySprite;
    public CharacterGraphics Graphics => graphicsPrefab;

    public List<ScrollSO> Level1Reward => level1Reward;
    public List<RelicSO> Level2Reward => level2Reward;
    public List<ScrollSO> Level3Reward => level3Reward;
    public List<RelicSO> Level4Reward => level4Reward;
    public List<ScrollSO> Level5Reward => level5Reward;

    public WeaponSO WeaponSO => weaponSO;
    public RelicSO StartRelicSO => startRelicSO;
    public SerializedDictionary<SpawnableSO, int> StartDecks => startDecks;
    public VideoClip[] TutorialClips => tutorialClips;

    /// <summary>
    /// Expands the count dictionary into a flat list. For example, {A: 2, B: 1} gives [A, A, B], in
    /// the dictionary's enumeration order. A count of zero or less adds nothing.
    /// </summary>
    public List<SpawnableSO> GetStartDeckList()
    {
        List<SpawnableSO> list = new List<SpawnableSO>();

        // 각 키-값 쌍에 대해 값만큼 키를 추가합니다.
        foreach (var (key, count) in startDecks)
        {
            for (int i = 0; i < count; i++)
            {
                list.Add(key);
            }
        }

        return list;
    }
}
