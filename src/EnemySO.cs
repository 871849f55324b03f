/*
 * Per-enemy asset holding its prefab, name, kind, id, idle and skill sprites, skill effect objects
 * and sounds, and an HP range. Everything is exposed read-only except the range, which is reached
 * only through GetHp, rolling a fresh value on each call.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemySO", menuName = "Scriptable Objects/EnemySO")]
public class EnemySO : ScriptableObject
{
    [SerializeField] private GameObject _enemyObj;

    [SerializeField] private string _enemyName;
    [SerializeField] private EnemyKind _enemyKind;
    [SerializeField] private int _id;

    [SerializeField] List<Sprite> _idleSpriteList;
    [SerializeField] List<Sprite> _skillSpriteList;
    [SerializeField] private int _minHp;
    [SerializeField] private int _maxHp;

    [SerializeField] List<GameObject> _skillEffectObjList;
    [SerializeField] List<AudioClip> _skillSoundList;

    public GameObject EnemyObj => _enemyObj;

    public string EnemyName => _enemyName;
    public EnemyKind EnemyKind => _enemyKind;
    public int Id => _id;

    public List<Sprite> IdleSpriteList => _idleSpriteList;
    public List<Sprite> SkillSpriteList => _skillSpriteList;

    public List<GameObject> SkillEffectObjList => _skillEffectObjList;
    public List<AudioClip> SkillSoundList => _skillSoundList;
    public int GetHp()
    {
        // The int overload of Random.Range excludes its upper bound, hence the +1: min 10 and max
        // 12 yield 10, 11 or 12.
        return Random.Range(_minHp, _maxHp + 1);
    }
}
