/*
 * Serializable per-level pairing of a cooldown with a polymorphic effect array; SetDefaults
 * replaces the array with a single EmptyEffect.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelEffect
{
    [SerializeField] private int cooldown;
    [SerializeReference] private BaseDeckEffect[] effects;

    public int Cooldown => cooldown;
    public BaseDeckEffect[] Effects => effects;

    public void SetDefaults()
    {
        effects = new BaseDeckEffect[] { new EmptyEffect() };
    }

}
