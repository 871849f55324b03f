/*
 * Serializable list of per-phase effects, looked up through a dictionary that is built lazily;
 * spawn and sound requests return false when no entry exists for the phase.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectSet
{
    public List<PhaseEffect> phaseEffects = new();
    private Dictionary<eEffectPhase, PhaseEffect> _cache;

    /// <summary>
    /// Built once on the first lookup, so entries added to phaseEffects afterwards are not seen;
    /// null entries are skipped, and a later entry with a duplicate phase replaces an earlier one.
    /// </summary>
    private void RebuildCache()
    {
        _cache = new Dictionary<eEffectPhase, PhaseEffect>(phaseEffects.Count);
        foreach (var e in phaseEffects)
        {
            if (e != null)
                _cache[e.phase] = e; // 마지막 요소가 우선
        }
    }

    public PhaseEffect TryGet(eEffectPhase type)
    {
        if (_cache == null)
            RebuildCache();

        _cache.TryGetValue(type, out var effect);
        return effect;
    }

    public bool TrySpawnEffect(eEffectPhase type, Vector3 spawnPoint, ref float waitTime)
    {
        var phaseEffect = TryGet(type);
        if (phaseEffect == null)
            return false;
        return phaseEffect.SpawnEffect(spawnPoint, ref waitTime);
    }

    public bool TryPlaySound(eEffectPhase type)
    {
        var phaseEffect = TryGet(type);
        if (phaseEffect == null)
            return false;
        return phaseEffect.PlayAudioClip();
    }
}
