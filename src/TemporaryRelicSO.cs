/*
 * Relic asset with a number of combats it lasts, set in the inspector and three by default.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "RelicSO", menuName = "Scriptable Objects/Item/Relic/RelicSO")]
public class TemporaryRelicSO : RelicSO
{
    public int CombatDuration => combatDuration;

    [Header("임시 유물 설정")]
    [SerializeField] private int combatDuration = 3;
}
