/*
 * Base for buff effects. AttackEffect sets the target through SetTarget before starting a buff,
 * and subclasses read it to choose who is affected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class BuffEffect : BaseDeckEffect
{
    protected Entity target;

    private int remainingTurns;  // 남은 턴 수
    private bool hasApplied;     // 상태 이상(버프/디버프)이 적용되었는지 여부

    public void SetTarget(Entity target)
    {
        this.target = target;
    }

    /// <summary>
    /// scrollSO defaults to null so that attacks can start a buff with the user alone.
    /// </summary>
    public override IEnumerator Execute(Player user, ScrollSO scrollSO = null)
    {
        int buffValue = this.value;

        user.PlayPositiveAnim();
        
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO = null, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);

        yield return new WaitForSeconds(delay);
    }
}
