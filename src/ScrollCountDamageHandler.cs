/*
 * IEffectHandler whose Handle method has an empty body and does nothing.
 */
using UnityEngine;

public class ScrollCountDamageHandler : IEffectHandler
{
    public void Handle(Player user, Entity target, ScrollSO scrollSO)
    {
    }
}
