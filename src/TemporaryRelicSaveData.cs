/*
 * Serializable pair of a relic id and the number of battles remaining.
 */
using System;
using UnityEngine;
[Serializable]
public struct TemporaryRelicSaveData
{
    public int id;
    public int remainingBattles;

    public TemporaryRelicSaveData(int id, int remainingBattles)
    {
        this.id = id;
        this.remainingBattles = remainingBattles;
    }
}
