/*
 * Keeps max and current hit points for saving. Max hp never drops below zero, and AddMaxHp passes
 * its actual change on to current hp.
 */
using System;

using UnityEngine;
[Serializable]
public class SaveStats
{ 
    public int CurrentHp => currentHp;
    public int MaxHp { get; private set; }

    private int currentHp = -1;

    public SaveStats(int maxHp, int currentHp)
    {
        MaxHp = maxHp;
        this.currentHp = currentHp;
    }

    public void SetMaxHp(int value)
    {
        MaxHp = Mathf.Max(value, 0);
    }

    public int AddMaxHp(int value)
    {
        int oldMaxHp = MaxHp;
        MaxHp = Mathf.Clamp(oldMaxHp + value, 0, int.MaxValue);
        // For example, max 50 and current 40 with AddMaxHp(10) give max 60 and current 50.
        int addValue = MaxHp - oldMaxHp;
        AddCurrentHp(addValue);

        return MaxHp;
    }

    public void SetCurrentHp(int value)
    {
        currentHp = Mathf.Clamp(value, 0, MaxHp);
    }

    public int AddCurrentHp(int value)
    {
        currentHp = Mathf.Clamp(currentHp + value, 0, MaxHp);
        return currentHp;
    }
    public int AddCurrentHpOverMax(int value)
    {
        // No clamping here, so current hp can exceed MaxHp or fall below zero.
        currentHp = currentHp + value;
        return currentHp;
    }
}
