/*
 * Abstract asset base for item effects that run as coroutines. Subclasses set the shared
 * isComplete flag when ExecuteEffect finishes, and CompleteEffect exposes that flag.
 */
using System.Collections;
using UnityEngine;
[CreateAssetMenu(fileName = "ItemEffectData", menuName = "Scriptable Objects/ItemEffectData")]

public abstract class ItemEffectData : ScriptableObject, IItemEffect
{
    protected bool isComplete;
    public abstract IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO);
    public abstract bool CompleteEffect();
    public virtual bool AutoShowIcon => true;

    public virtual void GetPlayerData()
    {

    }

    public virtual void GetTargetData()
    {

    }

    /// <summary>
    /// Reads the battle system from the player using the item; subclasses may override this.
    /// </summary>
    public virtual BattleSystem GetBattleSystem(Player user)
    {
        return user.BattleSystem;   
    }
}
