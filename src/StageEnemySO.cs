/*
 * Asset for one enemy group: its enemies and a gold reward range.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StageEnemySO", menuName = "Scriptable Objects/StageEnemySO")]
public class StageEnemySO : ScriptableObject
{
    [SerializeField]
    private List<EnemySO> _enemyList = new List<EnemySO>();
    [SerializeField]
    private int _rewardMinGold;
    [SerializeField]
    private int _rewardMaxGold;
    public List<EnemySO> EnemyList => _enemyList;
    /// <summary>
    /// The int Random.Range excludes its max, so +1 makes it inclusive: 10 and 20 give 10 to 20.
    /// </summary>
    public int RewardGold => Random.Range(_rewardMinGold, _rewardMaxGold + 1);
}
