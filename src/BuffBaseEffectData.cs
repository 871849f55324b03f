/*
 * Abstract item effect that puts a buff on the player using it. A subclass builds the runtime buff
 * from the inspector's baseValue, then the player plays its positive animation and, after 0.7
 * seconds, the effect reports completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "BuffBaseEffectData", menuName = "Scriptable Objects/BuffBaseEffectData")]


public abstract class BuffBaseEffectData : ItemEffectData
{
    [SerializeField]
    private int baseValue;
    [SerializeField]
    private Sprite buffIcon;
    /// <summary>
    /// Subclasses build and apply the buff for the owner; ExecuteEffect does not keep the returned
    /// instance.
    /// </summary>
    protected abstract IBuff CreateRuntimeBuffInstance(int baseValue, Entity owner);
    private float delay = 0.7f;
    public int Damage => baseValue;

    public override bool CompleteEffect() => isComplete;

    public override IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO)
    {
        CreateRuntimeBuffInstance(baseValue, user);
        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
        isComplete = true;
    }
}
