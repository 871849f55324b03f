/*
 * Item effect asset whose ExecuteEffect waits delay, 0.2 seconds by default, then sets isComplete
 * for CompleteEffect to report.
 */
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "SpawnScrollItem", menuName = "Scriptable Objects/ItemEffect/SpawnScrollItem")]
public class SpawnScrollData : ItemEffectData
{
    public override IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO)
    {
        yield return new WaitForSeconds(delay);
        isComplete = true;
    }

    public override bool CompleteEffect()
    {
        return isComplete;
    }
    public float delay = 0.2f;
}
