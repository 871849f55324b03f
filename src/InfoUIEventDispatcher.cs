/*
 * Static events let any code signal gold, HP or relic changes to UI listeners without holding
 * references; with no subscribers a Notify call does nothing.
 */
using System;
using UnityEngine;

public class InfoUIEventDispatcher : MonoBehaviour
{
    public static event Action OnGoldChanged;

    public static void NotifyGoldChanged()
    {
        OnGoldChanged?.Invoke();
    }

    public static event Action OnHpChanged;

    public static void NotifyHpChanged()
    {
        OnHpChanged?.Invoke();
    }

    public static event Action OnRelicsChanged;

    public static void NotifyRelicsChanged()
    {
        OnRelicsChanged?.Invoke();
    }
}
