/*
 * On each post-turn-start call, gives the player counterStack stacks of the Counter buff and plays
 * the icon; the call always returns false.
 */
using UnityEngine;

public class StartReflectBuffEffect : BaseRelicEffect, IPostTurnStartHandler
{
    [SerializeField] private int counterStack;

    public bool OnPostTurnStart()
    {
        var reflectBuffBase = player.StatusMgr.GetBuffBaseForType(eBuffType.Counter);
        player.StatusMgr.AddBuff(reflectBuffBase, counterStack, null);
        PlayRelicIconEffect();

        return false;
    }
}
