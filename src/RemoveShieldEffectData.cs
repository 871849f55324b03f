/*
 * Item effect asset that plays the user's positive animation and removes the first living enemy's
 * shield. It then waits delay and sets isComplete, which CompleteEffect reports to whoever polls
 * it.
 */
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "RemoveShieldEffectSO", menuName = "Scriptable Objects/ItemEffect/RemoveShieldEffectData")]
public class RemoveShieldEffectData : ItemEffectData
{
    public float delay = 0.7f;
    public override IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO)
    {
        user.PlayPositiveAnim();

        user.BattleSystem.AliveEnemies[0].DeleteShield();

        yield return new WaitForSeconds(delay);

        isComplete = true;
    }

    public override bool CompleteEffect()
    {
        return isComplete;
    }

}
