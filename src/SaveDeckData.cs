/*
 * Serializable value type recording one deck entry: an instance string, id, and upgrade level.
 */
using System;

using UnityEngine;
[Serializable]
public struct SaveDeckData
{ 
    public string instanceId;
    public int id;
    public int upgradeLevel;

    public SaveDeckData(string instanceId, int id, int upgradeLevel)
    {
        this.instanceId = instanceId;
        this.id = id;
        this.upgradeLevel = upgradeLevel;
    }
}
